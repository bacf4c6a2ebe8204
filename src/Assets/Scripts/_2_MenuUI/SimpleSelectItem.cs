/*
 * Row of SimpleSelect that shows the item's text. When objTextRange is set, it squeezes the text
 * horizontally each frame so its rendered width fits that range. The range object is hidden at
 * Start and serves only as a width reference through its x scale. SetText and OnChangeItemData
 * reset the text scale before changing the text, so the fit is recomputed from full width.
 */
using UnityEngine;
using UnityEngine.UI;

//------------------------------------------------------------------------------
public class SimpleSelectItem : SelectDlgItemBase<SimpleSelect.Item> {

    public GameObject objText;
    public GameObject objTextRange;
    public GameObject objTextLimitEvent;

	//------------------------------------------------------------------------------
	void Start () {
        if (objTextRange != null)    { objTextRange.GetComponent<Renderer>().enabled = false; }
	}//----------------------------------------------------

    //------------------------------------------------------------------------------
    void Update()
    {

        if (objTextRange != null)
        {
            if (objText.GetComponent<Renderer>().bounds.size.x > 0.001f)
            {
                // Example: text scale 1, range scale 4 and rendered width 5 give 4/5 = 0.8; next
                // frame the width is 4, so 0.8*4/4 stays 0.8. Text narrower than the range stays
                // at 1 by the clamp, and the 0.001 check skips empty text and a division by zero.
                float ajast = (objText.transform.localScale.x * objTextRange.transform.localScale.x) / objText.GetComponent<Renderer>().bounds.size.x;
                ajast = (ajast > 1.0f) ? (1.0f) : (ajast);

                objText.transform.localScale = new Vector3(ajast, 1.0f, 1.0f);
            }//----------------------------------------------------
        }
        
    }//----------------------------------------------------

    //------------------------------------------------------------------------------
    public void SetText( string text ){
        if( objTextRange != null )    { objText.transform.localScale = Vector3.one; }
        objText.ChangeText( text );
    }//public void SetText( string text ){

	//------------------------------------------------------------------------------
	protected override void OnChangeItemData(){

        if (objTextRange != null)    { objText.transform.localScale = Vector3.one; }
        
        if( itemData == null )    { objText.ChangeText( string.Empty ); }
        else                      { objText.ChangeText( itemData.m_szText ); }
	}
}
