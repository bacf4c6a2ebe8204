// Stand-in for TextMesh Pro's TMP_Text / TextMeshProUGUI / TextMeshPro (plug-in host, not rebuilt): text, colour, font and size held; preferred width estimated from the text.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Left = 513, Center = 514, Right = 516,
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected Material m_sharedMaterial;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected float m_lineSpacing;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        Material m_fontMaterial;

        /// <summary>
        /// Setting text here only stores the string, where TextMesh Pro also marks the text for
        /// layout and redraw so that its mesh and sizes follow.
        /// </summary>
        public virtual string text { get => m_text; set => m_text = value; }
        public TMP_FontAsset font { get => m_fontAsset; set => m_fontAsset = value; }
        public virtual Material fontSharedMaterial
        {
            get => m_sharedMaterial != null ? m_sharedMaterial : m_fontAsset != null ? m_fontAsset.material : null;
            set => m_sharedMaterial = value;
        }
        public virtual Material fontMaterial
        {
            get { if (m_fontMaterial == null && fontSharedMaterial != null) m_fontMaterial = new Material(fontSharedMaterial); return m_fontMaterial; }
            set { m_fontMaterial = value; m_sharedMaterial = value; }
        }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public float lineSpacing { get => m_lineSpacing; set => m_lineSpacing = value; }
        public TextAlignmentOptions alignment { get => m_textAlignment; set => m_textAlignment = value; }

        // No glyphs are laid out: a full-width character counts one em, a half-width one half an em.
        public float preferredWidth
        {
            get
            {
                float best = 0f;
                foreach (string line in (m_text ?? string.Empty).Split('\n'))
                {
                    float w = 0f;
                    foreach (char c in line) w += c < 0x2000 ? 0.5f : 1f;
                    best = Mathf.Max(best, w);
                }
                return best * m_fontSize;
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    public static class ShaderUtilities
    {
        public static string Keyword_Outline = "OUTLINE_ON";
        public static int ID_FaceDilate => Shader.PropertyToID("_FaceDilate");
        public static int ID_OutlineWidth => Shader.PropertyToID("_OutlineWidth");
    }
}
