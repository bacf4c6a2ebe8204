/*
 * Window listing detail panels for the given skill ids, leaving out any id already in the card's
 * skill slots. Init creates one SkillDetail per remaining positive id and flags as new each id
 * missing from oldSkillIds. Close asks for a keep confirmation when a card is set. LearnSkill
 * opens the skill management dialog, which returns to either level-up or training.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using TMPro;

public class SkillDetailListController : KTUIWindowBase
{
	// members: 親オブジェクト
	public GameObject objWindowParent;
	
	// members: スキル詳細窓Prefab
	public SkillDetail masterSkillDetail;
	
	// members: スキル確認窓
	public ManageSkillConfirmController masterSkillConfirm;
	
	// members: スキル一覧の表示場所
	public Transform content;
	
	// member: 説明テキスト
	public TMP_Text bodyText;
	//------------------------------------------------------------
	
	// members: スキル表示窓のリスト
	List<SkillDetail> listSkillDetail = null;
	
	// member: 参照基東放
	CardData cardData = null;
	
	//------------------------------------------------------------
	// 初期化
	//------------------------------------------------------------
	protected override void OnAwake()
	{
		base.OnAwake();
	}
	
	protected override void OnStart()
	{
		base.OnStart();
		objWindowParent.Open();
	}
	
	/// <summary>
	/// クローズ処理
	/// </summary>
	protected override void OnExit()
	{
		this.gameObject.CloseDirect(objWindowParent);
	}
	
	public void Init(CardData cd, int[] skillIds, int[] oldSkillIds = null, string body = "")
	{
		cardData = cd;

		// The list is created once and only appended to, so repeated Init calls add more panels.
		if(listSkillDetail == null)
			listSkillDetail = new List<SkillDetail>((int) CardDetail.MAX_SKILL);

		int j = 0;
		
		for(int i = 0; i < skillIds.Length; ++i)
		{
			if(skillIds[i] > 0)
			{
				bool exist = false;
				
				// Without a card every positive id is listed, since nothing can match.
				if(cardData != null)
				{
					for(int k = 0; k < (int) CardDetail.MAX_SKILL; ++k)
					{
						if(cardData.nSkillIndex[k] == skillIds[i])
						{
							exist = true;
							break;
						}
					}
				}
				
				if(exist == false)
				{
					listSkillDetail.Add(Instantiate(masterSkillDetail, content));
					// For example, skills {3, 7} with old ids {3} mark only 7 as new.
					if(oldSkillIds != null) {
						if(oldSkillIds == null || oldSkillIds.IsContains<int>(skillIds[i])) {
							listSkillDetail [j++].Init (skillIds [i]);
						} else {
							listSkillDetail [j++].Init (skillIds [i], true);
						}
					} else {
						listSkillDetail[j++].Init (skillIds[i]);
					}
				}
			}
		}
		
		// The body text is kept unless a non-empty body is given and bodyText is assigned.
		if(string.IsNullOrEmpty(body) == false && bodyText != null)
		{
			bodyText.text = body;
		}
	}

	public IEnumerator OnPushButton(string name)
	{
		// With a card, Exit waits on the yes/no dialog and runs only on yes; without a card the
		// window closes at once.
		if(name == "Close")
		{
			if(cardData != null) {
				KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
				string messageTitle = LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_DIALOGHEADER_KEEP");
				string messageBody = LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_DIALOGBODY_KEEP");
				yield return StartCoroutine(yesNo.YesNo(messageTitle, messageBody, null));
				if (yesNo.isYes) {
					Exit();
				}
			} else {
				Exit();
			}
		}
		else if(name == "LearnSkill")
		{
			ManageSkillConfirmController skillConfirm = Instantiate(masterSkillConfirm);
			// Whether a LevelUp instance exists decides which scene the confirm dialog returns to.
			if (LevelUp.Instance != null) {
				skillConfirm.Init(cardData, null, CationGameController.GameScene.LevelUp);
			} else {
				skillConfirm.Init(cardData, null, CationGameController.GameScene.TrainingMain);
			}
		}
	}
}
