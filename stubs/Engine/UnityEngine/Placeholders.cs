// Engine stand-in internals (not Unity's): placeholder filling of serialized fields, and the serialization rules Instantiate shares.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Ser
    {
        const BindingFlags Decl = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> s_allFields = new Dictionary<Type, FieldInfo[]>();

        internal static bool IsEngine(Type t) => t.Assembly == s_engine;
        static bool IsCore(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
            || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject) || t == typeof(object);
        internal static bool IsDelegate(Type t) => typeof(Delegate).IsAssignableFrom(t);
        static bool HasSerializeField(FieldInfo f)
        {
            foreach (var a in f.GetCustomAttributes(true)) { var n = a.GetType().Name; if (n == "SerializeField" || n == "SerializeFieldAttribute") return true; }
            return false;
        }

        // Fields Unity serializes: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (s_fields.TryGetValue(type, out var r)) return r;
            var l = new List<FieldInfo>();
            for (var t = type; t != null && !IsCore(t); t = t.BaseType)
                foreach (var f in t.GetFields(Decl))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || HasSerializeField(f)) && IsSerializableType(f.FieldType)) l.Add(f);
            return s_fields[type] = l.ToArray();
        }
        // Fields Instantiate copies: Unity's serialized ones, and every field declared by an engine stand-in type (they keep their state there).
        internal static FieldInfo[] CopiedFields(Type type)
        {
            if (s_allFields.TryGetValue(type, out var r)) return r;
            var l = new List<FieldInfo>();
            for (var t = type; t != null && !IsCore(t); t = t.BaseType)
                foreach (var f in t.GetFields(Decl))
                    if (IsEngine(t) ? !f.IsNotSerialized && !IsDelegate(f.FieldType) && !f.IsLiteral
                                    : !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || HasSerializeField(f)) && IsSerializableType(f.FieldType)) l.Add(f);
            return s_allFields[type] = l.ToArray();
        }

        internal static Type ElementType(Type t) =>
            t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        internal static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && !IsDelegate(t) && !typeof(Object).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
            && t.IsDefined(typeof(SerializableAttribute), false);
        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray && t.GetArrayRank() > 1) return false;     // Unity does not serialize multidimensional arrays
            // Any non-generic struct counts as serializable here, with no [Serializable] check;
            // Unity serializes a custom struct only when it is marked [Serializable].
            if (t.IsValueType) return !t.IsGenericType || t.Assembly == s_engine;
            var e = ElementType(t);
            if (e != null) return ElementType(e) == null && IsSerializableType(e);
            return IsSerializableClass(t);
        }

        // Copy of a field value: Object references go through the map (inside the copied tree -> the copy).
        internal static object CopyValue(object v, Dictionary<Object, Object> map, bool engine, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
            }
            var t = v.GetType();
            if (t.IsValueType) return v;
            if (IsDelegate(t)) return null;
            if (depth > 8) return engine ? v : null;
            if (t.IsArray)
            {
                var a = (Array)v;
                var et = t.GetElementType();
                if (IsDelegate(et)) return Array.CreateInstance(et, 0);
                var c = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) c.SetValue(CopyValue(a.GetValue(i), map, engine, depth + 1), i);
                return c;
            }
            if (ElementType(t) != null)
            {
                var l = (IList)Activator.CreateInstance(t);
                if (IsDelegate(ElementType(t))) return l;
                foreach (var x in (IList)v) l.Add(CopyValue(x, map, engine, depth + 1));
                return l;
            }
            bool engineClass = IsEngine(t);
            if (engine && !engineClass && t.Assembly == typeof(object).Assembly && t.IsGenericType)
            {
                // a stand-in's own dictionary/set: a shallow copy, so the copy's state is its own
                foreach (var c in t.GetConstructors())
                {
                    var ps = c.GetParameters();
                    if (ps.Length == 1 && ps[0].ParameterType.IsInterface && ps[0].ParameterType.IsAssignableFrom(t)) return c.Invoke(new[] { v });
                }
                return v;
            }
            if (!engineClass && !IsSerializableClass(t)) return engine ? v : null;
            var n = New(t);
            if (n == null) return engine ? v : null;
            CopyFields(v, n, map, depth + 1);
            return n;
        }
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in CopiedFields(src.GetType()))
            {
                try { f.SetValue(dst, CopyValue(f.GetValue(src), map, IsEngine(f.DeclaringType), depth)); }
                catch (Exception e) { EngineHost.ReportException(e); }
            }
        }
        internal static object New(Type t)
        {
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null) return ctor.Invoke(null);
            return t.IsAbstract ? null : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }
    }

    internal static class Placeholders
    {
        // A field the scripts only Instantiate from: named ...prefab... or master... (the game's naming for prefab references).
        static bool IsPrefabName(string n) => n.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || n.StartsWith("master", StringComparison.Ordinal);

        // An abstract engine type (Graphic, Renderer...) gets its plainest concrete engine subclass.
        static readonly Dictionary<Type, Type> s_concrete = new Dictionary<Type, Type>();
        internal static Type Concrete(Type t)
        {
            if (!t.IsAbstract) return t;
            if (!Ser.IsEngine(t)) return null;
            if (s_concrete.TryGetValue(t, out var r)) return r;
            foreach (var c in t.Assembly.GetTypes())
                if (!c.IsAbstract && !c.IsGenericTypeDefinition && t.IsAssignableFrom(c) && c.GetConstructor(Type.EmptyTypes) != null
                    && (r == null || c.Name.Length < r.Name.Length || (c.Name.Length == r.Name.Length && string.CompareOrdinal(c.Name, r.Name) < 0))) r = c;
            return s_concrete[t] = r;
        }

        internal static Object CreateBlank(Type type, string name, int scene, int depth)
        {
            type = Concrete(type);
            if (type == null) return null;
            if (type == typeof(GameObject)) return GameObject.CreatePlaceholder(name, scene, depth);
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = GameObject.CreatePlaceholder(name, scene, depth);
                return typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponent(type);
            }
            if (!typeof(Object).IsAssignableFrom(type)) return null;
            var o = (Object)Ser.New(type);
            if (o == null) return null;
            o.m_name = name;
            if (!Ser.IsEngine(type) && depth < EngineHost.PlaceholderDepth) FillFields(o, null, depth, 0);
            return o;
        }

        /// <summary>
        /// Every null serialized reference gets a blank object or a placeholder child GameObject
        /// here, unlike Unity, where a reference not assigned in the scene or prefab stays null.
        /// </summary>
        internal static void Fill(Component c, GameObject go, int depth)
        {
            if (depth >= EngineHost.PlaceholderDepth) { FillEmpty(c); return; }
            FillFields(c, go, depth, 0);
        }

        // Past the depth limit: what Unity never leaves null after loading (strings, arrays, lists) is empty.
        static void FillEmpty(object target)
        {
            foreach (var f in Ser.SerializedFields(target.GetType()))
            {
                if (f.FieldType.IsValueType || f.GetValue(target) != null) continue;
                if (f.FieldType == typeof(string)) f.SetValue(target, "");
                else if (f.FieldType.IsArray) f.SetValue(target, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (Ser.ElementType(f.FieldType) != null) f.SetValue(target, Activator.CreateInstance(f.FieldType));
            }
        }

        static void FillFields(object target, GameObject go, int depth, int sdepth)
        {
            foreach (var f in Ser.SerializedFields(target.GetType()))
            {
                try
                {
                    if (f.FieldType.IsValueType) continue;
                    var cur = f.GetValue(target);
                    if (cur is IList have && have.Count > 0 && Ser.ElementType(f.FieldType) is Type het && typeof(Object).IsAssignableFrom(het))
                    {
                        // an array the script sized itself (new T[2]): the scene fills its slots
                        for (int i = 0; i < have.Count; i++)
                            if (have[i] == null) have[i] = Blank(het, $"{f.Name}[{i}]", go, depth, sdepth);
                        continue;
                    }
                    if (cur != null) continue;
                    var v = Blank(f.FieldType, f.Name, go, depth, sdepth);
                    if (v != null) f.SetValue(target, v);
                }
                catch (Exception e) { EngineHost.ReportException(e); }
            }
        }

        static object Blank(Type t, string name, GameObject go, int depth, int sdepth)
        {
            if (t == typeof(string)) return "";
            if (typeof(Object).IsAssignableFrom(t))
            {
                t = Concrete(t);
                if (t == null) return null;
                bool sceneObject = (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) && go != null && !IsPrefabName(name);
                if (!sceneObject) return CreateBlank(t, name, SceneRegistry.AssetHandle, depth + 1);
                var child = GameObject.CreatePlaceholder(name, go.transform.root.gameObject.m_scene, depth + 1);
                child.transform.SetParent(go.transform, false);
                if (EngineHost.PlaceholderStartsInactive != null && EngineHost.PlaceholderStartsInactive(t)) child.SetActive(false);
                if (t == typeof(GameObject)) return child;
                if (typeof(Transform).IsAssignableFrom(t)) return child.transform;
                return child.AddComponent(t);
            }
            var et = Ser.ElementType(t);
            if (et != null)
            {
                bool asset = typeof(Object).IsAssignableFrom(et) && (IsPrefabName(name) || et != typeof(GameObject) && !typeof(Component).IsAssignableFrom(et));
                bool many = typeof(Object).IsAssignableFrom(et) || Ser.IsSerializableClass(et);
                // Arrays and lists of objects or serializable classes get a set number of blank
                // elements here, and nested collections get none; Unity loads a collection that
                // has no saved data as empty.
                int n = !many || Ser.ElementType(et) != null ? 0 : asset ? EngineHost.PlaceholderAssetArrayLength : EngineHost.PlaceholderArrayLength;
                IList l = t.IsArray ? Array.CreateInstance(et, n) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < n; i++)
                {
                    var v = et.IsValueType ? Activator.CreateInstance(et) : Blank(et, $"{name}[{i}]", go, depth, sdepth);
                    if (t.IsArray) l[i] = v; else l.Add(v);
                }
                return l;
            }
            if (Ser.IsSerializableClass(t) && sdepth < 4)
            {
                var o = Ser.New(t);
                if (o != null) FillFields(o, go, depth, sdepth + 1);
                return o;
            }
            return null;
        }
    }
}
