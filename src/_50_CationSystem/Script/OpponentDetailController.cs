/*
 * Shows an opponent's five-slot deck in a window: a card face per slot, a formation panel and,
 * when one is assigned, a joint skill list. One Init overload reads an NPC deck definition; the
 * other reads a list of live shrine units and shows their current HP. Either must be called after
 * instantiation to fill the window, and Back closes it.
 */
using System.Collections.Generic;

using UnityEngine;
using TMPro;
using Coffee.UIEffect;

public class OpponentDetailController : KTUIWindowBase
{
    public CardFace masterCardFace;
    public GameObject[] FacePos;

    public FormationDetailController masterFormationDetail;
    public GameObject FormationPos;

    public GameObject objWindowParent;
    public TMP_Text deckName;

    public JointSkillListController jointSkillList;
	

	protected override void OnAwake()
	{
		base.OnAwake();
	}

	protected override void OnStart()
    {
        base.OnStart();
        var anim = objWindowParent.Open(SE_ID.Default);
        anim.isEnabledRenderer = false;
    }

    protected override void OnExit()
    {
        gameObject.CloseDirect(objWindowParent);
    }

    public void Init(ConstNpcDeckData npcDeck)
    {
        if (jointSkillList != null)
        {
            jointSkillList.Init(npcDeck);
        }

        for (int i = 0; i < 5; ++i)
        {
            var cardFace = Instantiate(masterCardFace, FacePos[i].transform);
            cardFace.transform.localPosition = Vector3.zero;

            // An NPC id of zero or below marks an empty slot, which is shown as a cleared face.
            if(npcDeck.GetNpcId(i) <= 0)
            {
                cardFace.ClearAll();
                continue;
            }

            cardFace.SetCardFace(ConstData.Instance.npcCardData[npcDeck.GetNpcId(i)].getCardData());
            cardFace.InitByCardData();
            // UpdateHealth gets no HP values here, unlike the shrine overload, which passes each
            // unit's current and maximum HP.
            cardFace.UpdateHealth();
        }

        var formationDetail = Instantiate(masterFormationDetail, FormationPos.transform);
        formationDetail.transform.localPosition = Vector3.zero;
        formationDetail.Init(npcDeck.formation);
        deckName.text = string.Empty;
    }

    public void Init(List<ShrineUnitInterface> enemyList)
    {
        bool formFlag = false;
        for (int i = 0; i < 5; ++i)
        {
            var cardFace = Instantiate(masterCardFace, FacePos[i].transform);
            cardFace.transform.localPosition = Vector3.zero;
            // Slots past the end of the list, or holding null, show a blank face, so shorter lists
            // still fill all five slots.
            if (i >= enemyList.Count || enemyList[i] == null)
            {
                cardFace.ClearAll();
                continue;
            }
            // Each unit is cast to NPC unit data, so every unit in the list must carry
            // ShrineUnitNpcData or the cast throws.
            ShrineUnitNpcData shrineUnit = (ShrineUnitNpcData)enemyList[i].shrineUnitData;
            ConstShrineNpcData shrineNpc = ConstData.Instance.shrineNpcData[shrineUnit.shrineNpcId];

            // The leader's battle pattern decides which joint skills and formation are shown.
            if (shrineUnit.isLeader)
            {
                if (jointSkillList != null)
                {
                    jointSkillList.Init(ConstData.Instance.battlePatternData[shrineNpc.nBattlePatternType]);
                }
                var formationDetail = Instantiate(masterFormationDetail, FormationPos.transform);
                formationDetail.transform.localPosition = Vector3.zero;
                formationDetail.Init(ConstData.Instance.battlePatternData[shrineNpc.nBattlePatternType].formationId);
                formFlag = true;
            }

            cardFace.SetCardFace(ConstData.Instance.npcCardData[shrineNpc.nNpcDataId].getCardData());
            cardFace.InitByCardData();
            cardFace.UpdateHealth(shrineUnit.nHp, shrineUnit.nMaxHp);
        }
        // Without a leader, the first unit's battle pattern is used instead; enemyList[0] is read
        // here, so the list needs at least one non-null first entry.
        if (!formFlag)
        {
            ShrineUnitNpcData shrineUnit = (ShrineUnitNpcData)enemyList[0].shrineUnitData;
            ConstShrineNpcData shrineNpc = ConstData.Instance.shrineNpcData[shrineUnit.shrineNpcId];
            if (jointSkillList != null)
            {
                jointSkillList.Init(ConstData.Instance.battlePatternData[shrineNpc.nBattlePatternType]);
            }
            var formationDetail = Instantiate(masterFormationDetail, FormationPos.transform);
            formationDetail.transform.localPosition = Vector3.zero;
            formationDetail.Init(ConstData.Instance.battlePatternData[shrineNpc.nBattlePatternType].formationId);
        }
        deckName.text = string.Empty;
    }

    public void OnPushButton(string name)
    {
        if (name == "Back")
        {
            Exit();
        }
    }
}
