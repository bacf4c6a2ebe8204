/*
 * Drives the deck preview screen: each Init overload fills the PrepDeck pages, leader icon, joint
 * skill list, formation view and header for one kind of team. The DeckData overload fills one page
 * per saved deck and keeps those decks for OnChangeDeck. OnChangeDeck refreshes the leader,
 * header, joint skills, formation and bonus panel when the scroll snap lands on a page. The other
 * overloads show a single team on page 0 and store nothing for OnChangeDeck, so OnChangeDeck only
 * works after the DeckData overload has run.
 */
using WelvaRen.CommandSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI.Extensions;
using DG.Tweening;

public class PrepDeckList : MonoBehaviour {
	public JointSkillListController	jointSkillList;
	public FormationDetailController formationDetail;
	public HorizontalScrollSnap		horizontalScrollSnap;
	[SerializeField]
	private CardCharaIcon	leader = null;
	[SerializeField]
	private TextMeshProUGUI	header = null;
	[SerializeField]
	private PrepDeck[]		deck = null;

	private CardData[]		cardDataList;
	private JointSkillData[] jointSkillDataList = null;	// 閲覧でのみ使用.前もってセットしておく
	private DeckData[] deckDataList	= null;					// 閲覧でのみ使用.前もってセットしておく
	/// <summary>
	/// This friend card is passed to the bonus panel on each page change, and it is null when no
	/// friend was chosen.
	/// </summary>
	private CardData friendCardData = null; // フレンド選択の場合

	public void Init(DeckData[] deckDataList, CardData fcd = null) {
		// Every Init takes the scroll snap from this GameObject, replacing any value assigned in
		// the Inspector.
		this.horizontalScrollSnap	= GetComponent<HorizontalScrollSnap>();
		this.cardDataList		= GameData.Instance.cardData;
		this.jointSkillDataList	= GameData.Instance.jointSkillData;
		this.deckDataList		= deckDataList;
		// Expects deckDataList to hold at least as many entries as there are pages.
		for (var i = 0; i < deck.Length; i++) {
			deck[i].Init(deckDataList[i]);
		}
		this.friendCardData = fcd;
	}

	public void Init(ConstNpcDeckData npcDeckData, bool guide = false) {
		this.horizontalScrollSnap	= GetComponent<HorizontalScrollSnap>();
		deck[0].Init(npcDeckData);
		// Here the NPC leader value is a 0-based slot index.
		var card = ConstData.Instance.npcCardData[npcDeckData.GetNpcId(npcDeckData.leader)];
		if (leader != null) {
		if (card != null) {
			leader.gameObject.SetActive(true);
			leader.faceID = (int)card.nImageId;
		} else {
			leader.gameObject.SetActive(false);
			leader.faceID = 0;
		}}
		jointSkillList.Init(npcDeckData);
		formationDetail.Init(npcDeckData.formation);
		if (header != null) {
			if(guide) {	// チュートリアルガイドクエストはNPCだが、表記が「チーム 0」の追加ガイド情報に書き変える
				header.text = LocalizationManager.instance.GetLocalizedValue("MSG_TEAM_SQUAD_GUIDE");
				if(KoukenTotalBonusController.Instance != null)	KoukenTotalBonusController.Instance.gameObject.SetActive(false);
			}
			else {
				header.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_ENEMY_TYPE_" + npcDeckData.type);
			}
		}
	}

	public void Init(NetworkReceiveData_GetMockSetupData mockData) {
		this.horizontalScrollSnap	= GetComponent<HorizontalScrollSnap>();

		var deckData = new MockDeckData();
		deckData.RecieveData(mockData.emdd);

		var userData = new MockPlayerData();
		
		ConstNpcDeckData npcDeckData = null;
		// A positive npcid means the opponent is an NPC. Its deck data is read only for the
		// header, while the cards shown still come from emdd. Otherwise, the player data supplies
		// the header name.
		if (mockData.npcid > 0) {
			npcDeckData = ConstData.Instance.npcDeckData[mockData.npcid];
		} else {
			userData.RecieveData(mockData.empd);
		}

		deck[0].Init(deckData.cards, deckData.ldr);

		// ldr is 1-based, so an ldr of 1 reads card 0.
		var card = deckData.cards[deckData.ldr-1];
		if (card != null) {
			leader.gameObject.SetActive(true);
			leader.faceID = card.nImageId;
		} else {
			leader.gameObject.SetActive(false);
			leader.faceID = 0;
		}
		jointSkillList.Init(deckData.getJointSkills(), false);
		formationDetail.Init(deckData.fid);
		if (header != null) {
			if (mockData.npcid > 0 && npcDeckData != null) {
				header.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_ENEMY_TYPE_" + npcDeckData.type);
			} else {
				header.text = userData.name;
			}
		}
	}

	public void Init(string playerName, WrestleDeckData wrestleDeck)	{
		this.horizontalScrollSnap	= GetComponent<HorizontalScrollSnap>();

		deck[0].Init(wrestleDeck.cards, wrestleDeck.ldr);

		var card = wrestleDeck.cards[wrestleDeck.ldr-1];
		if (card != null) {
			leader.gameObject.SetActive(true);
			leader.faceID = card.nImageId;
		} else {
			leader.gameObject.SetActive(false);
			leader.faceID = 0;
		}
		jointSkillList.Init(wrestleDeck.getJointSkills(), false);
		formationDetail.Init(wrestleDeck.fid);
		if (header != null) {
			header.text = playerName;
		}
	}

	public void Init(WarDeckData warDeck)	{
		this.horizontalScrollSnap	= GetComponent<HorizontalScrollSnap>();

		// Shows page 0 only and leaves the header text unchanged.
		deck[0].Init(warDeck.cards, warDeck.ldr);

		var card = warDeck.cards[warDeck.ldr-1];
		if (leader != null) {
		if (card != null) {
			leader.gameObject.SetActive(true);
			leader.faceID = card.nImageId;
		} else {
			leader.gameObject.SetActive(false);
			leader.faceID = 0;
		}}
		jointSkillList.Init(warDeck.getJointSkills(), false);
		formationDetail.Init(warDeck.fid);
	}

	/// <summary>
	/// Here id is the 0-based page index, while the header key and the joint skill list use id+1,
	/// so page 0 shows MSG_TEAM_SQUAD_1 and joint skill set 1. The leader card is found by unique
	/// id among the player's cards. The bonus panel is recomputed with the new deck and the stored
	/// friend card.
	/// </summary>
	public void OnChangeDeck(int id) {
		DeckData deckData = this.deckDataList[id];

		var card = CardDataArrayExtension.GetCardFromUniqueID(cardDataList, deckData.GetCardUniqueID(deckData.ldr-1));
		if (leader != null) {
		if (card != null) {
			leader.gameObject.SetActive(true);
			leader.faceID = card.nImageId;
		} else {
			leader.gameObject.SetActive(false);
			leader.faceID = 0;
		}}

		if (header != null) {
			header.text = LocalizationManager.instance.GetLocalizedValue("MSG_TEAM_SQUAD_" + (id+1));
		}

		// 合体スキル
		if (jointSkillList != null) {
			jointSkillList.Init(id+1);
		}
		// 陣形
		if(formationDetail != null)	formationDetail.Init(deckData.fid);
		// 虎穴ボーナス
		if(KoukenTotalBonusController.Instance != null)	KoukenTotalBonusController.Instance.Init(deckData, null, this.friendCardData);
	}
}
