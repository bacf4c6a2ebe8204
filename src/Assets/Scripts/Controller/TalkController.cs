/*
 * Runs a scripted conversation window. One of four showDialog overloads copies a set of talk rows
 * into parallel per-line arrays. updateCharacters then lays out the left, middle and right
 * portraits, the name plate and the background for the current line, and AnimateText types its
 * text out. Taps and the skip, auto and log buttons all arrive through OnPushButton, which either
 * completes the typing with ShowFullText or calls SkipToNextText to log the finished line and
 * start the next one. The shared speechLine index, the isAnimating and isPauseText flags and the
 * open log window coordinate these coroutines, and isEnd is raised once the last line is tapped
 * through or skipped to.
 */
using UnityEngine;
using System.Collections;
using KTUiRuntime;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;
using TMPro;

public class TalkController : KTUIWindowBase
{
	/// <summary>
	/// Portrait anchor positions. Behind entries sit 111 units lower than Front ones, and the NoM
	/// set pulls the side portraits toward the centre (left 188 instead of 77, right 784 instead of
	/// 895) for lines where the middle slot is empty.
	/// </summary>
	private Vector3 charMBehindPos = new Vector3 (486f, -111f, 0f);
	private Vector3 charMFrontPos = new Vector3 (435f, 0f, 0f);
	private Vector3 charLBehind = new Vector3(77f, -111f, 0f);
	private Vector3 charRBehind = new Vector3(895f, -111f, 0f);
	private Vector3 charLFront = new Vector3(26f, 0f, 0f);
	private Vector3 charRFront = new Vector3(844f, 0f, 0f);
	private Vector3 charLBehindNoM = new Vector3(188f, -111f, 0f);
	private Vector3 charRBehindNoM = new Vector3(784f, -111f, 0f);
	private Vector3 charLFrontNoM = new Vector3(137f, 0f, 0f);
	private Vector3 charRFrontNoM = new Vector3(733f, 0f, 0f);
    /// <summary>
    /// Set by the tutorial overload of showDialog; FadeIn only runs its black fade when this is
    /// true and the first line has a background.
    /// </summary>
    private bool doFadeIn = true;

	/// <summary>
	/// Index of the current line into every per-line array below; SkipToNextText clamps it back to
	/// the last index once the conversation runs past its end.
	/// </summary>
	public int speechLine{ get; set; }
    private string[] speech;
    /// <summary>
    /// Per-line arrays filled by showDialog; the two-dimensional ones use column 0 for left, 1 for
    /// middle and 2 for right.
    /// </summary>
    private bool[,] isShow;

    /// <summary>
    /// Speaker slot per line: 1 left, 2 middle, 3 right; any other value highlights nobody and
    /// leaves every name plate hidden.
    /// </summary>
    private byte[] active = null;
    private int[,] cardDataId;
	private ConstTalkTutorialData.AppearMode[] appearMode;
    private int[] backgroundId;
    private byte[,] specialName = null;
    private bool[,] isSpecialLightUp = null;
    private float[] disappearAfter;

    public CardCharaIcon charL;
    public CardCharaIcon charM;
    public CardCharaIcon charR;
    /// <summary>
    /// Side positions actually used, copied by updateCharacters from either the normal or the NoM
    /// set depending on whether the middle portrait is shown.
    /// </summary>
    private Vector3 charLBehindPos;
    private Vector3 charRBehindPos;
    private Vector3 charLFrontPos;
    private Vector3 charRFrontPos;

    /// <summary>
    /// Text component of the most recently shown name plate; SkipToNextText prefixes the logged
    /// line with its text when the line has a speaker.
    /// </summary>
    private TextMeshProUGUI nameText;
    public TextMeshProUGUI speechText;
    public GameObject nameL;
    public GameObject nameM;
    public GameObject nameR;

