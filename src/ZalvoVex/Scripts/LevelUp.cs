/*
 * Drives the level-up scene for the card chosen in GameWorkData. OnStart builds five stat rows
 * once, then re-initialises them with the card, the remaining-points label and the decide button.
 * Decide opens a yes/no dialog that reports back to this object, and ProceedLevelUp then runs
 * LevelUpProceed. LevelUpProceed sends the new levels from PropLevelDetailController, stores the
 * returned card, shows any learned skills and closes the dialog. Back returns to the stored
 * after-scene, or to the card menu when that scene is SCN_CARD.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class LevelUp : SceneMainBase
{
	public Transform[] propLevelDetailPos;

	public PropLevelDetailController masterPropLevelDetail;

	private List<PropLevelDetailController> listPropLevelDetail;

	public SkillChartController masterSkillChart;

	private SkillChartController skillChart;

	public SkillDetailListController masterSkillDetailList;

	public TMP_Text distributePointValue;

	public GameObject PrefabTrainingLevelUpYesNo;

	private TrainingLevelUpYesNo trainingLevelUpYesNo;

	public KTUIButton decideBtn;

	public CardCharaIcon cardCharaIcon;

	private CardData cardData;

	/// <summary>
	/// Set from the constructor, so Instance returns the most recently created LevelUp.
	/// </summary>
	private static LevelUp __Instance;

	private LevelUp()
	{
		LevelUp.__Instance = this;
	}

	public static LevelUp Instance
	{
		get
		{
			return LevelUp.__Instance;
		}
	}

	protected override void OnAwake()
	{
		base.OnAwake();
	}

	protected override void OnStart()
	{
		base.OnStart();
		this.cardData = GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.levelUpCardUniqueId);
		this.cardCharaIcon.faceID = this.cardData.nImageId;
		// The rows are only built when the list is empty, so a repeated OnStart reuses them and
		// only calls Init again.
		if (this.listPropLevelDetail == null || this.listPropLevelDetail.Count <= 0)
		{
			this.listPropLevelDetail = new List<PropLevelDetailController>();
			for (int i = 0; i < 5; i++)
			{
				// Row i is created under propLevelDetailPos[i], so that array needs at least five
				// entries.
				this.listPropLevelDetail.Add(UnityEngine.Object.Instantiate<PropLevelDetailController>(this.masterPropLevelDetail, this.propLevelDetailPos[i]));
				this.listPropLevelDetail[i].transform.localPosition = Vector3.zero;
				// The row's first child gets a button that messages itself with no push delay,
				// plus a tip button.
				Transform child = this.listPropLevelDetail[i].transform.GetChild(0);
				KTUIButton ktuibutton = child.gameObject.AddComponent<KTUIButton>();
				ktuibutton.messageReciever = child.gameObject;
				ktuibutton.pushDelayMin = 0f;
				TipButton tipButton = child.gameObject.AddComponent<TipButton>();
				// Rows 0 and 1 show their tips above and rows 2 to 4 to the upper left; the labels
				// run from MSG_GENERAL_TIPS_1 to MSG_GENERAL_TIPS_5.
				tipButton.displayPos = ((i >= 2) ? KTUITips.TipDisplayPos.LEFT_UP : KTUITips.TipDisplayPos.TOP_UP);
				tipButton.tipLabel = string.Format("MSG_GENERAL_TIPS_{0}", i + 1);
			}
		}
		for (int j = 0; j < this.listPropLevelDetail.Count; j++)
		{
			this.listPropLevelDetail[j].Init(j, this.cardData, this.distributePointValue, this.decideBtn);
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
	}

	public void OnPushButton(string name)
	{
		if (name == "Decide")
		{
			UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(this.PrefabTrainingLevelUpYesNo);
			this.trainingLevelUpYesNo = gameObject.GetComponent<TrainingLevelUpYesNo>();
			this.trainingLevelUpYesNo.recieveObject = base.gameObject;
			this.trainingLevelUpYesNo.initParams(this.cardData);
		}
		else if (name == "Back")
		{
			if (GameWorkData.Instance.levelUpAfterScene != CationGameController.GameScene.SCN_CARD)
			{
				CationGameController.Instance.ChangeScene(GameWorkData.Instance.levelUpAfterScene, false);
			}
			else
			{
				CationGameController.Instance.SceneReply_CardMenu();
			}
		}
		else if (name == "SkillChart")
		{
			this.skillChart = UnityEngine.Object.Instantiate<SkillChartController>(this.masterSkillChart);
			this.skillChart.Init(this.cardData.cardData);
		}
		else if (name == "AutoDistribute")
		{
			PropLevelDetailController.AutoDistribute();
		}
	}

	public void ProceedLevelUp()
	{
		Debug.Log("ProceedLevelUp");
		base.StartCoroutine(this.LevelUpProceed());
	}

	public IEnumerator LevelUpProceed()
	{
		// The id is captured before the request so that the same card can be looked up after
		// UpdateCardDataByUniqueID replaces its data.
		uint targetCardId = this.cardData.uniqueID;
		AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_LevelUp, NetworkReceiveData_LevelUp>(new NetworkSendData_LevelUp(targetCardId, PropLevelDetailController.newLevel)));
		yield return asyncProcess.WaitEnd();
		if (asyncProcess.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_LevelUp> data = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_LevelUp>;
			GameData.Instance.cardData.UpdateCardDataByUniqueID(targetCardId, data.recieveData.cd);
			CardData cardResult = GameData.Instance.cardData.GetCardFromUniqueID(targetCardId);
			SoundManager.Instance.PlaySE(SE_ID.LevelUpConfirm, 1f, false, 0f);
			// A null l_sk skips the dialog. Otherwise the loop stops at the first positive id,
			// shows one list built from the whole array, waits until that dialog is destroyed and
			// breaks, so at most one dialog appears. For [0, 15, 20] it opens at index 1 and lists
			// both skills.
			if (data.recieveData.l_sk != null)
			{
				int num;
				for (int i = 0; i < data.recieveData.l_sk.Length; i = num + 1)
				{
					if (data.recieveData.l_sk[i] > 0)
					{
						SkillDetailListController skillDetailList = UnityEngine.Object.Instantiate<SkillDetailListController>(this.masterSkillDetailList);
						skillDetailList.Init(cardResult, data.recieveData.l_sk, null, string.Empty);
						yield return new WaitWhile(() => skillDetailList != null);
						break;
					}
					num = i;
				}
			}
			// trainingLevelUpYesNo is only set by the Decide branch, so this path expects the
			// dialog opened there.
			this.trainingLevelUpYesNo.Exit();
		}
		else
		{
			// A failed request sends the player to the title with the error code.
			CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
		}
		yield break;
	}
}
