/*
 * Scrolls a background texture every frame. Its horizontal offset goes down by 0.05 per second and
 * its vertical offset goes up by 0.05 per second. When a mesh renderer's material is present, that
 * material's offset is used; otherwise the RawImage's uvRect is shifted.
 */
using UnityEngine;

public class BackgroundScroll : MonoBehaviour
{
    public MeshRenderer meshRenderer;

    public UnityEngine.UI.RawImage nyamonCanvas;

    float scrollSpeedX = 0.05f;
    float scrollSpeedY = 0.05f;

    void Update()
    {
        if (meshRenderer != null && meshRenderer.material != null)
        {
            Material mat = meshRenderer.material;
            float offsetX = mat.mainTextureOffset.x - scrollSpeedX * Time.deltaTime;
            if (offsetX > 1f) offsetX -= 1;
            float offsetY = mat.mainTextureOffset.y + scrollSpeedY * Time.deltaTime;
            if (offsetY > 1f) offsetY -= 1;

            mat.mainTextureOffset = new Vector2(offsetX, offsetY);
        }
        else if (nyamonCanvas != null && nyamonCanvas.material != null)
        {
            // Only the uvRect origin moves; width and height are kept, so the visible portion of
            // the texture stays the same size.
            float offsetX = nyamonCanvas.uvRect.x - scrollSpeedX * Time.deltaTime;
            if (offsetX > 1f) offsetX -= 1;
            float offsetY = nyamonCanvas.uvRect.y + scrollSpeedY * Time.deltaTime;
            if (offsetY > 1f) offsetY -= 1;

            nyamonCanvas.uvRect = new Rect(offsetX, offsetY, nyamonCanvas.uvRect.width, nyamonCanvas.uvRect.height);
        }
    }
}
