/*
 * Shows a lottery result window with three alternate panels: a redraw prompt, a redraw
 * confirmation and an accept confirmation. init builds the card faces, caches the rarity-prefixed
 * names that the accept message later formats, and opens the parent window. OnPushButton switches
 * panels, resizes the parent and starts one of two network coroutines. RedrawExec stores a new
 * draw and hands control to the lottery result scene. Confirm sets isConfirmed when the server
 * reports no error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class LotteryRedraw : KTUIWindowBase
{
    [SerializeField] GameObject RedrawContainer;
    [SerializeField] GameObject RedrawConfirmContainer;
    [SerializeField] GameObject ConfirmContainer;

    [SerializeField] LocalizationResponder confirmText;
    /// <summary>
    /// Rarity-prefixed card names built in init and passed as format arguments to the accept
    /// message, so init must run before RedrawNo is handled.
    /// </summary>
    object[] names;

    [SerializeField] private	Transform	    CardFaces;			/// <summary>カード</summary>
    [SerializeField] private	CardFace		PrefabCardFace;		/// <summary>カード</summary>
	private CardFace[]				cardFace;

    /// <summary>
    /// Set only by Confirm after a successful request with err 0, and nothing in this class resets
    /// it.
    /// </summary>
    public bool isConfirmed = false;

    public GameObject objWindowParent;

    protected override void OnAwake()
	{
        base.OnAwake();
    }

    protected override void OnStart()
	{
        base.OnStart();
    }

	protected override void OnExit()
	{
        gameObject.CloseDirect(objWindowParent);
	}

	/// <summary>
	/// Dispatches by button name. The exact names are tested first, so only a name matching none of
	/// them reaches the CardFace_ check.
	/// </summary>
	public void OnPushButton(string name)
	{
		if (name == "RedrawYes")
		{
            RedrawContainer.SetActive(false);
            RedrawConfirmContainer.SetActive(true);
            ConfirmContainer.SetActive(false);

            // Each panel switch also resizes the parent vertically: 410 for the redraw and
            // redraw-confirm panels, 550 for the accept panel.
            objWindowParent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 410);
        }
        else if (name == "RedrawNo")
		{
            RedrawContainer.SetActive(false);
            RedrawConfirmContainer.SetActive(false);
            ConfirmContainer.SetActive(true);
            confirmText.setKey("MSG_TALK_TUTORIAL_DIALOGBODY_LOTTERY_ACCEPT", names);

            objWindowParent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 550);
        }
        else if (name == "RedrawConfirmNo" || name == "ConfirmNo")
        {
            RedrawContainer.SetActive(true);
            RedrawConfirmContainer.SetActive(false);
            ConfirmContainer.SetActive(false);

            objWindowParent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 410);
        }
		else if (name == "RedrawConfirmYes")
		{
			StartCoroutine(RedrawExec(0, 3));
		}
        else if (name == "ConfirmYes")
        {
            StartCoroutine(Confirm());
        } else if ( name.Contains( "CardFace_" ) ) {
            // Card faces are named CardFace_<id> in init, so CardFace_12 yields 12, which is used
            // directly as the index into cardData.
            int iAct = int.Parse( name.Replace( "CardFace_", "" ) );
            KTUIRoot.CardDetail(ConstData.Instance.cardData[iAct]);
        }

    }
    /// <summary>
    /// Expects at most three cards, because obj and cardFace have three slots and a fourth card
    /// would throw. Fewer cards leave trailing null slots.
    /// </summary>
    public void init(List<ConstCardData> cardList)
    {
        object[] obj = new object[3];
        cardFace = new CardFace[3];

        int i = 0;
        foreach (ConstCardData cardData in cardList)
        {
            obj[i] = getCardNameWithRarity(cardData);
            cardFace[i] = Instantiate(PrefabCardFace);
            cardFace[i].transform.SetParent(CardFaces, false);
            // Each new face is moved to sibling index 1, so later cards come before earlier ones
            // in hierarchy order.
            cardFace[i].transform.SetSiblingIndex(1);
            cardFace[i].GetComponent<KTUIButton>().messageReciever = gameObject;
            cardFace[i].transform.localScale = new Vector3(0.75f, 0.75f, 1f);
            // Spaces faces 200 units apart: i = 0, 1, 2 gives x = -200, 0, 200.
            cardFace[i].transform.localPosition = new Vector3(-200 + (200 * i), 0f, 0f);
            cardFace[i].SetCardFace(cardData.id);
            cardFace[i].name = "CardFace_" + cardData.id;
            i++;
        }

        names = obj;
        objWindowParent.Open();
    }

	public IEnumerator registerPlayer()
    {
		yield return null;
    }

    /// <summary>
    /// On success, applies the returned game data, records nID, copies the drawn card IDs and
    /// new-card flags into the shared lottery result, and switches to the result scene. A failed
    /// request sends the player to title with its error code.
    /// </summary>
    private IEnumerator RedrawExec(int nID, int nNum) {
        AsyncProcess proc = new AsyncProcess(new AsyncProcess_Network<
             NetworkSendData_LotteryGacha, NetworkReceiveData_LotteryGacha>
             (new NetworkSendData_LotteryGacha(nID, nNum, false, false)));

        yield return proc.WaitEnd();

        if (proc.isSuccess)
        {
            var proc_result = proc.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_LotteryGacha>;
            GameData.Instance.RecieveData(proc_result.recieveData.gd);
            GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.nID = nID;
            GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.cardIDList = proc_result.recieveData.cid;
            GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.isNewList = proc_result.recieveData.nc;

            CationGameController.Instance.SceneReply_LotteryResult();
        }
        else
        {
            CationGameController.Instance.SceneReply_Error_GotoTitle(proc.m_nErrorCode, true);
        }
    }

    /// <summary>
    /// Unlike the flow in RedrawExec, game data is applied before err is checked. A nonzero err
    /// leaves isConfirmed false and the panels unchanged.
    /// </summary>
    private IEnumerator Confirm()
    {
        AsyncProcess proc = new AsyncProcess(new AsyncProcess_Network<
    NetworkSendData_ConfirmCards, NetworkReceiveData_ConfirmCards>
    (new NetworkSendData_ConfirmCards()));

        yield return proc.WaitEnd();

        if (proc.isSuccess)
        {
            var proc_result = proc.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ConfirmCards>;
            GameData.Instance.RecieveData(proc_result.recieveData.gd);

            if (proc_result.recieveData.err == 0)
            {
                isConfirmed = true;
            }
        }
        else
        {
            CationGameController.Instance.SceneReply_Error_GotoTitle(proc.m_nErrorCode, true);
        }
    }

	/// <summary>
	/// Returns the localized rarity label followed by the localized card name in 「」 brackets, so a
	/// RARE card gives the RARE label then 「name」. An unmapped rank gives just 「name」.
	/// </summary>
	public string getCardNameWithRarity(ConstCardData cardData) {
		string rarity;
		switch ((CardRank) cardData.nRank) {
			case CardRank.COMMON:
				rarity = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_CARDRANK_COMMON");
				break;
			case CardRank.RARE:
				rarity = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_CARDRANK_RARE");
				break;
			case CardRank.HONOR:
				rarity = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_CARDRANK_HONOR");
				break;
			case CardRank.TREASURE:
				rarity = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_CARDRANK_TREASURE");
				break;
			case CardRank.SUPERRARE:
				rarity = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_CARDRANK_SUPERRARE");
				break;
			case CardRank.ULTRARARE:
				rarity = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_CARDRANK_ULTRARARE");
				break;
			case CardRank.UNCOMMON:
				rarity = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_CARDRANK_UNCOMMON");
				break;
			default:
				rarity = "";
				break;
		}
		return rarity + "「" + LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CATNAME_" + cardData.id) + "」";
	}
}
