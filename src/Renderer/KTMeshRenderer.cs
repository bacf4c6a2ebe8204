/*
 * Applies the chosen texture and tint to the attached Renderer through a MaterialPropertyBlock,
 * rebuilding the block only when either value differs from the last one applied.
 */
using UnityEngine;

public class KTMeshRenderer : MonoBehaviour {

    public Texture2D texture;
    private Texture2D m_cTexture;
    private MaterialPropertyBlock mpb;
    public Color color = Color.white;
    private Color m_cColor = Color.white;

    private void OnValidate()
    {
        UpdateMaterialProperty();
    }

    private void Update()
    {
        UpdateMaterialProperty();
    }

    private void UpdateMaterialProperty()
    {
        // While texture is null nothing is applied, and a color change alone is ignored.
        if (texture != null)
        {
            if (texture != m_cTexture || color != m_cColor)
            {
                if (mpb == null)
                {
                    mpb = new MaterialPropertyBlock();
                }
                else {
                    // Clearing the reused block drops properties left from the previous call.
                    mpb.Clear();
                }

                mpb.SetTexture("_MainTex", texture);
                mpb.SetColor("_Color", color);
                GetComponent<Renderer>().SetPropertyBlock(mpb);

                m_cTexture = texture;
                m_cColor = color.Duplicate();
            }
        }
    }
}
