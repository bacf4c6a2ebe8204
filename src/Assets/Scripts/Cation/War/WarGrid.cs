/*
 * Colors a 3 by 6 territory grid for a given side using two shared sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class WarGrid : MonoBehaviour
{
    [SerializeField] private Sprite[] sprite;
    [SerializeField] private Image[] row1;
    [SerializeField] private Image[] row2;
    [SerializeField] private Image[] row3;

    public void Init(int side)
    {
        // Read from the shared war info; only the side is passed in.
        int flag = GameWorkData.Instance.warInfo.territoryFlag;

        // row1 
        for (int i = 0; i < 6; i++)
        {
            // Same layout as the floor: row r uses bits 6r to 6r+5, and side 1 reads the columns
            // mirrored (bit 5 - i). A bit equal to side - 1 means the cell is held by that side
            // and is drawn with sprite[0]; otherwise sprite[1] is used.
            int ownership = (flag >> (side == 1 ? 5 - i : i)) & 1;
            if (ownership == side - 1)
            {
                row1[i].sprite = sprite[0];
            }
            else
            {
                row1[i].sprite = sprite[1];
            }
        }

        // row2
        for (int i = 0; i < 6; i++)
        {
            int ownership = (flag >> 6 >> (side == 1 ? 5 - i : i)) & 1;
            if (ownership == side - 1)
            {
                row2[i].sprite = sprite[0];
            }
            else
            {
                row2[i].sprite = sprite[1];
            }
        }

        // row3
        for (int i = 0; i < 6; i++)
        {
            int ownership = (flag >> 12 >> (side == 1 ? 5 - i : i)) & 1;
            if (ownership == side - 1)
            {
                row3[i].sprite = sprite[0];
            }
            else
            {
                row3[i].sprite = sprite[1];
            }
        }
    }
}
