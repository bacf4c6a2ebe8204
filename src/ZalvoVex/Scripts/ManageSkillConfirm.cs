/*
 * Lets the player place a card's learnable skills into its three skill slots. Init builds a detail
 * panel and three slot minis from nSkillIndex; when the card has learnable skills it also builds a
 * NewSkillListController whose minis report back here. DisplaySkillDetail pairs a chosen learnable
 * skill with a chosen slot and calls LearnNewSkill on that slot. OnUpdate enables Decide only when
 * a slot changed, the card is not busy and no two slots share a skill base. Decide opens
 * ManageChangeSkillConfirmController, whose Choose calls ProceedChangeSkills; that sends the
 * change, then returns to afterScene or refreshes cardDetail.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ManageSkillConfirmController : KTUIWindowBase
{
	private CardData cardData;

	public SkillDescription skillDescription;

	public LearnSkillNameList learnSkillNameListScript;

	public SkillName skillNameMaster;

	public Transform changeSkillObject;

	public Transform currentSkillObject;

	public GameObject ignoreSkillButton;

	public GameObject[] crossImages;

	public KTUIButton chooseButton;

	public KTUIButton cancelBtn;

	public GameObject PrefabChangeSkillYesNo;

	public SkillDetailListController masterSkillDetailLearnedList;

	public GameObject objWindowParent;

	/// <summary>
	/// 0 means no learnable skill is picked.
	/// </summary>
	private int selectedSkillId;

	private int selectedLearnSkillId;

	private List<SkillName> listChangeSkillName;

	private List<SkillName> listOriginalSkillName;

	public CardDetail cardDetail;

	private CationGameController.GameScene afterScene;

	public NewSkillListController masterNewSkillList;

	public Transform newSkillListPos;

	private NewSkillListController newSkillList;

	public SkillDetailMiniController masterSkillDetailMini;

	public List<Transform> skillDetailMiniPos;

	private List<SkillDetailMiniController> listSkillDetailMini;

	public List<KTUIButton> revertSkill;

	public List<GameObject> transferredSkill;

	public SkillDetail masterSkillDetail;

	public Transform skillDetailPos;

	private SkillDetail skillDetail;

	private SkillDetailMiniController selectedSkillMini;

	public TMP_Text bodyText;

	/// <summary>
	/// -1 means no slot is picked; valid slots are 0 to 2.
	/// </summary>
	private int selectedSkillIndex = -1;

	protected override void OnAwake()
	{
		base.OnAwake();
	}

	protected override void OnStart()
	{
		base.OnStart();
		this.objWindowParent.Open(SE_ID.Default);
		// The first visit to this window shows a tutorial overlay.
		if (!GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.MANAGE_SKILL))
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(KTUIRoot.Instance.tutorialBlockObject);
			base.StartCoroutine(gameObject.GetComponent<TutorialBlockController>().showFirstView(TutorialProgress.FIRST_SKILL));
		}
	}

	protected override void OnExit()
	{
		this.gameObject.CloseDirect(this.objWindowParent);
	}

	protected override void OnUpdate()
	{
		// Runs every frame and reads three slot minis, so Init must have filled
		// listSkillDetailMini before the first update.
		bool flag = false;
		for (int i = 0; i < 3; i++)
		{
			this.revertSkill[i].disable = !this.listSkillDetailMini[i].isChanged();
			if (this.listSkillDetailMini[i].isChanged())
			{
				flag = true;
			}
		}
		// While the card's isActionFlag is set, Decide stays off and no slot is tinted, even after
		// changes.
		if (flag && !this.cardData.isActionFlag)
		{
			this.chooseButton.disable = false;
			for (int j = 0; j < 3; j++)
			{
				this.listSkillDetailMini[j].ChangeColor(false);
				for (int k = 0; k < 3; k++)
				{
					// A slot is tinted and Decide is disabled when its skill shares nSkillBaseId
					// with another slot, for example two levels of the same base skill.
					if (j != k && this.listSkillDetailMini[j].displayId > 0 && ConstData.Instance.skillData[this.listSkillDetailMini[j].displayId].nSkillBaseId == ConstData.Instance.skillData[this.listSkillDetailMini[k].displayId].nSkillBaseId)
					{
						this.chooseButton.disable = true;
						this.listSkillDetailMini[j].ChangeColor(true);
					}
				}
			}
		}
		else
		{
			this.chooseButton.disable = true;
			for (int l = 0; l < 3; l++)
			{
				this.listSkillDetailMini[l].ChangeColor(false);
			}
		}
		base.OnUpdate();
	}

	public void Init(CardData cardData, CardDetail cardDetail, CationGameController.GameScene afterScene = CationGameController.GameScene.SCN_CARD)
	{
		this.cardData = cardData;
		this.cardDetail = cardDetail;
		this.afterScene = afterScene;
		// For a busy card the body text shows a warning, and the same flag is passed negated to
		// the new skill list.
		if (cardData.isActionFlag)
		{
			this.bodyText.text = LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_DIALOGBODY_WARNING_ACTIVE_BUSHO");
		}
		else
		{
			this.bodyText.text = LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_DIALOGBODY_LEARN_2");
		}
		this.selectedSkillId = 0;
		this.selectedLearnSkillId = 0;
		this.listSkillDetailMini = new List<SkillDetailMiniController>(3);
		this.skillDetail = UnityEngine.Object.Instantiate<SkillDetail>(this.masterSkillDetail, this.skillDetailPos);
		this.skillDetail.Init(0, false);
		this.skillDetail.transform.localPosition = Vector3.zero;
		if (cardData.nSkillIndex != null)
		{
			for (int i = 0; i < 3; i++)
			{
				this.listSkillDetailMini.Add(UnityEngine.Object.Instantiate<SkillDetailMiniController>(this.masterSkillDetailMini, this.skillDetailMiniPos[i]));
				this.listSkillDetailMini[i].Init(cardData.nSkillIndex[i], base.gameObject, false);
				this.listSkillDetailMini[i].autoToggle = false;
				this.listSkillDetailMini[i].transform.localPosition = Vector3.zero;
				// A nonzero slot skill that is missing from nLearnSkillIndex gets its transferred
				// marker.
				if (cardData.nSkillIndex[i] > 0 && !cardData.nLearnSkillIndex.IsContains(cardData.nSkillIndex[i]))
				{
					this.transferredSkill[i].SetActive(true);
				}
			}
		}
		if (cardData.nLearnSkillIndex != null)
		{
			this.newSkillList = UnityEngine.Object.Instantiate<NewSkillListController>(this.masterNewSkillList, this.newSkillListPos);
			this.newSkillList.Init(cardData.nLearnSkillIndex, cardData.nSkillIndex, base.gameObject, !cardData.isActionFlag, null);
			this.newSkillList.transform.localPosition = Vector3.zero;
		}
	}

	public void DisplaySkillDetail(SkillDetailMiniController skillMini)
	{
		// Clicking the selected mini again clears the selection, and clicking another switches to
		// it. A learnable mini sets selectedSkillId, while a slot mini sets selectedSkillIndex
		// from its position.
		if (this.selectedSkillMini != null)
		{
			this.selectedSkillMini.ktToggle.isOn = false;
		}
		if (this.selectedSkillMini != skillMini)
		{
			this.selectedSkillMini = skillMini;
			this.selectedSkillMini.ktToggle.isOn = true;
			this.skillDetail.Init(skillMini.displayId, false);
			if (skillMini.learnable)
			{
				// Instantiated objects carry a (Clone) suffix, so LearnSkill_12(Clone) parses to
				// 12; int.Parse throws if anything else is left.
				string text = skillMini.name.Replace("LearnSkill_", string.Empty);
				text = text.Replace("(Clone)", string.Empty);
				this.selectedSkillId = int.Parse(text);
			}
			else
			{
				this.selectedSkillIndex = this.getChangeSkillIndex(skillMini.transform.position);
			}
			// Once both halves are set, the skill goes into the slot and the toggle and detail
			// panel are reset. refreshLearnSkillList, called inside selectChangeSkill, clears both
			// ids.
			if (this.selectedSkillId > 0 && this.selectedSkillIndex >= 0 && this.selectedSkillIndex < 3)
			{
				this.selectChangeSkill(this.selectedSkillIndex, this.selectedSkillId, null);
				this.setSelectedLearnSkillId(0);
				this.skillDetail.Init(0, false);
				skillMini.ktToggle.isOn = false;
				this.selectedSkillMini = null;
			}
		}
		else
		{
			this.skillDetail.Init(0, false);
			this.selectedSkillMini = null;
			// Only the half of the selection that matches the mini's kind is cleared.
			if (skillMini.learnable)
			{
				this.selectedSkillId = 0;
			}
			else
			{
				this.selectedSkillIndex = -1;
			}
		}
	}

	public bool checkIsSelected(int dragSkillId)
	{
		return dragSkillId == this.selectedSkillId;
	}

	public void OnPushButton(string name)
	{
		if (name == "Close")
		{
			// For SCN_CARD the window just closes and the current scene stays.
			if (this.afterScene != CationGameController.GameScene.SCN_CARD)
			{
				CationGameController.Instance.ChangeScene(this.afterScene, false);
			}
			this.Exit();
		}
		else if (name == "Decide")
		{
			UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(this.PrefabChangeSkillYesNo);
			ManageChangeSkillConfirmController component = gameObject.GetComponent<ManageChangeSkillConfirmController>();
			component.recieveObject = base.gameObject;
			int[] array = new int[3];
			int[] array2 = new int[3];
			// A slot with no pending change (newSkillId 0) falls back to its current skill, so the
			// preview shows the full resulting set. The learnable list is passed as the hidden
			// skills.
			for (int i = 0; i < 3; i++)
			{
				array2[i] = this.listSkillDetailMini[i].skillId;
				array[i] = this.listSkillDetailMini[i].newSkillId;
				if (array[i] == 0)
				{
					array[i] = this.listSkillDetailMini[i].skillId;
				}
			}
			component.init(array, array2, this.cardData.nLearnSkillIndex);
		}
		else if (name.StartsWith("ChangeSkill_"))
		{
			// Names follow ChangeSkill_index_skillId, so ChangeSkill_1_42 selects 42 and clears
			// the pending learn id.
			string[] array3 = name.Split(new char[]
			{
				'_'
			});
			string text2 = array3[1];
			string text3 = array3[2];
			this.selectedSkillId = int.Parse(text3);
			int num = int.Parse(text2);
			this.selectedLearnSkillId = 0;
		}
		else if (name.StartsWith("CurrentSkill_"))
		{
			// Only the third part is read, so CurrentSkill_2_42 selects 42.
			string[] array4 = name.Split(new char[]
			{
				'_'
			});
			string text5 = array4[2];
			this.selectedSkillId = int.Parse(text5);
			if (this.selectedLearnSkillId > 0)
			{
				this.selectedLearnSkillId = 0;
			}
		}
		else if (name.StartsWith("BtnReturnSkill"))
		{
			// BtnReturnSkill_2 undoes the pending change in slot 2 and shows that skill again in
			// the learnable list.
			string[] array5 = name.Split(new char[]
			{
				'_'
			});
			int num2 = int.Parse(array5[1]);
			this.listSkillDetailMini[num2].UnlearnNewSkill();
			this.refreshLearnSkillList();
		}
		else if (name.StartsWith("cross_"))
		{
			// cross_1 hides cross image 1, re-enables the skill in the name list and restores the
			// original skill at that position. It then renames the entry to ChangeSkill_1_id so
			// that its own button parses again.
			string value = name.Replace("cross_", string.Empty);
			this.crossImages[int.Parse(value)].SetActive(false);
			this.learnSkillNameListScript.enableItem(this.listChangeSkillName[int.Parse(value)].getSkillId());
			this.listChangeSkillName[int.Parse(value)].UpdateSkillDetails(this.listOriginalSkillName[int.Parse(value)].getSkillId());
			this.listChangeSkillName[int.Parse(value)].name = "ChangeSkill_" + value + "_" + this.listOriginalSkillName[int.Parse(value)].getSkillId();
		}
	}

	/// <summary>
	/// Replays a button push on the slot mini under its own name, as if it had been clicked.
	/// </summary>
	public void dragDropChangeSkill(int changeIndex)
	{
		this.listSkillDetailMini[changeIndex].SendMessage("OnPushButton", this.listSkillDetailMini[changeIndex].name, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// skillDrag is not read; the learn id goes to the slot and the list is refreshed.
	/// </summary>
	public void selectChangeSkill(int changeIndex, int selectedLearnSkillId, SkillNameDrag skillDrag)
	{
		this.listSkillDetailMini[changeIndex].LearnNewSkill(selectedLearnSkillId);
		this.refreshLearnSkillList();
	}

	public void ProceedChangeSkills()
	{
		Debug.Log("ProceedChangeSkills");
		base.StartCoroutine(this.ChangeSkills());
	}

	public IEnumerator ChangeSkills()
	{
		// Unlike Decide, unchanged slots are sent with newSkillId as it is, which may be 0.
		int[] newSkills = new int[3];
		int[] oldSkills = new int[3];
		for (int i = 0; i < 3; i++)
		{
			newSkills[i] = this.listSkillDetailMini[i].newSkillId;
			oldSkills[i] = this.listSkillDetailMini[i].skillId;
		}
		AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_LearnSkill, NetworkReceiveData_LearnSkill>(new NetworkSendData_LearnSkill(this.cardData.uniqueID, newSkills, oldSkills)));
		yield return process.WaitEnd();
		if (process.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_LearnSkill> data = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_LearnSkill>;
			// The card is updated in place from the returned data before the result dialog opens.
			this.cardData.RecieveData(data.recieveData.cd);
			SkillDetailListController skillDetailLearnedList = UnityEngine.Object.Instantiate<SkillDetailListController>(this.masterSkillDetailLearnedList);
			skillDetailLearnedList.Init(null, newSkills, oldSkills, string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_DIALOGBODY_LEARN_6"), this.cardData.catName));
			// Waits until the result dialog has been destroyed, which Unity's null comparison on
			// destroyed objects detects.
			yield return new WaitWhile(() => skillDetailLearnedList != null);
			// Navigation needs an afterScene other than SCN_CARD. Otherwise the card detail is
			// refreshed if one was given, which it is not when the window is opened from
			// LearnSkillConfirmController.
			if (this.afterScene != CationGameController.GameScene.SCN_CARD)
			{
				CationGameController.Instance.ChangeScene(this.afterScene, true);
			}
			else if (this.cardDetail != null)
			{
				this.cardDetail.OnSkillRefresh();
			}
			this.Exit();
		}
		else
		{
			// On failure Exit is not called; the error handler sends the player to the title.
			CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode, true);
		}
		yield break;
	}

	/// <summary>
	/// Returns the slot whose position lies within a squared distance of 0.2 of targetPos. If
	/// several slots match, the last one wins, and -1 means none.
	/// </summary>
	public int getChangeSkillIndex(Vector3 targetPos)
	{
		int result = -1;
		for (int i = 0; i < 3; i++)
		{
			if ((targetPos - this.listSkillDetailMini[i].transform.position).sqrMagnitude < 0.2f)
			{
				Debug.Log("targetpos : " + targetPos);
				Debug.Log("listChangeSkillName[i].transform.position : " + this.listSkillDetailMini[i].transform.position);
				Debug.Log("targetPos - listChangeSkillName[i].transform.position : " + (targetPos - this.listSkillDetailMini[i].transform.position));
				Debug.Log("(targetPos - listChangeSkillName[i].transform.position).sqrMagnitude : " + (targetPos - this.listSkillDetailMini[i].transform.position).sqrMagnitude);
				result = i;
				Debug.Log("changeskillindex : " + result);
			}
		}
		return result;
	}

	public void setSelectedSkillId(int skillId)
	{
		this.selectedSkillId = skillId;
	}

	public void setSelectedLearnSkillId(int skillId)
	{
		this.selectedLearnSkillId = skillId;
	}

	private void refreshLearnSkillList()
	{
		// newSkillList exists only when nLearnSkillIndex was non-null at Init, which is the same
		// test used here. Every learnable mini is shown and unticked, then hidden if a slot
		// currently displays its skill.
		if (this.cardData.nLearnSkillIndex != null)
		{
			for (int i = 0; i < this.newSkillList.listSkillDetailMini.Count; i++)
			{
				this.newSkillList.listSkillDetailMini[i].gameObject.SetActive(true);
				this.newSkillList.listSkillDetailMini[i].ktToggle.isOn = false;
				for (int j = 0; j < this.listSkillDetailMini.Count; j++)
				{
					if (this.listSkillDetailMini[j].displayId == this.newSkillList.listSkillDetailMini[i].skillId)
					{
						this.newSkillList.listSkillDetailMini[i].ktToggle.isOn = false;
						this.newSkillList.listSkillDetailMini[i].gameObject.SetActive(false);
						break;
					}
				}
			}
		}
		// The selection ids are reset even when there is no learnable list.
		this.selectedSkillId = 0;
		this.selectedSkillIndex = -1;
	}
}
