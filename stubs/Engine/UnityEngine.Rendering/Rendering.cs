// Stand-in for Unity's UnityEngine.Rendering enums (engine host, not rebuilt).
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
    public enum GraphicsDeviceType { OpenGLES2 = 8, OpenGLES3 = 11, Metal = 16, Vulkan = 21 }
}
