// Engine stand-in internals (not Unity's): Instantiate as a deep copy of the object tree, references inside the tree remapped.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? (original as Component)?.m_go;
            if (src == null)
            {
                var copy = original.ShallowCopy();
                copy.m_name = original.m_name + "(Clone)";
                Ser.CopyFields(original, copy, map, 0);
                return copy;
            }
            int scene = parent != null ? parent.root.m_go.m_scene : SceneRegistry.TargetHandle;
            if (scene < 0 && parent == null) scene = SceneRegistry.TargetHandle;
            var made = new List<GameObject>();
            var root = CloneTree(src, map, made);
            root.m_name = src.m_name + "(Clone)";
            root.m_scene = scene;
            foreach (var kv in map)
                if (kv.Key is Component c && c is not Transform)
                    Ser.CopyFields(c, kv.Value, map, 0);

            Transform rt = root.transform, st = src.transform;
            if (parent != null) { rt.m_parent = parent; parent.m_children.Add(rt); }
            if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot.Value; }
            else if (parent != null && !worldStays && st is RectTransform srt) ((RectTransform)rt).anchoredPosition = srt.anchoredPosition;
            else if (parent == null || worldStays)
            {
                rt.position = st.position;
                rt.rotation = st.rotation;
                if (parent != null)
                {
                    Vector3 ws = st.lossyScale, ps = parent.lossyScale;
                    rt.m_localScale = new Vector3(ps.x == 0 ? 0 : ws.x / ps.x, ps.y == 0 ? 0 : ws.y / ps.y, ps.z == 0 ? 0 : ws.z / ps.z);
                }
            }
            foreach (var g in made) g.m_suspended = false;
            EngineHost.LiveChanged(root, false);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var st = src.transform;
            var go = new GameObject(src.m_name, SceneRegistry.TargetHandle, st is RectTransform)
            {
                m_activeSelf = src.m_activeSelf, m_placeholder = src.m_placeholder, m_phDepth = src.m_phDepth, m_suspended = true,
                layer = src.layer, tag = src.tag,
            };
            made.Add(go);
            var tr = go.transform;
            tr.m_localPosition = st.m_localPosition;
            tr.m_localRotation = st.m_localRotation;
            tr.m_localScale = st.m_localScale;
            if (st is RectTransform sr) ((RectTransform)tr).CopyRectFrom(sr);
            map[src] = go;
            map[st] = tr;
            for (int i = 1; i < src.m_components.Count; i++)
            {
                var sc = src.m_components[i];
                if (sc.m_destroyed) continue;
                var type = sc.GetType();
                var c = (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                c.m_go = go;
                go.m_components.Add(c);
                // The parameterless constructor runs after m_go is set, so constructor code or
                // field initializers that read gameObject get the new object here, whereas Unity
                // throws when gameObject is read from a MonoBehaviour constructor.
                type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(c, null);
                if (sc is Behaviour sb) ((Behaviour)c).m_enabled = sb.m_enabled;
                if (c is MonoBehaviour mb) EngineHost.s_behaviours.Add(mb);
                map[sc] = c;
            }
            foreach (var ch in st.m_children)
            {
                if (ch.m_go.m_destroyed) continue;
                var cc = CloneTree(ch.m_go, map, made);
                cc.transform.m_parent = tr;
                tr.m_children.Add(cc.transform);
            }
            return go;
        }
    }
}
