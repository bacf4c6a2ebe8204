// Stand-in for Unity's Resources, ResourceRequest and TextAsset (engine host, not rebuilt): real files under EngineHost.ResourcesRoot, else blanks.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }
        internal TextAsset(byte[] bytes) { m_bytes = bytes ?? new byte[0]; }
        public byte[] bytes => m_bytes;
        public string text
        {
            get
            {
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }
        public override string ToString() { return text; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".csv", ".bytes", ".json", ".xml", ".html", ".htm", ".yaml" };

        /// <summary>
        /// Only text files with the listed extensions under ResourcesRoot are found, and only for
        /// Object or TextAsset. Unity loads any asset type from its Resources folders.
        /// </summary>
        static Object LoadFile(string path, Type type)
        {
            string root = EngineHost.ResourcesRoot;
            if (string.IsNullOrEmpty(root) || string.IsNullOrEmpty(path)) return null;
            if (type != typeof(Object) && type != typeof(TextAsset)) return null;
            foreach (var ext in textExtensions)
            {
                string file = Path.Combine(root, path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        // A blank placeholder of the asked type (an untyped ask gives a placeholder GameObject), named after the last part of the path.
        internal static Object Blank(Type type, string path)
        {
            string name = Path.GetFileName(path ?? "");
            return EngineHost.CreateBlank(type == typeof(Object) ? typeof(GameObject) : type, name);
        }

        public static Object Load(string path) { return LoadFile(path, typeof(Object)); }
        /// <summary>
        /// Unity gives null for a missing asset, but this overload and Load&lt;T&gt; fall back to a
        /// blank placeholder. The untyped Load still gives null.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance) { return LoadFile(path, systemTypeInstance) ?? Blank(systemTypeInstance, path); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static ResourceRequest LoadAsync(string path) { return Finished(Load(path)); }
        public static ResourceRequest LoadAsync(string path, Type type) { return Finished(Load(path, type)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return Finished(Load<T>(path)); }

        /// <summary>
        /// Loads finish at once and come back completed, whereas Unity loads in the background.
        /// </summary>
        static ResourceRequest Finished(Object asset)
        {
            var r = new ResourceRequest { asset = asset };
            r.Complete();
            return r;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