	public bool isStarted;
	/// <summary>
	/// True while AnimateText is typing the current line; a tap then completes the line instead of
	/// advancing, and SkipToNextText refuses to run.
	/// </summary>
	public bool isAnimating;
    public GameObject talkNext;
	/// <summary>
	/// Set by floatDownAppear while a portrait is sliding in; AnimateText waits on it, and
	/// SkipToNextText and ShowFullText do nothing while it is set.
	/// </summary>
	private bool isPauseText = false;

    public bool isEnd;
    int currentBackgroundId = 0;
    /// <summary>
    /// Static, so the auto setting is shared by every TalkController; OnUpdate rewrites it from
    /// autoBtn each frame.
    /// </summary>
    [HideInInspector]
    private static bool _isAuto = false;
    public bool isAuto
    {
        get { return _isAuto; }
        set { _isAuto = value; }
    }
    public KTUIToggle autoBtn;
    public GameObject masterSpeechLog;
    /// <summary>
    /// Open log window, or null. While it is non-null, typing and auto advance wait, and btnlog
    /// will not open a second one.
    /// </summary>
    [HideInInspector]
    public GameObject log;
    /// <summary>
    /// Finished lines accumulated as name, text and a blank line; OnStart clears it and btnlog
    /// copies it into the log window.
    /// </summary>
    public string logs;

    public SpriteRenderer background;
    public GameObject messageObject;

    public GameObject objWindowParent;

    /// <summary>
    /// Set to the most recently started controller by every showDialog overload.
    /// </summary>
    public static TalkController Instance;

    /// <summary>
    /// Tutorial overload. Besides the common fields it reads per-slot light-up flags, the message
    /// hide delay and fadeIn, and it formats the player's name into one line. Bits 1, 2 and 4 of
    /// flag show the left, middle and right portraits, so flag 5 shows left and right and hides the
    /// middle.
    /// </summary>
    public IEnumerator showDialog(ConstTalkTutorialData[] data, bool fadeIn = true)
    {
        doFadeIn = fadeIn;
		isEnd = false;
		Instance = this;

        int dataArrayLength = data.Length;
        speech = new string[dataArrayLength];
        isShow = new bool[dataArrayLength, 3];

        active = new byte[dataArrayLength];
        cardDataId = new int[dataArrayLength, 3];
		appearMode = new ConstTalkTutorialData.AppearMode[dataArrayLength];
        backgroundId = new int[dataArrayLength];
        specialName = new byte[dataArrayLength, 3];
        isSpecialLightUp = new bool[dataArrayLength, 3];
        disappearAfter = new float[dataArrayLength];

        for (int i = 0; i < dataArrayLength; i++)
        {
            // Each line's text is looked up in localization by the row's message label.
            speech[i] = LocalizationManager.instance.GetLocalizedValue(data[i].getMessageLabel());
            specialTutorialSpeechUpdate(data[i]);
            isShow[i, 0] = (data[i].flag & 1) > 0 ? true : false;
            isShow[i, 1] = (data[i].flag & 2) > 0 ? true : false;
            isShow[i, 2] = (data[i].flag & 4) > 0 ? true : false;

            active[i] = data[i].pos_speaker;
            cardDataId[i, 0] = data[i].left_card_id;
            cardDataId[i, 1] = data[i].mid_card_id;
            cardDataId[i, 2] = data[i].right_card_id;

			appearMode[i] = data[i].getAppearMode();
            backgroundId[i] = data[i].background;

            specialName[i,0] = data[i].left_name_flag;
            specialName[i,1] = data[i].mid_name_flag;
            specialName[i,2] = data[i].right_name_flag;
            isSpecialLightUp[i,0] = data[i].isSpecialLightUp(1);
            isSpecialLightUp[i,1] = data[i].isSpecialLightUp(2);
            isSpecialLightUp[i,2] = data[i].isSpecialLightUp(3);
            disappearAfter[i] = data[i].disappearAfter();
        }

        speechLine = 0;
        speechText.text =  string.Empty;
        updateCharacters();

		yield return new WaitForSeconds(0.5f);

        yield return StartCoroutine(AnimateText());
    }

