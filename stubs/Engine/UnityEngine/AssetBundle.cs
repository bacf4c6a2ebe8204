// Stand-in for Unity's AssetBundle, its requests and Caching (engine host, not rebuilt): bundles are blank; typed loads give blank placeholders.
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        /// <summary>
        /// The bytes are ignored and the request is done at once, whereas Unity loads the bundle
        /// from them asynchronously.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            var r = new AssetBundleCreateRequest { assetBundle = new AssetBundle { name = "bundle" } };
            r.Complete();
            return r;
        }

        public string[] GetAllAssetNames() { return new[] { name }; }
        public Object LoadAsset(string name) { return null; }
        public Object LoadAsset(string name, System.Type type) { return Resources.Blank(type, name); }
        public AssetBundleRequest LoadAssetAsync(string name, System.Type type)
        {
            var r = new AssetBundleRequest { asset = LoadAsset(name, type) };
            r.Complete();
            return r;
        }
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public static class Caching
    {
        public static bool ready => true;
        public static bool ClearCache() { return true; }
    }
}
