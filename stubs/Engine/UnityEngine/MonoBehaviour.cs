// Stand-in for Unity's UnityEngine.MonoBehaviour (engine host, not rebuilt): script base with coroutines and Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_enableCalled, m_started;

        public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var r = EngineHost.CallMethod(this, methodName, value, out bool found) as IEnumerator;
            if (!found) EngineHost.Log($"Coroutine '{methodName}' couldn't be started! ({name})");
            return r == null ? null : Scheduler.Start(this, r, methodName);
        }
        public void StopCoroutine(IEnumerator routine) => Scheduler.Stop(this, c => c.m_root == routine);
        public void StopCoroutine(Coroutine routine) => Scheduler.Stop(this, c => c == routine);
        public void StopCoroutine(string methodName) => Scheduler.Stop(this, c => c.m_method == methodName);
        public void StopAllCoroutines() => Scheduler.Stop(this, c => true);

        public void Invoke(string methodName, float time) => Scheduler.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Scheduler.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Scheduler.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Scheduler.CancelInvoke(this, methodName);
        public bool IsInvoking() => Scheduler.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => Scheduler.IsInvoking(this, methodName);

        /// <summary>
        /// This writes to standard output, not through Debug.Log as Unity's print does, so the line
        /// never reaches Debug.Messages or the log event.
        /// </summary>
        public static void print(object message) => Console.WriteLine(message);
    }
}
