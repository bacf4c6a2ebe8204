/*
 * Shows one match row of a war streak result: the opponent's leader card and name. On entry, the
 * row slides and fades in, then reveals the outcome marker with a sound.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WarBattleResultItemController : MonoBehaviour
{
    public CanvasGroup baseImg;

    public CardFace masterCardFace;
    private CardFace cardFace;
    public Transform cardFacePos;

    public TMP_Text opponentNameValue;

    public GameObject[] battleResult;
    private byte result;

    public void Init(WarBattleHistoryMatchDetailData matchDetail)
    {
        cardFace = Instantiate(masterCardFace, cardFacePos);
        cardFace.transform.localPosition = Vector3.zero;
        cardFace.SetCardFace(ConstData.Instance.cardData[matchDetail.ldr_cid]);
        cardFace.HideAllDetails();
        // npc_id above 0 means an NPC opponent, named by its deck type; otherwise the received
        // player name is shown.
        if (matchDetail.npc_id > 0)
        {
            ConstNpcDeckData constNpcDeckData = ConstData.Instance.npcDeckData[matchDetail.npc_id];
            opponentNameValue.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_ENEMY_TYPE_" + constNpcDeckData.type);
        }
        else
        {
            opponentNameValue.text = matchDetail.enemyName;
        }
        // Used in Enter both as battleResult[result - 1] and to choose among three sounds for
        // values 1, 2 and 3.
        result = matchDetail.res;
    }

    public void Enter()
    {
        baseImg.DOFade(1, 1f);
        // The outcome marker and sound wait for the one-second slide to finish.
        baseImg.transform.DOLocalMoveX(0, 1f).OnComplete(() =>
        {
            battleResult[result - 1].SetActive(true);
            switch (result)
            {
                case 1:
                    SoundManager.Instance.PlaySE(SE_ID.Shrine_Win);
                    break;
                case 2:
                    SoundManager.Instance.PlaySE(SE_ID.N_116);
                    break;
                case 3:
                    SoundManager.Instance.PlaySE(SE_ID.Shrine_StartBattle);
                    break;
            }
        });
    }
}
