/*
 * Shows a request's banner sprite, taken from requestID unless customBannerName supplies a name,
 * which base.GetData then handles.
 */
using UnityEngine;

// 依頼のバナー画像 : 依頼IDか、バナー名で表示
public class RequestBannerIcon : EventBannerIcon
{
	[HideInInspector]
	public RequestCategoryType requestType;

	public string customBannerName
	{
		get { return bannerName; }
		set { bannerName = value; }
	}

	protected override Sprite GetData()
	{
		if (string.IsNullOrEmpty(bannerName)) return SpriteCorrecter.GetEventBanner(requestID);
		return base.GetData();
	}
}
