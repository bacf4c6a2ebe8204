/*
 * Menu shown between shrine stages. When it opens, it shows the frame and disables the pause
 * button until the tutorial is complete. Next, Pause and Clear each spawn their own confirm popup
 * and link it back to this window through parentPopUp.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ShrineStartNextController : KTUIWindowBase
{
	[SerializeField] public ShrineNextStageConfirmController masterNextStageConfirm;
	[SerializeField] public ShrinePauseConfirmController masterPauseConfirm;
    [SerializeField] public ShrineGiveUpConfirmController masterGiveUpConfirm;

    [SerializeField] public GameObject objWindowParent;
    [SerializeField] public KTUIButton nextStageButton;
    [SerializeField] public KTUIButton pauseButton;

    // Use this for initialization
    protected override void OnAwake()
    {
        base.OnAwake();
	}

    protected override void OnStart()
    {
		base.OnStart();

		objWindowParent.Open(SE_ID.Default);

		if (ShrineBattle.Instance == null)
		{
			var newDungeonId = ConstData.Instance.shrineDungeonData[PlayerPrefs.GetInt ("edid")].nStageNum;
		}

		var guarantee = ShrineBattle.GetDropRewardsFromString(PlayerPrefs.GetString("cdd"));
		if(!GameData.Instance.playerData.isTutorialComplete()){
			pauseButton.disable = true;
		}
	}

    
    protected override void OnExit()
    {
        gameObject.CloseDirect( objWindowParent);
    }

    protected override void OnUpdate()
	{
		base.OnUpdate();

	}

	/// <summary>
	/// The method has no yield, so it is not an iterator. Its body runs as soon as it is called,
	/// and the null it returns gives a caller nothing to enumerate.
	/// </summary>
	public IEnumerator OnPushButton(string name)
    {
        if (name == "Next")
        {            
			// The popup is created without a parent transform; parentPopUp is its only link back
			// to this window.
			var clone = Instantiate(masterNextStageConfirm);
			clone.parentPopUp = this;

        }
		else if (name == "Pause")
		{	
			var clone = Instantiate(masterPauseConfirm);
			clone.parentPopUp = this;
        }
        else if(name == "Clear")
        {
            var clone = Instantiate(masterGiveUpConfirm);
            clone.parentPopUp = this;
        }
		return null;
    }
}