    /// <summary>
    /// Request-talk overload. It fills the same arrays but always disables special light-up and the
    /// message hide delay, and it leaves doFadeIn as it was.
    /// </summary>
    public IEnumerator showDialog(ConstTalkRequestData[] data)
    {
        isEnd = false;
        Instance = this;

        int dataArrayLength = data.Length;
        speech = new string[dataArrayLength];
        isShow = new bool[dataArrayLength, 3];

        active = new byte[dataArrayLength];
        cardDataId = new int[dataArrayLength, 3];
        appearMode = new ConstTalkTutorialData.AppearMode[dataArrayLength];
        backgroundId = new int[dataArrayLength];
        specialName = new byte[dataArrayLength, 3];
        isSpecialLightUp = new bool[dataArrayLength, 3];
        disappearAfter = new float[dataArrayLength];

        for (int i = 0; i < dataArrayLength; i++)
        {
            speech[i] = LocalizationManager.instance.GetLocalizedValue(data[i].getMessageLabel());
            
            isShow[i, 0] = (data[i].flag & 1) > 0 ? true : false;
            isShow[i, 1] = (data[i].flag & 2) > 0 ? true : false;
            isShow[i, 2] = (data[i].flag & 4) > 0 ? true : false;

            active[i] = data[i].pos_speaker;
            cardDataId[i, 0] = data[i].left_card_id;
            cardDataId[i, 1] = data[i].mid_card_id;
            cardDataId[i, 2] = data[i].right_card_id;

            appearMode[i] = data[i].getAppearMode();
            backgroundId[i] = data[i].background;

            specialName[i,0] = data[i].left_name_flag;
            specialName[i,1] = data[i].mid_name_flag;
            specialName[i,2] = data[i].right_name_flag;
            isSpecialLightUp[i,0] = false; //ConstTalkRequestData doesn't support this
            isSpecialLightUp[i,1] = false; //ConstTalkRequestData doesn't support this
            isSpecialLightUp[i,2] = false; //ConstTalkRequestData doesn't support this
            disappearAfter[i] = 0f; //ConstTalkRequestData doesn't support this
        }

        speechLine = 0;
        speechText.text =  string.Empty;
        updateCharacters();

        yield return new WaitForSeconds(0.5f);

        yield return StartCoroutine(AnimateText());
    }

    /// <summary>
    /// Story-talk overload, with the same fixed defaults as the request overload.
    /// </summary>
    public IEnumerator showDialog (ConstTalkStoryData[] data)
    {
        isEnd = false;
        Instance = this;

        int dataArrayLength = data.Length;
        speech = new string[dataArrayLength];
        isShow = new bool[dataArrayLength, 3];

        active = new byte[dataArrayLength];
        cardDataId = new int[dataArrayLength, 3];
        appearMode = new ConstTalkTutorialData.AppearMode[dataArrayLength];
        backgroundId = new int[dataArrayLength];
        specialName = new byte[dataArrayLength, 3];
        isSpecialLightUp = new bool[dataArrayLength, 3];
        disappearAfter = new float[dataArrayLength];

        for (int i = 0; i < dataArrayLength; i++)
        {
            speech[i] = LocalizationManager.instance.GetLocalizedValue(data[i].getMessageLabel());
            
            isShow[i, 0] = (data[i].flag & 1) > 0 ? true : false;
            isShow[i, 1] = (data[i].flag & 2) > 0 ? true : false;
            isShow[i, 2] = (data[i].flag & 4) > 0 ? true : false;

            active[i] = data[i].pos_speaker;
            cardDataId[i, 0] = data[i].left_card_id;
            cardDataId[i, 1] = data[i].mid_card_id;
            cardDataId[i, 2] = data[i].right_card_id;

            appearMode[i] = data[i].getAppearMode();
            backgroundId[i] = data[i].background;

            specialName[i,0] = data[i].left_name_flag;
            specialName[i,1] = data[i].mid_name_flag;
            specialName[i,2] = data[i].right_name_flag;
            isSpecialLightUp[i,0] = false; //ConstTalkStoryData doesn't support this
            isSpecialLightUp[i,1] = false; //ConstTalkStoryData doesn't support this
            isSpecialLightUp[i,2] = false; //ConstTalkStoryData doesn't support this
            disappearAfter[i] = 0f; //ConstTalkStoryData doesn't support this
        }

        speechLine = 0;
        speechText.text =  string.Empty;
        updateCharacters();

        yield return new WaitForSeconds(0.5f);

        yield return StartCoroutine(AnimateText());
    }

