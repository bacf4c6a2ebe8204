// Stand-in for Unity Standard Assets' BlurOptimized image effect (not rebuilt): holds its settings; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour
    {
        public float blurSize = 3.0f;
    }
}
