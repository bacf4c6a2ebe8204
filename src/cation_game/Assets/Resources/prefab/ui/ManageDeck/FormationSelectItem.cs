/*
 * Single formation list entry that sets its icon and selection sprites from the stored id whenever
 * its item data changes.
 */
using UnityEngine;

public class FormationSelectItem : SelectDlgItemBase<FormationSelectItem.ListData>
{
    public SpriteRenderer formationIcon;

    public SpriteRenderer formationSelect;

    protected override void OnChangeItemData()
    {
        formationIcon.sprite = SpriteCorrecter.GetFormationIcon(itemData.id);
        formationSelect.sprite = SpriteCorrecter.GetFormationSelect(itemData.id);
    }

    /// <summary>
    /// Holds only the id passed in by FormationSelect.GetItemData.
    /// </summary>
    public class ListData
    {
        public int id;

        public ListData(int _id)
        {
            id = _id;
        }
    }
}
