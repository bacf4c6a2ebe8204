/*
 * Runs the card dismissal screen. cardList, in DeleteCard mode, holds the selected cards;
 * UpdateText recomputes the currency and per-property amounts they would yield, plus the Confirm
 * button state. Confirm opens a popup whose yes action calls CardDelete on this object.
 * SendCardDelete then posts the selected unique ids, merges the reply into GameData, shows a
 * dialog and removes the cards from the list.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class DeleteCard : SceneMainBase
{

    static DeleteCard deleteCard;
    public CardSelected cardSelectedPopupPrefab;
    public CardList cardList;

    public TextMeshProUGUI receiveZeni;
    public KTUIButton confirmButton;
    /// <summary>
    /// Both arrays are indexed by property 0–4: current holdings and the amount this selection
    /// adds.
    /// </summary>
    public TextMeshProUGUI[] propNum = new TextMeshProUGUI[5];            //獲得する志氣のプロパティ数
    public TextMeshProUGUI[] propAdd = new TextMeshProUGUI[5];            //獲得する志氣のプロパティ加算値

    //===================================//
    public static DeleteCard Instance()
    {

        if (!deleteCard)
        {
            deleteCard = FindObjectOfType(typeof(DeleteCard)) as DeleteCard;
            if (!deleteCard)
                Debug.LogError("There needs to be one active DeleteCard script on a GameObject in your scene.");
        }

        return deleteCard;
    }

    //===================================//
    /// <summary>
    /// START
    /// </summary>
    protected override void OnStart()		// 開始
	{
        base.OnStart();

        cardList.mode = CardList.Mode.DeleteCard;
        UpdateText();
    }

    public void OnPushButton(string name)
    {
        if (name == "Back")
        {
            CationGameController.Instance.SceneReply_CardMenu();
        }

        //確認ボタンを押した
        else if (name == "Confirm")
        {
            //ポップアップ表示
            CardSelected cardSelectedWindow = Instantiate(cardSelectedPopupPrefab);
            // The popup is built from the current selection, its parameters and the same text
            // fields shown on this screen.
            cardSelectedWindow.Init(cardList.selectedCardStillList, cardList.selectedParam, receiveZeni, propAdd);

            KTUIYesNo windowUI = cardSelectedWindow.GetComponent<KTUIYesNo>();
            windowUI.recieveObject = this.gameObject;
            // Names CardDelete below as a string, so renaming that method requires changing this
            // value too.
            windowUI.yesMethod = "CardDelete";
        }

    }



    public void UpdateText()
    {
        //選択した志士があるかどうか
        if (cardList.selectedCardStillList.Count > 0)
        {
            // Confirm is enabled only while at least one card is selected.
            confirmButton.disable = false;
        }
        else
        {
            confirmButton.disable = true;
        }

        //表示エリアを更新
        int totalReceiveZeni = 0;
        foreach (CardStill cardstill in cardList.selectedCardStillList)
        {
            // Each selected card adds the ZENI row's amount for its rank. An empty selection shows
            // 0.
            totalReceiveZeni += ConstData.Instance.cardDeleteData[(int)ConstParam.IDX.ZENI].GetDeleteAmount(cardstill.cardFace.cardData.nRank);
        }
        receiveZeni.text = totalReceiveZeni.ToString("N0");

        //表示エリアを更新
        for (int cnt = 0; cnt < 5; cnt++)
        {
            propNum[cnt].text = GameData.Instance.playerData.GetProperty(cnt).ToString("N0");
            int propCnt = 0;

            foreach (CardStill cardstill in cardList.selectedCardStillList)
            {
                if (cardstill.cardFace.cardData.nProperty == cnt)
                {
                    // Property rows sit one past the property index, so a card with property 2
                    // reads row 3, counted by its rank.
                    propCnt += ConstData.Instance.cardDeleteData[cnt + 1].GetDeleteAmount(cardstill.cardFace.cardData.nRank);
                }
            }
            // The added amount is shown with a leading full-width plus sign.
            propAdd[cnt].text = "＋" + propCnt.ToString("N0");
        }
    }

    public void CardDelete()
    {
        StartCoroutine(SendCardDelete());
    }

    private IEnumerator SendCardDelete()
    {
        var selected = cardList.selectedCardStillList;
        var selectedID = new uint[selected.Count];
        for (int i = 0; i < selected.Count; ++i)
        {
            // Ids are copied before the request, so the list is read only once.
            selectedID[i] = selected[i].cardFace.cardData.uniqueID;
        }

        AsyncProcess asyncProcess = new AsyncProcess(
            new AsyncProcess_Network<NetworkSendData_Delete, NetworkReceiveData_Delete>(
            new NetworkSendData_Delete(selectedID))
            );
        yield return asyncProcess.WaitEnd();
        if (!asyncProcess.isSuccess)
        {
            CationGameController.Instance.SceneReply_Error_GotoTitle((int)asyncProcess.m_nErrorCode, true);
            yield break;
        }

        AsyncProcess_ResultData_Network<NetworkReceiveData_Delete> resultData = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_Delete>;

        //マイデータ情報反映
        GameData.Instance.RecieveData(resultData.recieveData.gd);

        KTUIRoot.Confirm(
            LocalizationManager.GetValue("MSG_BUSHO_DISMISS_HEADER"),
            LocalizationManager.GetValue("MSG_BUSHO_DIALOGBODY_DISMISS_YES"),
            "MSG_GENERAL_CLOSE",
            TMPro.TextAlignmentOptions.Center,
            SE_ID.Default
        );

        // The list is updated only after a successful reply; on failure the coroutine stops
        // earlier and leaves the selection in place.
        cardList.DeleteSelectedCards();
    }
}
