/*
 * Shows a banner sprite chosen by name. The name is passed to BannerImageReader, and setting it
 * switches resourceID between 1 and 2, so the value always changes.
 */
using UnityEngine;

/// <summary>
/// バナーアイコン
/// </summary>
public class BannerIcon : ResourceIcon
{
	[SerializeField]
	string _bannerName;

	/// <summary>バナー名</summary>
	public string bannerName
	{
		get
		{
			return _bannerName;
		}
		set
		{
			_bannerName = value;
			resourceID = (resourceID > 1) ? 1 : 2;	//nullでもない、localでもない数でリフレッシュ
		}
	}

	protected override SpriteImageReader GetReader()
	{
		return BannerImageReader.Instance;
	}

	protected override Sprite GetData()
	{
		return BannerImageReader.Instance.Get(bannerName).resource;
	}
}
