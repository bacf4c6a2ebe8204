/*
 * A result window: Init formats the localized body text with count and adds one RewardEntry under
 * content. OnStart opens the window parent and plays a sound effect. The Close button exits, and
 * the Profile button hands over to the profile scene.
 */
using UnityEngine;
using TMPro;

public class HelperRewardController : KTUIWindowBase {
	public RewardEntry masterRewardEntry;
	public GameObject objWindowParent;
	public TMP_Text bodyText;
	public Transform content;

	protected override void OnStart()
	{
		base.OnStart();
		objWindowParent.Open();
		SoundManager.Instance.PlaySE(SE_ID.G_062);
	}

	public void Init(int count, RewardData reward)
	{
		bodyText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DIALOGBODY_SUPPORTER_CHOSEN"), count);
		RewardEntry tempObj = Instantiate(masterRewardEntry, content);
		tempObj.Init(reward);
	}

	private void OnPushButton(string name)
	{
		if(name == "Close")
		{
			this.Exit();
		}
		else if(name == "Profile")
		{
			CationGameController.Instance.SceneReply_Profile();
		}
	}

	protected override void OnExit()
	{
		this.gameObject.CloseDirect(objWindowParent);
	}
}
