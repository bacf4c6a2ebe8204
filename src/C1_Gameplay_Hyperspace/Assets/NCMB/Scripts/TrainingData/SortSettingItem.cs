/*
 * Row of the sort dialog that shows an item's text. Its scale is reset to one before each text
 * change, and a null item shows empty text.
 */
using UnityEngine;

public class SortSettingItem : SelectDlgItemBase<SortSetting.Item>
{
	public GameObject objText;
	
	//------------------------------------------------------------
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void SetText(string text)
	{
		objText.transform.localScale = Vector3.one;
		objText.ChangeText(text);
	}
	
	protected override void OnChangeItemData()
	{
		objText.transform.localScale = Vector3.one;
		
		if(itemData == null)
		{
			objText.ChangeText(string.Empty);
		}
		else
		{
			objText.ChangeText(itemData.m_szText);
		}
	}
}
