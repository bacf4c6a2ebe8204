/*
 * Shows the player's level and fills an experience bar to the share of the current level's
 * requirement already earned, using cumulative per-level requirements from the level table.
 */
using UnityEngine;

public class PlayerLevelController : MonoBehaviour {

    public int level { get; set; }
    public int exp { get; set; }

    [SerializeField] TMPro.TMP_Text playerLevelText;
    [SerializeField] RectTransform  expMask;
    [SerializeField] RectTransform  expBase;

    public void init(int level, int exp) {

        this.level = level;
        this.exp   = exp;

        int tempExp = 0;
        // Sums the requirements of levels 1 to level-1. Example: 100 and 150 give 250, so with exp
        // 300 and a current-level requirement of 200 the bar is 25% filled.
        for ( int i = 1; i < this.level; i++ ) {
            tempExp += ConstData.Instance.playerLevelData[i].nExp;
        }

        int nextExp = this.exp - tempExp;
        int maxExp  = ConstData.Instance.playerLevelData[this.level].nExp;
        
        playerLevelText.text = this.level.ToString();
        // At max level, or when exp is below the cumulative total, the bar is drawn full.
        if ( this.level < GameData.Instance.playerData.nMaxLevel && nextExp >= 0 ) {
            expMask.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal,
                ((float)nextExp / (float)maxExp) * expBase.rect.width );
        } else {
            expMask.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal,
                          expBase.rect.width );
        }
    }
}
