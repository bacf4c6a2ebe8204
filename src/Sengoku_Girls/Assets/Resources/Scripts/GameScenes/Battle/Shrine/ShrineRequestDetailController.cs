/*
 * Fills a request-detail window from ConstData, keyed by the detail id passed to Init. The window
 * shows a daimyo banner, the affection, nyapo and zeni amounts, stage hints, a point icon with its
 * tip, and the possible drops. Init must run after the window is instantiated; OnStart opens the
 * frame and OnExit closes it. The drops are the detail's eight drop slots plus the rewards of
 * shrine bosses in the detail's dungeons, with repeats removed. They go to the drop list beside
 * the fixed reward, and each icon then gets a tap tip chosen by its drop type. OnPushButton closes
 * the window or switches between the reward and enemy tabs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ShrineRequestDetailController : KTUIWindowBase
{
	[SerializeField] public DaimyoBannerController masterDaimyoBanner;
	[SerializeField] public RectTransform bannerPos;
	[SerializeField] public StageHintItemController masterStageHint;
	[SerializeField] public Transform hintListContent;
	[SerializeField] public TMPro.TMP_Text relationPoint;
	[SerializeField] public TMPro.TMP_Text nyapo;
	[SerializeField] public TMPro.TMP_Text zeni;
	[SerializeField] public GameObject pointBase;
	[SerializeField] public GameObject iconFriendship;
	[SerializeField] public GameObject iconContribution;
	[SerializeField] public ShrineDropListController dropList;
	[SerializeField] public GameObject objWindowParent;
	[SerializeField] public GameObject rewardDetailBase;
	[SerializeField] public GameObject enemyDetailBase;
	[SerializeField] public GameObject rewardTabButton;
	[SerializeField] public GameObject enemyTabButton;
	private List<StageHintItemController> hints = new List<StageHintItemController>();

	// Use this for initialization
	protected override void OnAwake()
	{
		base.OnAwake();
		
	}

	protected override void OnStart()
	{
		base.OnStart();

		objWindowParent.Open(SE_ID.Default);
	}
	
	protected override void OnExit()
	{
        gameObject.CloseDirect(objWindowParent);
	}

    public void Init(int rdid)
	{
		// The banner is parented to bannerPos and its local position is zeroed, so it sits exactly
		// on that anchor.
		var banner = Instantiate( masterDaimyoBanner, bannerPos);
		banner.transform.localPosition = Vector3.zero;
		banner.Init(rdid);

		var requestDetails = ConstData.Instance.requestDetailData[rdid];
		// The '+' is added as text. "#,##0" groups thousands and drops decimals, so 12345 shows as
		// 12,345 under a culture that groups with commas.
		relationPoint.text = "+" + requestDetails.affection_pt;
		nyapo.text = requestDetails.nyapo.ToString("#,##0");
		zeni.text = requestDetails.zeni.ToString("#,##0");

		// When either value matches, both tab buttons and the enemy panel are hidden. The first
		// test reads request_id and the second reads the detail's own id.
		if (requestDetails.request_id == 28 || requestDetails.id == 31)
		{
			rewardTabButton.SetActive(false);
			enemyTabButton.SetActive(false);
			enemyDetailBase.SetActive(false);
		}
		else
		{
			// Dungeon-type details get one hint for each dungeon linked to the detail. BATTLE and
			// any unrecognised type fall to default and get one hint built from the detail itself.
			switch ((RequestType)requestDetails.type)
			{
				case RequestType.BATTLE:
				default:
					{
						var hint = Instantiate(masterStageHint, hintListContent);
						hint.Init(requestDetails);
						break;
					}
				case RequestType.DUNGEON:
					{
						var requestDungeons = ConstData.Instance.requestDungeonData.getDungeonsOfDetail(requestDetails.id);
						foreach (var requestDungeon in requestDungeons)
						{
							var hint = Instantiate(masterStageHint, hintListContent);
							hint.Init(requestDungeon);
						}
					}
					break;
			}
		}

		// Request ids up to 16 show the friendship icon. Higher ids show the contribution icon
		// only when their request row has a positive affection_reward_id; otherwise the whole
		// point display is hidden.
		if (requestDetails.request_id <= 16)
		{
			iconFriendship.SetActive(true);
			iconContribution.SetActive(false);
			pointBase.GetComponent<TipButton>().tipLabel = "MSG_GENERAL_TIPS_20";
		}
		else
		{
			//we need to double check if this request is marked for contribution points level!
			if (ConstData.Instance.requestData[requestDetails.request_id].affection_reward_id > 0)
			{
				iconFriendship.SetActive(false);
				iconContribution.SetActive(true);
				pointBase.GetComponent<TipButton>().tipLabel = "MSG_GENERAL_TIPS_25";
			}
			else
			{
				pointBase.SetActive(false);
			}
		}

		// The detail's fixed reward becomes the first argument of dropList.Init, kept apart from
		// the chance drops.
		var guarantee = new List<DropListData>() { new DropListData(requestDetails.reward_type, requestDetails.reward_id, requestDetails.reward_num) };

		var dropLists = new List<DropListData>();
		// Each detail has eight drop slots. A slot whose drop type dt is zero or less counts as
		// empty and is skipped.
		for (int i = 0; i < 8; i++)
		{
			if (ConstData.Instance.requestDropData[rdid].getDropData(i).dt > 0)
				dropLists.Add(ConstData.Instance.requestDropData[rdid].getDropData(i));
		}

		var dungeons = ConstData.Instance.requestDungeonData.getDungeonsOfDetail(rdid);
		// The scan stops at the first null boss entry, so no boss after it is considered. The
		// inner break ends the dungeon search once a boss matches.
		foreach (var boss in ConstData.Instance.shrineBossData)
		{
			if (boss == null)
				break;
			foreach (var dungeon in dungeons)
			{
				if (boss.nDungeonId == dungeon.id)
				{
					// A type 2 boss needs a positive nScoutProb and a type 1 boss a positive
					// nRewardProb for its reward to be listed. Other types add nothing.
					switch (boss.type)
					{
						case 2: //coop card
							if (boss.nScoutProb > 0)
								dropLists.Add(new DropListData(boss.nRewardType, boss.nRewardId, boss.nRewardNum));
							break;
						case 1: //not coop card
							if (boss.nRewardProb > 0)
								dropLists.Add(new DropListData(boss.nRewardType, boss.nRewardId, boss.nRewardNum));
							break;
					}
					break;
				}
			}
		}

		// Repeats are judged by DropListDataEqualityComparer, so a boss reward equal to a slot
		// drop appears once, at its first position.
		dropLists = dropLists.Distinct(new DropListDataEqualityComparer()).ToList();

		dropList.Init(guarantee, dropLists);

		// Index i is the icon's position in the list that Init built. AddTip reuses it to find the
		// icon and to pick the tip side.
		for (int i = 0; i < dropList.dropList.Count; i++)
        {
            var drop = dropList.dropList[i];
			
			switch (drop.drop.dt)
			{
				case (int)DROP_TYPE.COIN:
					AddTip(i, "MSG_GENERAL_TIPS_14");
					break;
				case (int)DROP_TYPE.CHEST:
					// Chests get a tip only for di 1, 2 or 3. Any other chest gets no button and
					// no tip.
					switch (dropList.dropList[i].drop.di)
					{
						case 1:
							AddTip(i, "MSG_GENERAL_TIPS_26");
							break;
						case 2:
							AddTip(i, "MSG_GENERAL_TIPS_27");
							break;
						case 3:
							AddTip(i, "MSG_GENERAL_TIPS_15");
							break;
					}
					break;
				case (int)DROP_TYPE.ENHANCE_POINT:
                case (int)DROP_TYPE.RES_CARD_SMALL:
                case (int)DROP_TYPE.RES_CARD_BIG:
					AddTip(i, "MSG_GENERAL_TIPS_16");
					break;
				case (int)DROP_TYPE.EQUIP_EXP:
					AddTip(i, "MSG_GENERAL_TIPS_17");
					break;
				// This case builds its tip text at runtime, so it repeats AddTip's setup and sets
				// tipText instead of a label key.
				case (int)DROP_TYPE.SKILL:
					{
						var button = drop.gameObject.AddComponent<KTUIButton>();
						button.messageReciever = drop.gameObject;
						button.pushDelayMin = 0f;

						var tip = drop.gameObject.AddComponent<TipButton>();
						// Every sixth icon (i = 5, 11, 17, ...) shows its tip on the left; all
						// other icons show it on the right.
						tip.displayPos = ((i % 6) == 5) ? KTUITips.TipDisplayPos.LEFT : KTUITips.TipDisplayPos.RIGHT;

                        var skill = ConstData.Instance.skillData[drop.drop.di];
                        // For example, base id 12 at level 3 gives the MSG_SKILL_NAME_12 text
                        // followed by "Lv3", inserted into the MSG_GENERAL_TIPS_18 template.
                        tip.tipText = string.Format(LocalizationManager.GetValue("MSG_GENERAL_TIPS_18"), string.Format("{0}Lv{1}", LocalizationManager.GetValue(string.Format("MSG_SKILL_NAME_{0}", skill.nSkillBaseId)), skill.nLevel));

                        break;
					}
				case (int)DROP_TYPE.RESEARCH_CARD:
					AddTip(i, "MSG_GENERAL_TIPS_19");
					break;
				case (int)DROP_TYPE.STORY:
					AddTip(i, "MSG_GENERAL_TIPS_23");
					break;
				case (int)DROP_TYPE.STORY_GLOBAL:
					AddTip(i, "MSG_GENERAL_TIPS_24");
					break;
				case (int)DROP_TYPE.VILLAGE_FURNITURE_AVATAR:
					{
						var button = drop.gameObject.AddComponent<KTUIButton>();
						button.messageReciever = drop.gameObject;
						button.pushDelayMin = 0f;

						var tip = drop.gameObject.AddComponent<TipButton>();
						tip.displayPos = ((i % 6) == 5) ? KTUITips.TipDisplayPos.LEFT : KTUITips.TipDisplayPos.RIGHT;

						// nSetID is padded to two digits, so set 7 looks up MSG_VILLAGE_AVATAR_07;
						// the facility suffix text is then appended.
						tip.tipText = LocalizationManager.GetValue(string.Format("MSG_VILLAGE_AVATAR_{0}", ConstData.Instance.villageAvatarData[drop.drop.di].nSetID.ToString("00"))) + LocalizationManager.GetValue("MSG_VILLAGE_AVATAR_FACILITY");
						break;
					}
				
				case (int)DROP_TYPE.VILLAGE_BG:
					{
						var button = drop.gameObject.AddComponent<KTUIButton>();
						button.messageReciever = drop.gameObject;
						button.pushDelayMin = 0f;

						var tip = drop.gameObject.AddComponent<TipButton>();
						tip.displayPos = ((i % 6) == 5) ? KTUITips.TipDisplayPos.LEFT : KTUITips.TipDisplayPos.RIGHT;
						// The background id is padded to three digits, so di 5 looks up
						// MSG_VILLAGE_BG_005.
						tip.tipText = LocalizationManager.GetValue(string.Format("MSG_VILLAGE_BG_{0}", drop.drop.di.ToString("000"))) + LocalizationManager.GetValue("MSG_VILLAGE_AVATAR_BG");
						break;
					}
					
                // Drop types not listed here get no button and no tip.
                default:
                    break;
			}
		}

		dropList.RevealQuick();
	}

    public void OnPushButton(string name) {
		if (name == "Close") Exit();
		// A "Close" press exits the window; the two tab buttons each show one detail panel and
		// hide the other.
		if (name == "RewardDetailsBtn")
		{
			rewardDetailBase.SetActive(true);
			enemyDetailBase.SetActive(false);
		} else if (name == "EnemyDetailsBtn")
		{
			rewardDetailBase.SetActive(false);
			enemyDetailBase.SetActive(true);
		}
	}

    /// <summary>
    /// Makes the icon at index i tappable. The KTUIButton sends to the icon itself with no push
    /// delay, and the TipButton shows the label key on the side chosen by i.
    /// </summary>
    private void AddTip(int i, string label)
    {
        var drop = dropList.dropList[i];
		var button = drop.gameObject.AddComponent<KTUIButton>();
		button.messageReciever = drop.gameObject;
		button.pushDelayMin = 0f;

		var tip = drop.gameObject.AddComponent<TipButton>();
		tip.displayPos = ((i % 6) == 5) ? KTUITips.TipDisplayPos.LEFT : KTUITips.TipDisplayPos.RIGHT;
		tip.tipLabel = label;
	}

	
}
