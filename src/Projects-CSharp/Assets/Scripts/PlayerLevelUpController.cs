/*
 * Two-page level-up dialog: the first page shows the new level, the experience bar and food before
 * and after, and the second shows village changes. init fills both pages from the level and
 * building tables. OnPushButton moves to the village page only when that page has something to
 * show, otherwise it closes through Exit. OnStart and OnExit open and close the window parent.
 */
using UnityEngine;

public class PlayerLevelUpController : KTUIWindowBase
{
	[SerializeField] private TMPro.TextMeshProUGUI      levelUpText;
	[SerializeField] private TMPro.TextMeshProUGUI      prevFoodText;
	[SerializeField] private TMPro.TextMeshProUGUI      currFoodText;
	[SerializeField] private PlayerLevelController      playerLevel;
	[SerializeField] private GameObject                 food;
    [SerializeField] private GameObject                 village;
    [SerializeField] private TMPro.TextMeshProUGUI      expand;
    [SerializeField] private GameObject                 unlock;
    [SerializeField] private VillageInstitution         building;
    public GameObject                   objWindowParent;
    /// <summary>
    /// 1 while the food page is shown, 2 after switching to the village page.
    /// </summary>
    private int page = 1;
    
    protected override void OnStart() {
		base.OnStart();
		GameObjectExtension.Open( this.objWindowParent, SE_ID.Default );
        SoundManager.Instance.PlaySE( SE_ID.G_012 );
    }

    protected override void OnExit() {
        GameObjectExtension.CloseDirect( gameObject, this.objWindowParent );
    }

    public void init(int level, int exp, int prevFood, int currFood) {

        // レベルアップの文字
        levelUpText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_DIALOGBODY_LEVELUP"), level.ToString());

        // 主人の表示
        playerLevel.init(level, exp);

        // 食事の残量表示
        prevFoodText.text = prevFood.ToString();
        currFoodText.text = currFood.ToString();

        // 拡張する一覧変更
        var levelData = ConstData.Instance.playerLevelData[level];
        // Reads the previous level's entry, so the level table must hold an entry at level - 1.
        var beforeLevelData = ConstData.Instance.playerLevelData[level - 1];
        // The expansion note appears only when the village grid's width or height differs between
        // these two levels.
        expand.gameObject.SetActive(levelData.nWidth != beforeLevelData.nWidth || levelData.nHeight != beforeLevelData.nHeight);
        if (level == 7) // マガツの村アンロック
        {
            expand.text = LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_VILLAGE_UNLOCKED");
        }
        else
        {
            expand.text = LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_LEVELUP_EXPAND");
        }

        unlock.SetActive(false);
        building.gameObject.SetActive(false);
        // Scans from index 1, stops at the first null entry and shows only the first building
        // whose unlock level equals the new level.
        for (int i = 1; i < ConstData.Instance.buildingData.Length; i++)
        {
          ConstBuildingData buildingData = ConstData.Instance.buildingData[i];
          if (buildingData == null) break;

          if (buildingData.nPlayerLevel == level)
          {
            unlock.SetActive(true);
            building.gameObject.SetActive(true);
            building.SetResource(1, buildingData.id);
            if (i == 12) // もふもふ旅館アンロック
            {
              // Sets the "uvt" PlayerPrefs key to 1.
              PlayerPrefs.SetInt("uvt", 1);
            }
            // Without the expansion note, the unlock label and building move up by 30 units; the
            // offset is added to their current positions, so each call to init adds it again.
            if (!this.expand.gameObject.activeSelf)
            {
                var pos = this.unlock.transform.localPosition;
                this.unlock.transform.localPosition = new Vector3(pos.x, pos.y + 30f, pos.z);
                var pos2 = this.building.transform.localPosition;
                this.building.transform.localPosition = new Vector3(pos2.x, pos2.y + 30f, pos2.z);
            }
            break;
          }
        }
	}

	public void OnPushButton(string name)
	{
		if (name == "Close")
		{
            // Pressing Close on page 1 switches to the village page when the expansion note or an
            // unlock is visible; any other press closes the dialog.
            if (page == 1 && (expand.gameObject.activeSelf || unlock.activeSelf))
            {
                page = 2;
                food.SetActive(false);
                village.SetActive(true);
            }
            else
            {
                Exit();
            }
        }
	}
}
