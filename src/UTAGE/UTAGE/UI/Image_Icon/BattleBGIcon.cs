/*
 * Shows a battle background sprite looked up by numeric ID in BattleBGReader. When the object also
 * has a SpriteMask, each update copies the renderer's current sprite into the mask so the mask
 * shape follows the image.
 */
using UnityEngine;

/// <summary>
/// 戦背景アイコン
/// </summary>
public class BattleBGIcon : ResourceIcon
{
	public int nID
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

	SpriteMask mask;
	
	void Awake()
	{
		base.Awake();

		this.mask = this.GetComponent<SpriteMask>();
	}
	
	protected override SpriteImageReader GetReader()
	{
		return BattleBGReader.Instance;
	}

	protected override Sprite GetData()
	{
		return BattleBGReader.Instance.Get(this.resourceID).resource;
	}

	protected override void OnUpdate( )
	{
		base.OnUpdate();
		
		if( this.mask != null )
		{
			this.mask.sprite = (this.rdr as SpriteRenderer).sprite;
		}
	}
}
