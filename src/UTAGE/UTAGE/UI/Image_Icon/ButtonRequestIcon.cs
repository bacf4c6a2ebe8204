/*
 * Shows a request button sprite: the request ID held in resourceID is resolved to its request
 * type's banner key, which ButtonRequestReader then loads.
 */
using UnityEngine;

/// <summary>
/// 依頼ボタンアイコン
/// </summary>
public class ButtonRequestIcon : ResourceIcon
{
	public int requestID
	{
		get
		{
			return resourceID;
		}
		set
		{
			resourceID = value;
		}
	}

	protected override SpriteImageReader GetReader()
	{
		return ButtonRequestReader.Instance;
	}

	protected override Sprite GetData()
	{
		return ButtonRequestReader.Instance.Get(GameData.Instance.requestTypeData.GetRequestTypeDataFromRequestId(this.resourceID).banner).resource;
	}
}
