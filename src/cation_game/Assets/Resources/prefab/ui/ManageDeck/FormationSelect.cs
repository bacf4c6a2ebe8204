/*
 * Formation picker with 10 items, where an item's zero-based index is the deck's one-based
 * formation id minus one. On start and on deck change it selects the current deck's formation.
 * Each selection also swaps the large formation card sprite, converting the index back to the
 * one-based id.
 */
using UnityEngine;

public class FormationSelect : SelectDlgBase<FormationSelectItem, FormationSelectItem.ListData>
{
    public SpriteRenderer formationCard;

    protected override void OnStart()
    {
        base.OnStart();
        // fid is one-based, so fid 3 selects item 2.
        OnSelectItem(GameData.Instance.deckData[ManageDeck.CURRENT_DECK].fid - 1);
    }

    protected override void OnSelectItem(int itemId)
    {
        SetSelectItem(itemId);
        formationCard.sprite = SpriteCorrecter.GetFormationCard(itemId + 1);
    }

    protected override int GetItemNum()
    {
        // 陣形の最大数
        return 10;
    }

    protected override FormationSelectItem.ListData GetItemData(int nID)
    {
        return new FormationSelectItem.ListData(nID);
    }

    /// <summary>
    /// デッキが変更されたとき
    /// </summary>
    /// <param name="deckId">デッキID 1~10</param>
    public void OnChangeDeck(int deckId)
    {
        // 陣形取得
        int fid = GameData.Instance.deckData[deckId].fid;

        // 初期化
        ResetSelection();
        
        // 選択
        OnSelectItem(fid - 1);
    }
}
