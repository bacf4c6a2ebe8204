/*
 * Shows the page as current/total and disables prev or next at the ends. A press only reports the
 * requested page to listeners, so the owner must set curPage to actually move.
 */
using TMPro;
using UnityEngine;

// ページ送り (1始まり) : 前後ボタンで移動先のページを通知する
public class PageNavigator : MonoBehaviour
{
	public KTUIButton prevButton;
	public KTUIButton nextButton;
	public TMP_Text pageText;

	private int _curPage = 1;
	private int _numPages = 1;
	private System.Action<int> onNavigate;

	public int curPage { get { return _curPage; } set { _curPage = value; Refresh(); } }
	public int numPages { get { return _numPages; } set { _numPages = value; Refresh(); } }

	void Awake()
	{
		if (prevButton != null) prevButton.messageReciever = gameObject;
		if (nextButton != null) nextButton.messageReciever = gameObject;
		Refresh();
	}

	public void AddNavigateListener(System.Action<int> listener)
	{
		onNavigate += listener;
	}

	public void OnPushButton(string name)
	{
		int target = curPage;
		if (prevButton != null && name == prevButton.name) target--;
		else if (nextButton != null && name == nextButton.name) target++;

		// Out-of-range targets are dropped: on page 3 of 3, next asks for page 4 and nothing
		// fires.
		if (target != curPage && target >= 1 && target <= numPages && onNavigate != null)
		{
			onNavigate(target);
		}
	}

	private void Refresh()
	{
		// The total shows at least 1, yet next stays disabled when numPages is 0 or 1.
		if (pageText != null) pageText.text = string.Format("{0}/{1}", _curPage, Mathf.Max(1, _numPages));
		if (prevButton != null) prevButton.disable = _curPage <= 1;
		if (nextButton != null) nextButton.disable = _curPage >= _numPages;
	}
}
