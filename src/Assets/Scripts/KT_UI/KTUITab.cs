/*
 * Switches between tab pages. Start shows tab 0's selected visual and content and hides the rest.
 * OnPushButton does the same for the tab whose button GameObject name equals the pushed name.
 */
using UnityEngine;

public class KTUITab : MonoBehaviour {

	public GameObject[] tabButton;		// タブのボタンの種類（GameObject内にKTUIButtonがある）
	public GameObject[] tabSelected;	// タブを選んだときの見た目の違い
	public GameObject[] tabContent;		// タブの種類ごとの表示内容
	
	void Start () {
		for(int i = 0; i < tabButton.Length; ++i)
		{
			// 最初にタブが0番目のものが選択されているので、それをtrueに他を全てfalseにする
			if (i == 0) {
				if(tabSelected.Length > i){
					tabSelected[i].SetActive(true);
                }
				// tabSelected may be shorter than tabButton and is bounds-checked, but tabContent
				// is indexed directly, so it needs at least tabButton.Length entries.
				tabContent [i].SetActive (true);
			} else {
                if (tabSelected.Length > i) {
                    tabSelected[i].SetActive(false);
                }
				tabContent [i].SetActive (false);
			}
		}
	}
	
	private void OnPushButton(string name){

		// This first pass checks that the name belongs to some tab, so an unknown name leaves the
		// current tab as it is.
		bool isOK = false;
		for(int i = 0; i < tabButton.Length; ++i)
		{
			if(tabButton[i].name == name)
			{
				isOK = true;
				break;
			}
		}

		if(isOK){
			// Every tab whose button has that name is shown, so duplicate button names would show
			// several tabs at once.
			for(int i = 0; i < tabButton.Length; ++i)
			{
				if(tabButton[i].name == name)
				{
					if (tabSelected.Length > i) {
						tabSelected [i].SetActive (true);
					}
					tabContent[i].SetActive(true);
				}
				else
				{
					
					if (tabSelected.Length > i) {
						tabSelected [i].SetActive (false);
					}
					tabContent[i].SetActive(false);
				}
			}
		}
	}
}
