/*
 * Wraps one card slot. Each Init overload puts a CardFace under pivot, built from a trainer id, a
 * CardData or shrine unit data. It can route the KTUIButton's messages to a receiver, and it ends
 * with SetOverlay so the face's parts flash on press. The cardData field is what later calls such
 * as ShowKouken read. Awake caches the button that SetOverlay and DestroyFace use, while the other
 * button helpers look the component up on each call.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CardStill : MonoBehaviour
{
    public CardFace cardFacePrefab;
    public GameObject pivot;
    public GameObject status;

    public Image statusBase;
    public Sprite[] statusBaseSprites;
    public TextMeshProUGUI statusText;

    public GameObject skill;
    public TextMeshProUGUI[] skillName;
    public Image relation;

    public CardData cardData;
    [HideInInspector]
    public CardFace cardFace; //active face
    private KTUIButton button;
    [HideInInspector]
    public ShrineUnitData unitData;

    private void Awake()
    {
        status.SetActive(false);
        button = GetComponent<KTUIButton>();
    }

    public void Init(int trainerId, GameObject messageReceiver=null)
    {
        // The face is parented to pivot directly, and cardData is read back from the face after
        // SetCardFace fills it.
        cardFace = Instantiate(cardFacePrefab, pivot.transform);
        cardFace.ClearAll();
        cardFace.SetCardFace(new TrainingMaterial(trainerId, RewardTypeEnum.TRAINER));

        if (messageReceiver != null)
            GetComponent<KTUIButton>().messageReciever = messageReceiver;

        cardData = cardFace.cardData;
        SetOverlay();
    }

    /// <summary>
    /// isUseCurrent keeps the stored cardData and only redraws it, and showCost picks the cost
    /// display over the level display.
    /// </summary>
    public void Init(CardData cardData, GameObject messageReceiver = null, bool showLock = false, bool showCost = false, bool showKouken = false, bool isUseCurrent = false)
    {
        if (cardFace == null)
            cardFace = Instantiate(cardFacePrefab);

        if (!isUseCurrent)
            this.cardData = cardData;

        cardFace.SetCardFace(this.cardData, showLock);

        if (showCost)
            cardFace.UpdateCost();
        else
            cardFace.UpdateLevel();

        if (showKouken)
        {
            // Looks up the request that belongs to the currently chosen request detail.
            var requestData = ConstData.Instance.requestData[ConstData.Instance.requestDetailData[GameWorkData.Instance.chosenRequestDetailId].request_id];
            if (requestData.hasKillerSkill())
            {
                var bonus = 0f;
                // Each of the card's three skill slots is checked against each of the request's
                // three killer skills, and a slot value of 0 means empty. If slot 0 matches a
                // killer with rate 50 and slot 2 matches one with rate 20, the bonus is 0.5 + 0.2
                // = 0.7.
                for (var j = 0; j < 3; j++)
                {
                    for (var i = 0; i < 3; i++)
                    {
                        if (this.cardData.nSkillIndex[j] > 0 && ConstData.Instance.skillData[this.cardData.nSkillIndex[j]].nSkillBaseId == requestData.getKillerSkillId(i))
                        {
                            bonus += requestData.getKillerSkillRate(i) / 100f;
                        }
                    }
                }
                cardFace.UpdateKoukenBonus(bonus);
            }
        }

        // A reused face may already sit under pivot, and a new one is attached while keeping its
        // local layout.
        if (cardFace.transform.parent != pivot.transform)
            cardFace.transform.SetParent(pivot.transform, false);

        if (messageReceiver != null)
            GetComponent<KTUIButton>().messageReciever = messageReceiver;

        // Names are filled only when exactly three labels exist. Bit 1 of nSkillFlag drops the
        // level; otherwise a level 3 skill reads as its name followed by Lv3.
        if (skillName != null && skillName.Length == 3)
        {
            for (int i = 0; i < 3; i++)
            {
                if (this.cardData.nSkillIndex[i] != 0)
                {
                    var skillData = ConstData.Instance.skillData[this.cardData.nSkillIndex[i]];
                    var skillBase = ConstData.Instance.skillBaseData[skillData.nSkillBaseId];
                    if ((skillBase.nSkillFlag & 1) > 0)
                        skillName[i].text = skillBase.name;
                    else
                        skillName[i].text = skillBase.name + "Lv" + skillData.nLevel;
                }
                else
                    skillName[i].text = string.Empty;
            }
        }

        SetOverlay();
    }

    public void Init(ShrineUnitData unitData, GameObject messageReceiver = null)
    {
        this.unitData = unitData;
        // Skill labels here come from unitData's card, and the cardData field is taken from the
        // face afterwards.
        cardFace = Instantiate(cardFacePrefab, pivot.transform);
        cardFace.InitByShrineUnitData(unitData);
        cardFace.UpdateHealth();

        if (messageReceiver != null)
            GetComponent<KTUIButton>().messageReciever = messageReceiver;

        if (skillName != null && skillName.Length == 3)
        {
            for (int i = 0; i < 3; i++)
            {
                if (unitData.getCardData().nSkillIndex[i] != 0)
                {
                    var skillData = ConstData.Instance.skillData[unitData.getCardData().nSkillIndex[i]];
                    var skillBase = ConstData.Instance.skillBaseData[skillData.nSkillBaseId];
                    if ((skillBase.nSkillFlag & 1) > 0)
                        skillName[i].text = skillBase.name;
                    else
                        skillName[i].text = skillBase.name + "Lv" + skillData.nLevel;
                }
                else
                    skillName[i].text = string.Empty;
            }
        }

        cardData = cardFace.cardData;
        SetOverlay();
    }

    public void SetMessageReceiver(GameObject messageReceiver)
    {
        GetComponent<KTUIButton>().messageReciever = messageReceiver;
    }

    public void SetText(string text, int state = 1)
    {
        status.SetActive(true);
        // state is 1-based: state 1 uses statusBaseSprites[0], so it must lie between 1 and the
        // array length.
        statusBase.sprite = statusBaseSprites[state - 1];
        statusText.text = text;
    }

    public void SetClickable(bool enable)
    {
        GetComponent<KTUIButton>().disable = !enable;
    }

    public bool GetClickable()
    {
        return !GetComponent<KTUIButton>().disable;
    }

    public void ShowRelation(int r)
    {
        // A zero or negative r hides the icon, but the sprite is still assigned.
        relation.gameObject.SetActive(r > 0);
        relation.sprite = SpriteCorrecter.GetRelationIcon(r);
    }

    public void ShowKouken()
    {
        // Computes the same bonus sum as the showKouken path of Init, applied to the current
        // cardData and face.
        var requestData = ConstData.Instance.requestData[ConstData.Instance.requestDetailData[GameWorkData.Instance.chosenRequestDetailId].request_id];
        if (requestData.hasKillerSkill())
        {
            var bonus = 0f;
            for (var j = 0; j < 3; j++)
            {
                for (var i = 0; i < 3; i++)
                {
                    if (this.cardData.nSkillIndex[j] > 0 && ConstData.Instance.skillData[this.cardData.nSkillIndex[j]].nSkillBaseId == requestData.getKillerSkillId(i))
                    {
                        bonus += requestData.getKillerSkillRate(i) / 100f;
                    }
                }
            }
            cardFace.UpdateKoukenBonus(bonus);
        }
    }

    public void DestroyFace()
    {
        // The flash list is cleared first, so the button keeps no references to the destroyed face
        // parts.
        button.objFlashOnPushMulti = null;
        Destroy(this.cardFace.gameObject);
        this.cardFace = null;
    }

    void SetOverlay()
    {
        // Requires cardFace to be set and the button to be cached by Awake.
        button.objFlashOnPushMulti = new GameObject[] { cardFace.baseImg.gameObject, cardFace.face.gameObject,
            cardFace.rank.gameObject, cardFace.military.gameObject, cardFace.property.gameObject };
    }
}
