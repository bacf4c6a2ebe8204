// Stand-in for Unity's AndroidJavaObject/Class/Proxy (engine host, not rebuilt): no Java; calls are recorded and return defaults,
// and the game's notification plug-in books its notifications with the device.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<string> Calls = new List<string>();
        // The device's notifications, as the game's native plug-in books and clears them: id -> time (Java milliseconds, UTC), title, text.
        public static readonly SortedDictionary<int, (long time, string title, string text)> Notifications = new SortedDictionary<int, (long, string, string)>();
        const string NotificationPlugin = "jp.co.welvaren.nyapurinativeplugin.LocalNotification";
        readonly string className;
        readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        static AndroidJavaObject() { EngineHost.OnReset += () => Notifications.Clear(); }
        public AndroidJavaObject(string className, params object[] args) { this.className = className; Record("new", args); }

        void Record(string member, object[] args)
        {
            lock (Calls) Calls.Add(className + "." + member + "(" + string.Join(", ", args ?? new object[0]) + ")");
        }
        /// <summary>
        /// Unity would return the Java result; this stub gives default(T), or for AndroidJavaObject
        /// a new recording object whose class name is the member name.
        /// </summary>
        static T Default<T>(string member) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(member) : default(T); }

        public void Call(string methodName, params object[] args)
        {
            Record(methodName, args);
            if (className == NotificationPlugin && methodName == "sendNotification") Notifications[(int)args[1]] = ((long)args[0], (string)args[2], (string)args[3]);
            if (className == NotificationPlugin && methodName == "clearNotification") Notifications.Remove((int)args[0]);
        }
        public T Call<T>(string methodName, params object[] args) { Record(methodName, args); return Default<T>(methodName); }
        public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { Record(methodName, args); return Default<T>(methodName); }
        public void Set<T>(string fieldName, T val) { fields[fieldName] = val; }
        public T Get<T>(string fieldName) { return fields.TryGetValue(fieldName, out object v) && v is T t ? t : Default<T>(fieldName); }
        /// <summary>
        /// Reads the same per-object dictionary as Get, so nothing reaches Java.
        /// </summary>
        public T GetStatic<T>(string fieldName) { return Get<T>(fieldName); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
    }
}
