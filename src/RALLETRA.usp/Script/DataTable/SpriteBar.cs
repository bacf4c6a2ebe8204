/*
 * Draws a horizontal bar by scaling a child sprite named Bar along x to the inherited rate and
 * tinting it with color every frame. Awake caches that child's SpriteRenderer and sprite rect, and
 * Update uses the rect width with fPivotX to shift all direct children left.
 */
using UnityEngine;

/// <summary>  
/// simple bar   
/// </summary>  
public class SpriteBar : KTUIBar
{
    /// <summary>  
    /// color of bar  
    /// </summary>	  
    public Color color;
    public float rateNow;
    public Rect rectSpriteBar;
    public GameObject bar;
    private SpriteRenderer barRenderer;

    //  
    //* Sprite横の基準
    //0=左　50=中央　100=右1   
    //*/ 
    public float fPivotX {get;set;}

    /// <summary>
    /// fPivotX is a property, which Unity does not serialize, so it stays 0 unless code sets it.
    /// </summary>
    public SpriteBar()
    {
        fPivotX = 0.0f;
    }

    private void Awake()
    {
        rateNow = 1f;
        if (bar == null)
        {
            bar = gameObject.FindFromNameInChild("Bar");
        }
        if (bar != null)
        {
            barRenderer = bar.GetComponent<Renderer>() as SpriteRenderer;
            if (barRenderer != null)
            {
                rectSpriteBar = new Rect(
                    barRenderer.sprite.rect.xMin,
                    barRenderer.sprite.rect.yMin,
                    barRenderer.sprite.rect.width,
                    barRenderer.sprite.rect.height
                    );
            }
        }
    }

    private void Update()
    {
        if (barRenderer != null)
        {
            barRenderer.color = color;
        }

        bar.transform.localScale = new Vector3(rate, 1, 1);

        foreach (Transform child in transform)
        {
            // Offset is width × 0.01 × fPivotX, e.g. a 200-pixel-wide sprite with fPivotX 50 puts
            // children at x = −100; with no renderer found the width stays 0.
            child.localPosition = new Vector3(-rectSpriteBar.width * 0.01f * fPivotX, 0, child.localPosition.z);
        }
    }

    /// <summary>  
    /// set rate of bar  
    /// </summary>  
    public void SetRate(float fRate)
    {
        rateNow = fRate;
        rate = fRate;
    }

    protected override void OnChangeVisible()
    {
        gameObject.EnableRendererChildAll(isVisible);
    }
}