    /// <summary>
    /// Lottery-talk overload, with the same fixed defaults as the request overload.
    /// </summary>
    public IEnumerator showDialog(ConstTalkLotteryData[] data)
    {
        isEnd = false;
        Instance = this;

        int dataArrayLength = data.Length;
        speech = new string[dataArrayLength];
        isShow = new bool[dataArrayLength, 3];

        active = new byte[dataArrayLength];
        cardDataId = new int[dataArrayLength, 3];
        appearMode = new ConstTalkTutorialData.AppearMode[dataArrayLength];
        backgroundId = new int[dataArrayLength];
        specialName = new byte[dataArrayLength, 3];
        isSpecialLightUp = new bool[dataArrayLength, 3];
        disappearAfter = new float[dataArrayLength];

        for (int i = 0; i < dataArrayLength; i++)
        {
            speech[i] = LocalizationManager.instance.GetLocalizedValue(data[i].getMessageLabel());
            
            isShow[i, 0] = (data[i].flag & 1) > 0 ? true : false;
            isShow[i, 1] = (data[i].flag & 2) > 0 ? true : false;
            isShow[i, 2] = (data[i].flag & 4) > 0 ? true : false;

            active[i] = data[i].pos_speaker;
            cardDataId[i, 0] = data[i].left_card_id;
            cardDataId[i, 1] = data[i].mid_card_id;
            cardDataId[i, 2] = data[i].right_card_id;

            appearMode[i] = data[i].getAppearMode();
            backgroundId[i] = data[i].background;

            specialName[i,0] = data[i].left_name_flag;
            specialName[i,1] = data[i].mid_name_flag;
            specialName[i,2] = data[i].right_name_flag;
            isSpecialLightUp[i,0] = false; //ConstTalkLotteryData doesn't support this
            isSpecialLightUp[i,1] = false; //ConstTalkLotteryData doesn't support this
            isSpecialLightUp[i,2] = false; //ConstTalkLotteryData doesn't support this
            disappearAfter[i] = 0f; //ConstTalkLotteryData doesn't support this
        }

        speechLine = 0;
        speechText.text =  string.Empty;
        updateCharacters();

        yield return new WaitForSeconds(0.5f);

        yield return StartCoroutine(AnimateText());
    }

    /// <summary>
    /// Formats the first speech entry with the player's name as its {0} argument when the row is
    /// sentence 1 of set 2.
    /// </summary>
    private void specialTutorialSpeechUpdate(ConstTalkTutorialData data)
    {
        //Need to set up the current hero's name. Decided by client, not the data so its hardcoded for now
        if(data.set_id == 2 && data.sentence_id == 1)
            speech[data.sentence_id - 1] = string.Format(speech[data.sentence_id - 1], GameData.Instance.playerData.name);
    }

    /// <summary>
    /// Clears the log and hides the window content until FadeIn decides how to reveal it.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();

        logs = string.Empty;
        objWindowParent.SetActive(false);
        
