/*
 * Fills a stage-hint panel. It sets the stage and hint texts from localization keys built from the
 * given data, then adds a card face under cardListContent for each occupied enemy slot. Both Init
 * overloads give every card a 126 by 126 preferred layout size, its card data, a health display, a
 * button that messages the card itself and a tooltip shown below. They differ only in where the
 * slot NPCs are looked up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StageHintItemController : MonoBehaviour
{
	// members: Instantiate用CardFace
	public CardFace masterCardFace;
	// members: 武将表示場所
	public Transform cardListContent;
	// members: ヒントテキスト
	public TMP_Text hintText;
	// members: ステージテキスト
	public TMP_Text stageText;

	// members: CardFaceのリスト
	List<CardFace> cardFaces = new List<CardFace>(6);
	
	public void Init(ConstRequestDetailData requestDetailData)
	{
		stageText.text = string.Empty;
		// For example, id 12 gives the key MSG_DAIMYO_HINT_12.
		hintText.text = LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_HINT_" + requestDetailData.id);
		for (int i = 0; i < (int) PlayerTeamData.NPC_COUNT; i++)
		{
			// A slot whose NPC id is zero or less is empty and gets no card.
			if (ConstData.Instance.npcDeckData[requestDetailData.npc_id].GetNpcId(i) > 0)
			{
				CardFace cardFace = Instantiate(masterCardFace, cardListContent);
				LayoutElement layoutElement = cardFace.gameObject.AddComponent<LayoutElement>();
				layoutElement.preferredWidth = 126;
				layoutElement.preferredHeight = 126;
				// The deck's NPC id for this slot indexes npcCardData to get the card to show.
				cardFace.SetCardFace(ConstData.Instance.npcCardData[ConstData.Instance.npcDeckData[requestDetailData.npc_id].GetNpcId(i)].getCardData());
				cardFace.UpdateHealth();
				KTUIButton ktBtn = cardFace.gameObject.AddComponent<KTUIButton>();
				ktBtn.messageReciever = cardFace.gameObject;
				ktBtn.pushDelayMin = 0.0f;
				TipButton tipButton = cardFace.gameObject.AddComponent<TipButton>();
				tipButton.displayPos = KTUITips.TipDisplayPos.BOTTOM;
				tipButton.tipLabel = "MSG_BUSHO_CATNAME_" + cardFace.cardData.cardData.id;
			}
		}
	}
	
	public void Init(ConstRequestDungeonData dungeonData)
	{
		stageText.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_STAGE") + dungeonData.stage;
		// For example, request detail 5 at stage 2 gives the key MSG_DAIMYO_HINT_5_2.
		hintText.text = LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_HINT_" + dungeonData.request_detail_id + "_" + dungeonData.stage);
		// Slots run from NPC_1 through NPC_6 inclusive; getNpc returns a shrine NPC index, and
		// zero or less means the slot is empty.
		for (int i = (int) NpcID.NPC_1; i <= (int) NpcID.NPC_6; i++)
		{
			if (dungeonData.getNpc(i) > 0)
			{
				CardFace cardFace = Instantiate(masterCardFace, cardListContent);
				LayoutElement layoutElement = cardFace.gameObject.AddComponent<LayoutElement>();
				layoutElement.preferredWidth = 126;
				layoutElement.preferredHeight = 126;
				// This takes two lookups: the shrine NPC entry supplies nNpcDataId, which then
				// indexes npcCardData.
				cardFace.SetCardFace(ConstData.Instance.npcCardData[ConstData.Instance.shrineNpcData[dungeonData.getNpc(i)].nNpcDataId].getCardData());
				// Health is drawn from two max HP values: that of the shrine NPC in slot npc_1 and
				// that of this slot's NPC.
				cardFace.UpdateHealth(ConstData.Instance.shrineNpcData[dungeonData.npc_1].nMaxHp, ConstData.Instance.shrineNpcData[dungeonData.getNpc(i)].nMaxHp);
				KTUIButton ktBtn = cardFace.gameObject.AddComponent<KTUIButton>();
				ktBtn.messageReciever = cardFace.gameObject;
				ktBtn.pushDelayMin = 0.0f;
				TipButton tipButton = cardFace.gameObject.AddComponent<TipButton>();
				tipButton.displayPos = KTUITips.TipDisplayPos.BOTTOM;
				tipButton.tipLabel = "MSG_BUSHO_CATNAME_" + cardFace.cardData.cardData.id;
			}
		}
	}
}
