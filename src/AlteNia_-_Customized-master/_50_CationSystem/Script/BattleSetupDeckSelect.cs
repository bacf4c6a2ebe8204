/*
 * Lets the player pick one of ten formations for the deck indexed by the "did" player preference,
 * and keeps the formation card sprite matching the chosen item.
 */
using UnityEngine;
using TMPro;
using Coffee.UIEffect;

public class BattleSetupFormationPosController : KTUIDragMove
{
}

public class BattleSetupFormationSelect : SelectDlgBase<FormationSelectItem, FormationSelectItem.ListData>
{
    public SpriteRenderer formationCard;

	protected override void OnAwake()
	{
		base.OnAwake ();
	}
	
	protected override void OnStart ()
	{
		base.OnStart();
        
        Debug.Log("Formation select on start id is " + GameData.Instance.deckData[PlayerPrefs.GetInt("did")].fid);
        // @ Set Selection
        SetSelectItem(GameData.Instance.deckData[PlayerPrefs.GetInt("did")].fid - 1);

        formationCard.sprite = SpriteCorrecter.GetFormationCard(GameData.Instance.deckData[PlayerPrefs.GetInt("did")].fid);
	}

	protected override void OnSelectItem(int itemId)  {
		ResetSelection();  
		SetSelectItem(itemId);
        formationCard.sprite = SpriteCorrecter.GetFormationCard(itemId+1);
    }
	
	protected override int GetItemNum() { return 10; }
	protected override FormationSelectItem.ListData GetItemData(int nID) {
        return new FormationSelectItem.ListData(nID);
	}
}
