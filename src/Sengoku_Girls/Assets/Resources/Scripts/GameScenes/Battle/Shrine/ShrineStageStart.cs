/*
 * Stage intro popup. initStageStartInfo stores and displays the stage number and the localised
 * victory-condition text, and "StartStageTap" exits. OnStart only finds the "WindowParent" child;
 * OnExit finds it again and closes the frame.
 */
using UnityEngine;

public class ShrineStageStart : KTUIWindowBase
{
    public GameObject messageReciever;
    public GameObject objWindowParent;

    public TMPro.TMP_Text stageNumTmp;
    /// <summary>
    /// Set through initStageStartInfo, which also refreshes the label. Assigning this property
    /// directly leaves stageNumTmp unchanged.
    /// </summary>
    public int nStageNum { get; set; }

    public TMPro.TMP_Text winConditionTmp;
    /// <summary>
    /// Also stored by initStageStartInfo; assigning it alone leaves winConditionTmp unchanged.
    /// </summary>
    public ShrineBattle.WinCondition winCondition { get; set; }

    protected override void OnStart()
    {
        base.OnStart();

        GameObjectExtension.FindFromNameInChildWithCache(gameObject, "WindowParent", ref objWindowParent);
    }

    public void initStageStartInfo(int nStageNum, ShrineBattle.WinCondition winCondition)
    {
        this.nStageNum = nStageNum;
        stageNumTmp.text = nStageNum.ToString();
        this.winCondition = winCondition;

        string winString = string.Empty;
        // Each of the four conditions maps to its own MSG_DUNGEON_VICTORY_CONDITION key. Any other
        // value leaves the text empty.
        switch (this.winCondition)
        {
            case ShrineBattle.WinCondition.KILL_SPECIFIC:
                winString = LocalizationManager.instance.GetLocalizedValue("MSG_DUNGEON_VICTORY_CONDITION_1");
                break;
            case ShrineBattle.WinCondition.ALL_KILL:
                winString = LocalizationManager.instance.GetLocalizedValue("MSG_DUNGEON_VICTORY_CONDITION_2");
                break;
            case ShrineBattle.WinCondition.MOVE_SPECIFIC:
                winString = LocalizationManager.instance.GetLocalizedValue("MSG_DUNGEON_VICTORY_CONDITION_3");
                break;
            case ShrineBattle.WinCondition.DESTROY_SPECIFIC:
                winString = LocalizationManager.instance.GetLocalizedValue("MSG_DUNGEON_VICTORY_CONDITION_4");
                break;
        }
        winConditionTmp.text = winString;
    }

    public void OnPushButton(string name)
    {
        if (name == "StartStageTap")
        {
            Exit();
        }
    }

    protected override void OnExit()
    {
        GameObjectExtension.FindFromNameInChildWithCache(gameObject, "WindowParent", ref objWindowParent);
        gameObject.CloseDirect( objWindowParent);
    }
}
