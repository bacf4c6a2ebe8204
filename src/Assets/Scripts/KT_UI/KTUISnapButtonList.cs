/*
 * Lays out one clone of masterButton per page as a centred row of page buttons, then hides the
 * template. Each clone is named "button_" plus its page index; OnPushButton turns that name back
 * into an index and asks listBox to scroll there. DisableButton keeps exactly the current page's
 * button marked disabled as the page changes.
 */
using UnityEngine;

public class KTUISnapButtonList : MonoBehaviour {

	// ボタン生成元
	public KTUIButton masterButton;

    // セレクしているリストボックス
    public KTUIListBox listBox;

    // 生成されたボタンリスト
    KTUIButton[] buttons;

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="pages">ページ数</param>
    public void init(int pages)
    {
        buttons = new KTUIButton[pages];

        // Start offset that centres the row on this transform, with buttons 0.24 apart; for 3
        // pages it is -0.24*2/2 = -0.24, giving x = -0.24, 0, 0.24, and for 1 page it is 0.
        float intervalX = -0.24f * (pages - 1) / 2.0f;

        for (int i = 0; i < pages; ++i)
        {
            // 複製
            buttons[i] = Instantiate(masterButton);
            // The numeric suffix is what OnPushButton parses back into a page index, so this
            // naming must stay in step with it.
            buttons[i].name = "button_" + i.ToString();

            // 親子付け(ローカルポジションも一旦初期化する)
            buttons[i].transform.SetParent(this.transform, false);
            buttons[i].transform.localPosition = new Vector3(intervalX + (0.24f * i), 0, 0);

            // 初めのボタンは決定出来ないようにする
            if(i == 0)
            {
                // Page 0 is where the list starts, so its button begins disabled and DisableButton
                // later moves that state along.
                buttons[i].disable = true;
            }
        }

        // オリジナルを非表示にする
        masterButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// ボタンが押されたときに飛ばされる処理
    /// </summary>
    /// <param name="name">押されたボタン名</param>
    public void OnPushButton(string name)
    {
        // バトン名をscrollviewに渡せるように整形
        string requiresName = name.Replace("button_", string.Empty);
        // int.Parse throws if the name does not end in a plain integer after "button_" is removed.
        listBox.ScrollToItem(int.Parse(requiresName));
        Debug.Log("go to page " + requiresName);        
        
    }

    /// <summary>
    /// 決定不可能にするボタンを切り替える処理
    /// </summary>
    public void DisableButton(int newPage, int prevPage)
    {
        // Both indices are clamped into the array. The previous page is re-enabled before the new
        // one is disabled, so when newPage equals prevPage the button ends up disabled.
        buttons[Mathf.Clamp(prevPage, 0, buttons.Length - 1)].disable = false;
        buttons[Mathf.Clamp(newPage, 0, buttons.Length - 1)].disable = true;  
    }
}
