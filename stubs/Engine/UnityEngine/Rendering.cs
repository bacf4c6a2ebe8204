// Stand-in for Unity's textures, sprites, materials, meshes and renderers (engine host, not rebuilt): data holders, nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; } = 100;
        public virtual int height { get; set; } = 100;
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Packs the textures side by side in one row; returns their rects in 0..1 units of this texture.
        public Rect[] PackTextures(Texture2D[] textures, int padding)
        {
            int w = 0, h = 1;
            foreach (var t in textures) { w += t.width + padding; h = System.Math.Max(h, t.height); }
            width = System.Math.Max(1, w); height = h;
            var rects = new Rect[textures.Length];
            float x = 0;
            for (int i = 0; i < textures.Length; i++)
            {
                rects[i] = new Rect(x / width, 0f, (float)textures[i].width / width, (float)textures[i].height / height);
                x += textures[i].width + padding;
            }
            return rects;
        }
        /// <summary>
        /// Does nothing here, whereas Unity uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; } = true;
        RenderTexture() : this(256, 256, 24) { }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        /// <summary>
        /// Empty in this stub, while Unity frees the texture's GPU memory.
        /// </summary>
        public void Release() { }
    }

    public class Sprite : Object
    {
        Texture2D m_texture;
        public Rect rect { get; private set; } = new Rect(0f, 0f, 100f, 100f);
        public Vector2 pivot { get; private set; } = new Vector2(50f, 50f);
        public float pixelsPerUnit { get; private set; } = 100f;
        public Texture2D texture => m_texture ??= new Texture2D((int)rect.width, (int)rect.height);
        public Rect textureRect => rect;
        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                var center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { m_texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        /// <summary>
        /// IDs count up from 1 in first-asked order, so their values differ from the ones Unity
        /// hands out.
        /// </summary>
        public static int PropertyToID(string name)
        {
            lock (ids) { if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1; return id; }
        }
        /// <summary>
        /// Always gives a new Shader of that name, whereas Unity returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<int, object> props = new Dictionary<int, object>();
        readonly HashSet<string> keywords = new HashSet<string>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            if (source == null) return;
            shader = source.shader; name = source.name;
            foreach (var kv in source.props) props[kv.Key] = kv.Value;
            keywords.UnionWith(source.keywords);
        }
        public Material() { }

        T Get<T>(int id, T fallback) { return props.TryGetValue(id, out object v) && v is T t ? t : fallback; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => Get(Shader.PropertyToID("_MainTex_ST_Offset"), Vector2.zero); set => props[Shader.PropertyToID("_MainTex_ST_Offset")] = value; }

        public void SetFloat(string name, float value) { props[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int nameID, float value) { props[nameID] = value; }
        public void SetInt(string name, int value) { props[Shader.PropertyToID(name)] = (float)value; }
        public void SetInt(int nameID, int value) { props[nameID] = (float)value; }
        public void SetColor(string name, Color value) { props[Shader.PropertyToID(name)] = value; }
        public void SetColor(int nameID, Color value) { props[nameID] = value; }
        public Color GetColor(string name) { return Get(Shader.PropertyToID(name), Color.white); }
        public void SetVector(string name, Vector4 value) { props[Shader.PropertyToID(name)] = value; }
        public void SetVector(int nameID, Vector4 value) { props[nameID] = value; }
        public void SetTexture(string name, Texture value) { props[Shader.PropertyToID(name)] = value; }
        public void SetTexture(int nameID, Texture value) { props[nameID] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(Shader.PropertyToID(name), null); }
        public void SetMatrix(string name, Matrix4x4 value) { props[Shader.PropertyToID(name)] = value; }
        /// <summary>
        /// Nothing is drawn and every pass reports success.
        /// </summary>
        public bool SetPass(int pass) { return true; }
        /// <summary>
        /// No member of this stub adds a keyword, and copies only take over the source's set, so
        /// this gives false. In Unity, EnableKeyword can turn keywords on.
        /// </summary>
        public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<int, object> props = new Dictionary<int, object>();
        public void Clear() { props.Clear(); }
        public void SetColor(string name, Color value) { props[Shader.PropertyToID(name)] = value; }
        public void SetColor(int nameID, Color value) { props[nameID] = value; }
        public void SetVector(string name, Vector4 value) { props[Shader.PropertyToID(name)] = value; }
        public void SetVector(int nameID, Vector4 value) { props[nameID] = value; }
        public void SetTexture(string name, Texture value) { props[Shader.PropertyToID(name)] = value; }
        public void SetTexture(int nameID, Texture value) { props[nameID] = value; }
        public void SetFloat(string name, float value) { props[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int nameID, float value) { props[nameID] = value; }
        internal void CopyTo(MaterialPropertyBlock other) { other.props.Clear(); foreach (var kv in props) other.props[kv.Key] = kv.Value; }
    }

    public sealed class Mesh : Object
    {
        readonly List<int[]> submeshes = new List<int[]>();
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Bounds bounds { get; set; }
        public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; uv2 = new Vector2[0]; colors = new Color[0]; submeshes.Clear(); }
        public void SetTriangles(int[] triangles, int submesh)
        {
            while (submeshes.Count <= submesh) submeshes.Add(new int[0]);
            submeshes[submesh] = triangles;
        }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            Vector3 min = vertices[0], max = vertices[0];
            foreach (var v in vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// Gives the shared mesh itself, creating one if none is set. Unity's mesh getter instead
        /// gives the filter its own copy of the shared mesh on first use.
        /// </summary>
        public Mesh mesh { get => sharedMesh ??= new Mesh(); set => sharedMesh = value; }
    }

    // Abstract, and only SpriteRenderer has a public constructor: a placeholder asked for a Renderer gets a SpriteRenderer (this is a 2D game).
    public abstract class Renderer : Component
    {
        Material m_material;
        readonly MaterialPropertyBlock block = new MaterialPropertyBlock();
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public ShadowCastingMode shadowCastingMode { get; set; }
        public bool receiveShadows { get; set; }
        /// <summary>
        /// Here this means enabled and active in the hierarchy. Unity reports whether any camera
        /// sees the renderer.
        /// </summary>
        public bool isVisible => enabled && gameObject != null && gameObject.activeInHierarchy;
        bool m_instanced;
        public Material sharedMaterial { get => m_material; set { m_material = value; m_instanced = false; } }
        // As in Unity, the first read of material gives this renderer its own copy of the shared one.
        public Material material
        {
            get { if (!m_instanced) { m_material = m_material != null ? new Material(m_material) : new Material(); m_instanced = true; } return m_material; }
            set { m_material = value; m_instanced = true; }
        }
        /// <summary>
        /// The block is only stored and is never drawn.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties) { properties?.CopyTo(block); }
        protected virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);
        /// <summary>
        /// Only the centre goes through the transform; the size is scaled by lossyScale and
        /// rotation is ignored. Unity's world bounds enclose the rotated box.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                var b = LocalBounds;
                var t = transform;
                if (t == null) return b;
                return new Bounds(t.TransformPoint(b.center), Vector3.Scale(b.size, t.lossyScale));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        internal MeshRenderer() { }
        protected override Bounds LocalBounds { get { var f = GetComponent<MeshFilter>(); return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : base.LocalBounds; } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        Vector2 m_size;
        Sprite m_sprite;
        bool m_spriteSet;
        // A SpriteRenderer of scene data (a placeholder object) shows a blank sprite until the game sets one.
        public Sprite sprite
        {
            get
            {
                if (!m_spriteSet && gameObject != null && gameObject.isPlaceholder) { m_sprite = new Sprite { name = gameObject.name }; m_spriteSet = true; }
                return m_sprite;
            }
            set { m_sprite = value; m_spriteSet = true; }
        }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public Vector2 size { get => m_size != Vector2.zero || sprite == null ? m_size : (Vector2)sprite.bounds.size; set => m_size = value; }
        protected override Bounds LocalBounds
        {
            get
            {
                if (sprite == null) return base.LocalBounds;
                var b = sprite.bounds;
                if (m_size != Vector2.zero) b.size = new Vector3(m_size.x, m_size.y, 0f);
                return b;
            }
        }
    }

    public sealed class SpriteMask : Renderer
    {
        internal SpriteMask() { }
        public Sprite sprite { get; set; }
    }

    public sealed class TrailRenderer : Renderer
    {
        internal TrailRenderer() { }
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool autodestruct { get; set; }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    // Orthographic by default; screen points map through Screen.width/height and the camera's viewport rect.
    public sealed class Camera : Behaviour
    {
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture { get; set; }
        public float depth { get; set; }
        /// <summary>
        /// True by default, while a new Unity camera is perspective.
        /// </summary>
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool useOcclusionCulling { get; set; } = true;
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; }
        public float pixelWidth => (targetTexture != null ? targetTexture.width : Screen.width) * rect.width;
        public float pixelHeight => (targetTexture != null ? targetTexture.height : Screen.height) * rect.height;
        float m_aspect = -1f;
        public float aspect { get => m_aspect > 0f ? m_aspect : pixelHeight > 0 ? pixelWidth / pixelHeight : 1f; set => m_aspect = value; }
        /// <summary>
        /// Empty: nothing renders in this stub.
        /// </summary>
        public void Render() { }

        Vector3 Origin => transform != null ? transform.position : Vector3.zero;
        float UnitsPerPixel => orthographicSize * 2f / System.Math.Max(1f, pixelHeight);
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var o = Origin; float k = UnitsPerPixel;
            float ox = (targetTexture != null ? 0f : Screen.width * rect.x), oy = (targetTexture != null ? 0f : Screen.height * rect.y);
            return new Vector3(ox + pixelWidth / 2f + (position.x - o.x) / k, oy + pixelHeight / 2f + (position.y - o.y) / k, position.z - o.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var o = Origin; float halfH = orthographicSize, halfW = orthographicSize * aspect;
            return new Vector3(0.5f + (position.x - o.x) / (2f * halfW), 0.5f + (position.y - o.y) / (2f * halfH), position.z - o.z);
        }
        /// <summary>
        /// Always uses the orthographic mapping and ignores camera rotation, even when orthographic
        /// is false. Unity projects through the camera's full matrices.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var o = Origin; float k = UnitsPerPixel;
            float ox = (targetTexture != null ? 0f : Screen.width * rect.x), oy = (targetTexture != null ? 0f : Screen.height * rect.y);
            return new Vector3(o.x + (position.x - ox - pixelWidth / 2f) * k, o.y + (position.y - oy - pixelHeight / 2f) * k, o.z + position.z);
        }
    }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public bool isRootCanvas => rootCanvas == this;
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (var t = transform.parent; t != null; t = t.parent) { var c = t.gameObject.GetComponentRaw(typeof(Canvas)) as Canvas; if (c != null) root = c; }
                return root;
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class Font : Object { }

    public struct SortingLayer { }

    /// <summary>
    /// Every call here does nothing, whereas Unity draws immediate-mode geometry with them.
    /// </summary>
    public static class GL
    {
        public const int QUADS = 7;
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void TexCoord2(float x, float y) { }
        public static void Vertex3(float x, float y, float z) { }
    }
}
