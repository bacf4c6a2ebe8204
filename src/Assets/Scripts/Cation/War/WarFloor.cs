/*
 * Paints the 3 by 6 territory floor from the player's point of view, picking a self or enemy
 * sprite for each cell from per-position sprite arrays.
 */
using UnityEngine;
using UnityEngine.UI;

public class WarFloor : MonoBehaviour
{
    [SerializeField] private Sprite[] spriteSelfRow1;
    [SerializeField] private Sprite[] spriteSelfRow2;
    [SerializeField] private Sprite[] spriteSelfRow3;

    [SerializeField] private Sprite[] spriteEnemyRow1;
    [SerializeField] private Sprite[] spriteEnemyRow2;
    [SerializeField] private Sprite[] spriteEnemyRow3;

    [SerializeField] private Image[] row1;
    [SerializeField] private Image[] row2;
    [SerializeField] private Image[] row3;

    public void Init()
    {
        int side = GameWorkData.Instance.warPlayer.side;
        int flag = GameWorkData.Instance.warInfo.territoryFlag;

        // row1 
        for (int i = 0; i < 6; i++)
        {
            // Row r reads bits 6r to 6r+5 of territoryFlag, and side 1 reads them mirrored (column
            // i takes bit 5 - i). A cell is the player's when its bit equals side - 1, so side 1
            // owns 0 bits and side 2 owns 1 bits. Example: with flag 1 and side 2, column 0 is
            // self and the rest are enemy; with side 1, column 5 is enemy.
            int ownership = (flag >> (side == 1 ? 5 - i : i)) & 1;
            if (ownership == side - 1)
            {
                row1[i].sprite = spriteSelfRow1[i];
            }
            else
            {
                row1[i].sprite = spriteEnemyRow1[i];
            }
        }

        // row2
        for (int i = 0; i < 6; i++)
        {
            int ownership = (flag >> 6 >> (side == 1 ? 5 - i : i)) & 1;
            if (ownership == side - 1)
            {
                row2[i].sprite = spriteSelfRow2[i];
            }
            else
            {
                row2[i].sprite = spriteEnemyRow2[i];
            }
        }

        // row3
        for (int i = 0; i < 6; i++)
        {
            int ownership = (flag >> 12 >> (side == 1 ? 5 - i : i)) & 1;
            if (ownership == side - 1)
            {
                row3[i].sprite = spriteSelfRow3[i];
            }
            else
            {
                row3[i].sprite = spriteEnemyRow3[i];
            }
        }
    }
}