        StartCoroutine(FadeIn());
    }

    /// <summary>
    /// Reads backgroundId[0], so a showDialog overload must already have filled the arrays. With a
    /// background and doFadeIn set, it fades the screen out over 0.3 s, shows the window behind the
    /// cover and fades back in over 0.15 s; otherwise it shows the window at once. Either way it
    /// then loads the auto toggle from the saved setting.
    /// </summary>
    IEnumerator FadeIn()
    {
        if (backgroundId[0] > 0 && doFadeIn)
        {
            background.color = background.color.SetAlpha(0); // so it fades from black, not from transparent
            CationGameController.Instance.FadeOut(0.3f, KTUIFadeOut.Type.Default);
            yield return StartCoroutine(CationGameController.Instance.WaitFadeOut());
            objWindowParent.SetActive(true);
            background.color = background.color.SetAlpha(1); // revert it back to full color
            CationGameController.Instance.FadeIn(0.15f);
            yield return StartCoroutine(CationGameController.Instance.WaitFadeIn());
        }
        else
        {
            objWindowParent.SetActive(true);
        }
        autoBtn.isOn = ClientSettingData.Instance.isMessageAuto;
    }

    /// <summary>
    /// Fades the screen out over 3 s, hides the window content behind it and starts a 0.15 s fade
    /// back in without waiting for it.
    /// </summary>
    public IEnumerator FadeOut()
    {
        CationGameController.Instance.FadeOut(3f, KTUIFadeOut.Type.Default);
        yield return StartCoroutine(CationGameController.Instance.WaitFadeOut());
        objWindowParent.SetActive(false);
        CationGameController.Instance.FadeIn(0.15f);
    }

    protected override void OnUpdate()
    {
		base.OnUpdate();

		if (autoBtn.isOn)
		{
			isAuto = true;
		}
		else {
			isAuto = false;
		}
    }
	/// <summary>
	/// Applies the current line's layout. A shown slot takes its card face id and a hidden slot
	/// gets face id 0, and whether the middle slot is shown picks which side positions are used.
	/// The speaker is drawn at full colour, in front, at scale 0.9 with its name plate. Every other
	/// slot is greyed to 128, moved behind and shrunk to 0.7, unless its light-up flag keeps it
	/// bright and in front; its name plate is hidden either way.
	/// </summary>
	private void updateCharacters()
	{
        speechText.text = string.Empty;

		if (isShow[speechLine, 0])
		{
			charL.faceID = cardDataId[speechLine, 0];
			
		}
		else
		{
			charL.faceID = 0;
		}
		if (isShow[speechLine, 1])
		{
			charM.faceID = cardDataId[speechLine, 1];
            charLBehindPos = charLBehind;
            charRBehindPos = charRBehind;
            charLFrontPos = charLFront;
            charRFrontPos = charRFront;
		}
        else
        {
			charM.faceID = 0;
            charLBehindPos = charLBehindNoM;
            charRBehindPos = charRBehindNoM;
            charLFrontPos = charLFrontNoM;
            charRFrontPos = charRFrontNoM;
        }
		if (isShow[speechLine, 2])
		{
			charR.faceID = cardDataId[speechLine, 2];
		}
		else
		{
			charR.faceID = 0;
		}

		if (active[speechLine] == 1)
		{
			charL.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            charL.GetComponent<RectTransform>().anchoredPosition3D = charLFrontPos;
			charL.transform.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1);
			nameL.SetActive(true);
			// nameText is redirected to this plate so SkipToNextText logs the right speaker.
			nameText = nameL.FindFromNameInChild("nametext").GetComponent<TextMeshProUGUI>();

			if(appearMode[speechLine] == ConstTalkTutorialData.AppearMode.FLOAT_DOWN)
			{
				StartCoroutine(floatDownAppear(charL.GetComponent<RectTransform>()));
			}

            // A non-zero name flag selects a fixed speaker label padded to two digits (flag 3
            // gives key suffix 03); otherwise the name comes from the first card whose face
            // matches the slot's face id.
            if (specialName[speechLine,0] != 0)
            {
                nameText.text = LocalizationManager.instance.GetLocalizedValue("MSG_TALK_REQUEST_SPEAKER_" + specialName[speechLine,0].ToString("00"));
            }
            else
            {
			    nameText.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CATNAME_" + 
				    ConstCardDataArrayExtension.getConstCardDataFromFace(ConstData.Instance.cardData, cardDataId[speechLine, 0])[0].id);
            }
		}
		else
		{
			if (isSpecialLightUp[speechLine, 0])
			{
				charL.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                charL.GetComponent<RectTransform>().anchoredPosition3D = charLFrontPos;
				charL.transform.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1);
			}
			else
			{
				charL.GetComponent<Image>().color = new Color32(128, 128, 128, 255);
                charL.GetComponent<RectTransform>().anchoredPosition3D = charLBehindPos;
				charL.transform.GetComponent<RectTransform>().localScale = new Vector3(0.7f, 0.7f, 1);
			}
			nameL.SetActive(false);
		}

		if (active[speechLine] == 2)
		{
			charM.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            charM.GetComponent<RectTransform>().anchoredPosition3D = charMFrontPos;
			charM.transform.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1);
			nameM.SetActive(true);
			nameText = nameM.FindFromNameInChild("nametext").GetComponent<TextMeshProUGUI>();

			if(appearMode[speechLine] == ConstTalkTutorialData.AppearMode.FLOAT_DOWN)
			{
				StartCoroutine(floatDownAppear(charM.GetComponent<RectTransform>()));
			}
            
            if (specialName[speechLine,1] != 0)
            {
                nameText.text = LocalizationManager.instance.GetLocalizedValue("MSG_TALK_REQUEST_SPEAKER_" + specialName[speechLine,1].ToString("00"));
            }
            else if(cardDataId[speechLine, 1] == 20001)
            {
                nameText.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CATNAME_" + "2501");
            }
            else 
            {
                nameText.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CATNAME_" + 
                                ConstCardDataArrayExtension.getConstCardDataFromFace(ConstData.Instance.cardData, cardDataId[speechLine, 1])[0].id);
            }
		}
		else
		{
			if (isSpecialLightUp[speechLine, 1])
			{
				charM.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                charM.GetComponent<RectTransform>().anchoredPosition3D = charMFrontPos;
				charM.transform.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1);

			}
			else
			{
				charM.GetComponent<Image>().color = new Color32(128, 128, 128, 255);
                charM.GetComponent<RectTransform>().anchoredPosition3D = charMBehindPos;
				charM.transform.GetComponent<RectTransform>().localScale = new Vector3(0.7f, 0.7f, 1);
			}
			nameM.SetActive(false);
		}

		if (active[speechLine] == 3)
		{
			charR.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            charR.GetComponent<RectTransform>().anchoredPosition3D = charRFrontPos;
			charR.transform.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1);
			nameR.SetActive(true);
			nameText = nameR.FindFromNameInChild("nametext").GetComponent<TextMeshProUGUI>();

			if(appearMode[speechLine] == ConstTalkTutorialData.AppearMode.FLOAT_DOWN)
			{
				StartCoroutine(floatDownAppear(charR.GetComponent<RectTransform>()));
			}
            if (specialName[speechLine,2] != 0)
            {
                nameText.text = LocalizationManager.instance.GetLocalizedValue("MSG_TALK_REQUEST_SPEAKER_" + specialName[speechLine,2].ToString("00"));
            }
            else if(cardDataId[speechLine, 2] == 20001)
            {
                nameText.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CATNAME_" + "2501");
            }
            else
            {
			    nameText.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CATNAME_" + 
                                ConstCardDataArrayExtension.getConstCardDataFromFace(ConstData.Instance.cardData, cardDataId[speechLine, 2])[0].id);
            }
		}
		else
		{
			if (isSpecialLightUp[speechLine, 2])
			{
				charR.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                charR.GetComponent<RectTransform>().anchoredPosition3D = charRFrontPos;
				charR.transform.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1);
			}
			else
			{
				charR.GetComponent<Image>().color = new Color32(128, 128, 128, 255);
                charR.GetComponent<RectTransform>().anchoredPosition3D = charRBehindPos;
				charR.transform.GetComponent<RectTransform>().localScale = new Vector3(0.7f, 0.7f, 1);
			}
			nameR.SetActive(false);
		}

        // The sprite is only reloaded when the id changes between lines, and id 0 hides the
        // background. currentBackgroundId starts at 0, so a first line without a background leaves
        // the background as it was.
        if (currentBackgroundId != backgroundId[speechLine])
        {
            currentBackgroundId = backgroundId[speechLine];
            if (currentBackgroundId == 0)
            {
                background.gameObject.SetActive(false);
            }
            else
            {
                background.gameObject.SetActive(true);
                // Loaded from Resources under bg/ using the name from getBGName.
                background.sprite = Resources.Load<Sprite> ("bg/"+getBGName(currentBackgroundId));
            }
        }
	}

	/// <summary>
	/// Moves the portrait 500 units up and tweens it back to its place over 5 seconds. Text
	/// animation is held through isPauseText until the portrait is no longer above its destination.
	/// </summary>
	private IEnumerator floatDownAppear(RectTransform charRectTransform)
	{
		isPauseText = true;
		Vector3 dest = charRectTransform.anchoredPosition3D;
		charRectTransform.anchoredPosition3D = new Vector3 (charRectTransform.anchoredPosition3D.x, charRectTransform.anchoredPosition3D.y + 500, charRectTransform.anchoredPosition3D.z);
		DOTween.To ( ()=> charRectTransform.anchoredPosition3D, y => charRectTransform.anchoredPosition3D = y, dest , 5);
		while(charRectTransform.anchoredPosition3D.y > dest.y)
		{
			yield return null;
		}
		isPauseText = false;
	}

	/// <summary>
	/// Advances one line, doing nothing while a line is typing or a portrait is sliding in. A
	/// positive hide delay first hides the message box for that many seconds. The finished line is
	/// then appended to the log, with the speaker's name only when the line has a speaker.
	/// </summary>
	public IEnumerator SkipToNextText()
	{
		if(isAnimating)
		{
			yield break;
		}
		if(isPauseText)
		{
			yield break;
		}
        if(disappearAfter[speechLine] > 0f)
        {
            messageObject.SetActive(false);
            yield return new WaitForSeconds(disappearAfter[speechLine]);
            messageObject.SetActive(true);
        }

        if(nameText != null && active[speechLine] > 0)
            logs = logs + nameText.text + "\n" + speech[speechLine] + "\n\n";
        else
            logs = logs + "\n" + speech[speechLine] + "\n\n";

		// Past the last line, the index is clamped back and isEnd is set instead of indexing out
		// of range; otherwise the next line is laid out and typed.
		speechLine++;

        if (speechLine >= speech.Length)
        {
            speechLine = speech.Length - 1;
            isEnd = true;
        }
        else
        {
            updateCharacters();
            StartCoroutine(AnimateText());
        }
        
    }

    /// <summary>
    /// Types the current line once any portrait slide finishes, and marks the conversation as
    /// started. With a positive message speed it shows one more character per step, waiting 0.03 s
    /// times the speed (speed 2 gives 0.06 s per character) and stalling while the log is open.
    /// Clearing isAnimating from ShowFullText ends the loop early, and a speed of 0 or less shows
    /// the whole line at once.
    /// </summary>
    IEnumerator AnimateText()
    {
        yield return speech != null;
        while (isPauseText)
        {
            yield return null;
        }
        isStarted = true;

        if (ClientSettingData.Instance.messageSpeed > 0)
        {
            isAnimating = true;
            // The next-line indicator is hidden while typing and shown again once the line is
            // complete.
            talkNext.SetActive(!isAnimating);
            int newLineCount = 0;
            int firstNewLine = 0;
            // The loop runs one step past the last character so that the final step shows the
            // whole string.
            for (int i = 0; i < (speech[speechLine].Length + 1); i++)
            {
                if (!isAnimating)
                {
                    break;
                }

                while (log != null)
                {
                    yield return null;
                }

                if (i != speech[speechLine].Length)
                {
                    char A = speech[speechLine][i];
                    if (A == '\n')
                    {
                        newLineCount++;
                        if (firstNewLine == 0)
                        {
                            firstNewLine = i;
                        }
                    }
                }
                // Once a second newline has been reached, the shown text starts after the first
                // newline. For "ab\ncd\nef", firstNewLine is 2 and step 5 shows "cd".
                if (newLineCount > 1)
                {
                    speechText.text = speech[speechLine].Substring(firstNewLine + 1, i - (firstNewLine + 1));
                }
                else
                {
                    speechText.text = speech[speechLine].Substring(0, i);
                }

                yield return new WaitForSeconds(0.03f * ClientSettingData.Instance.messageSpeed);
            }

            isAnimating = false;
            talkNext.SetActive(!isAnimating);
        }
        else
        {
            ShowFullText();
        }

        // In auto mode it waits 1 s and for the log to close, then checks that auto is still on.
        // It then advances, or on the last line taps the window, which sets isEnd once the line is
        // complete.
        if (isAuto)
        {
            yield return new WaitForSeconds(1);
            yield return new WaitUntil(() => log == null);
            if (!isAuto) yield break;

            if (speechLine < speech.Length - 1)
            {
                StartCoroutine(SkipToNextText());
            }
            else
            {
                OnPushButton("TapWindow");
            }
        }
    }

    /// <summary>
    /// Completes the current line at once and does nothing while a portrait slide is pausing text.
    /// If the line has a second newline and the first is not at index 0, only the text after the
    /// second newline is shown, so "ab\ncd\nef" shows "ef"; otherwise the whole line is shown.
    /// </summary>
    void ShowFullText()
    {
		if(isPauseText)
		{
			return;
		}
        if (speech != null)
        {
            int s = speech[speechLine].IndexOf('\n', 0);
            if (s > 0)
            {
                int t = speech[speechLine].IndexOf('\n', s + 1);
                if (t > 0)
                {
                    speechText.text = speech[speechLine].Substring(t + 1);
                    isAnimating = false;
                    talkNext.SetActive(!isAnimating);
                    return;
                }
            }
            speechText.text = speech[speechLine];
			isAnimating = false;
            talkNext.SetActive(!isAnimating);
        }
    }

    /// <summary>
    /// Handles all window buttons and is ignored once isEnd is set. After AnimateText has started,
    /// a tap completes a typing line, advances to the next one, or on the last line ends the
    /// conversation.
    /// </summary>
    public void OnPushButton(string name)
    {
		if (!isEnd)
		{
	        if (name == "TapWindow")
	        {
                if(!isStarted){
                    return;
                }
				if (isAnimating)
				{
					ShowFullText();
				}
				else if (speechLine < speech.Length - 1)
				{
                    StartCoroutine(SkipToNextText());
				}
				else
				{
					isEnd = true;
				}
	        }
	        else if (name == "btnskip")
	        {
				// Skip jumps straight to the last line and ends the conversation; the lines in
				// between are not added to the log.
				isAnimating = false;
				speechLine = speech.Length - 1;
                ShowFullText();
				updateCharacters();
                isEnd = true;
	        }
			else if (name == "btnauto")
			{
                // skip to next block if auto is on and we are not in the middle of a line.
				if (!isAnimating)
				{
                    OnPushButton("TapWindow");
				}
			}
            else if (name == "btnlog")
            {
                // Opens a single log window and appends the accumulated text; typing and auto
                // advance stay paused while it exists.
                if (log != null)
                    return;
                log = Instantiate(masterSpeechLog);
                TextMeshProUGUI text = log.GetComponent<TalkLogController>().logText;
                text.text += logs;
            }
		}
	}

    /// <summary>
    /// Maps a background id to a sprite name under Resources/bg; id 1 and any unknown id both give
    /// the common background.
    /// </summary>
    private string getBGName(int id)
    {
        switch (id)
        {
            case 1:
                return "bg_common_01";
            case 2:
                return "bg_march_01";
            case 3:
                return "bg_battle_fine";
            case 4:
                return "bg_battle_rain";
            case 5:
                return "bg_talk_01";
            case 6:
                return "bg_mikuji_01";
            case 7:
                return "bg_daimyorequest_01";
            case 8:
                return "bg_sortie_01";
            case 9:
                return "bg_loading";
            default:
                return "bg_common_01";
        }
    }
}
