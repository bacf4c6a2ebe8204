// Stand-in for Unity's UnityEngine.SceneManagement (engine host, not rebuilt): scene loading through EngineHost's scene table.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        public int handle => m_Handle;
        SceneRegistry.Loaded Data => SceneRegistry.Get(m_Handle);
        public string name => Data?.name;
        /// <summary>
        /// The path is built from the name under Assets/Scenes, whatever folder holds the scene;
        /// Unity returns the scene asset's real path.
        /// </summary>
        public string path => Data == null ? "" : "Assets/Scenes/" + Data.name + ".unity";
        public int buildIndex => Data?.buildIndex ?? -1;
        public bool isLoaded => Data?.loaded ?? false;
        public bool IsValid() => Data != null;
        public GameObject[] GetRootGameObjects()
        {
            // There is no loaded check, so an unloaded or invalid scene gives whatever objects
            // carry its handle, often none, where Unity throws an ArgumentException.
            var l = new List<GameObject>();
            foreach (var go in EngineHost.s_objects)
                if (!go.m_destroyed && go.transform.m_parent == null && go.m_scene == m_Handle) l.Add(go);
            return l.ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
        public bool Equals(Scene o) => m_Handle == o.m_Handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseLoaded(Scene s, LoadSceneMode m) { try { sceneLoaded?.Invoke(s, m); } catch (Exception e) { EngineHost.ReportException(e); } }

        public static int sceneCount => SceneRegistry.UserScenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(SceneRegistry.UserScenes[index].handle);
        public static Scene GetActiveScene() => new Scene(SceneRegistry.ActiveHandle);
        public static bool SetActiveScene(Scene scene) => SceneRegistry.SetActive(SceneRegistry.Get(scene.handle));
        public static Scene GetSceneByName(string name) => new Scene(SceneRegistry.GetByName(name)?.handle ?? 0);

        // Loading happens at the start of the next frame, as in Unity.
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => SceneRegistry.Request(sceneName, mode);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadScene(SceneRegistry.NameOf(sceneBuildIndex) ?? "#" + sceneBuildIndex, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => SceneRegistry.Request(sceneName, mode);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(SceneRegistry.NameOf(sceneBuildIndex) ?? "#" + sceneBuildIndex, mode);
        public static AsyncOperation UnloadSceneAsync(string sceneName) => SceneRegistry.RequestUnload(SceneRegistry.GetByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(SceneRegistry.NameOf(sceneBuildIndex) ?? "");
        public static AsyncOperation UnloadSceneAsync(Scene scene) => SceneRegistry.RequestUnload(SceneRegistry.Get(scene.handle));
    }
}
