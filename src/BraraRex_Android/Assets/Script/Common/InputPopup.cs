/*
 * Text-input popup window. OnStart finds WindowRoot, sets the title and localized button labels,
 * disables Decide and opens the window. OnMsgUpdate turns Decide on only while the text is
 * non-empty. Decide copies the input box text into strMsg and exits; Cancel and Back exit without
 * touching strMsg. On exit, isSelect is set to true and the window closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputPopup : KTUIWindowBase
{
    public GameObject parent { get; set; }
    public string title { get; set; }
    public string strMsg { get; set; }

    /// <summary>
    /// Becomes true only in OnExit. Other code can poll it to see that the popup has finished, and
    /// it is volatile so that poll sees the write.
    /// </summary>
    public volatile bool isSelect = false;

    private GameObject objPartsRoot;
    public string strDecide = string.Empty;
    public string strCancel = string.Empty;


    protected override void OnStart()
    {
        base.OnStart();

        this.objPartsRoot = base.gameObject.FindFromNameInChild("WindowRoot", int.MaxValue);

        this.strDecide = "送信".Localize();
        this.strCancel = "中止".Localize();

        if (title != null)
        {
            objPartsRoot.FindFromNameInChild("Title", int.MaxValue).ChangeText(this.title);
        }
        objPartsRoot.FindFromNameInChild("Decide", int.MaxValue).FindTextObject().ChangeText(this.strDecide);
        objPartsRoot.FindFromNameInChild("Cancel", int.MaxValue).FindTextObject().ChangeText(this.strCancel);

        // 決定ボタンの文字列を常時処理
        objPartsRoot.FindFromNameInChild("Decide", int.MaxValue).GetComponent<KTUIButton>().process_text = true;
		// Decide starts disabled and stays so until OnMsgUpdate receives non-empty text.
		objPartsRoot.FindFromNameInChild( "Decide" , int.MaxValue ).GetComponent<KTUIButton>().enable = false;

        // ウィンドウ開く
        this.objPartsRoot.Open(SE_ID.Default);
    }

    public void OnMsgUpdate(string text)
    {
        if (text.Length > 0)
        {
			objPartsRoot.FindFromNameInChild( "Decide" , int.MaxValue ).GetComponent<KTUIButton>().enable = true;
        }
        else
        {
			objPartsRoot.FindFromNameInChild( "Decide" , int.MaxValue ).GetComponent<KTUIButton>().enable = false;
        }
    }

    protected override void OnExit()
    {
        isSelect = true;
        gameObject.CloseDirect(this.objPartsRoot);
    }

	public void	OnPushButton( string name )
	{
        if (name == "Decide")
        {
			// Only Decide writes strMsg, so after Cancel or Back it keeps its previous value.
			strMsg = objPartsRoot.FindFromNameInChild( "InputBox" , int.MaxValue ).GetComponent<KTUIEditBox>().text;
			Exit();
        }
		if( name == "Cancel" )
		{
			Exit();
		}
		if( name == "Back" )
		{
			Exit();
		}
	}
	
}
