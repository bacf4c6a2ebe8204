/*
 * Row for one card parameter with Up and Down buttons. It shows the parameter's status icon and
 * forwards presses to a scene object as ParamLevelUp or ParamLevelDown messages carrying this
 * controller, so the receiver can call getParameter to see which parameter changed. init must be
 * called after awake, because the icon renderer is found on the detail object that OnAwake
 * creates.
 */
using UnityEngine;

public class TrainingLevelUpParamController : ExMonoBehaviour
{
    public GameObject PrefabParamDetail;

    public KTUIButton upButton;
    public KTUIButton downButton;
    private SpriteRenderer icon;
    private CardData cardData;
    private CardParameter parameter;

    private GameObject objScene;

    protected override void OnAwake()
    {
        base.OnAwake();

        var obj = Instantiate(PrefabParamDetail);
        obj.transform.SetParent(transform, false);
        // The detail prefab must have a child named icon with a SpriteRenderer; initParam sets its
        // sprite.
        icon = obj.transform.Find("icon").gameObject.GetComponent<SpriteRenderer>();
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    public void init(CardData cardData, CardParameter parameter, GameObject scene)
    {
        this.objScene = scene;
        this.cardData = cardData;
        initParam(parameter);
    }

    private void initParam(CardParameter parameter)
    {
        this.parameter = parameter;
        icon.sprite = SpriteCorrecter.GetIconStatus(this.parameter);
    }

    public CardParameter getParameter()
    {
        return parameter;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    public void OnPushButton(string name)
    {
        if (name == "Up")
        {
            SoundManager.Instance.PlaySE(SE_ID.Global_Flick);
            // Passes this controller as the message argument; DontRequireReceiver means nothing
            // happens if the scene has no such handler.
            objScene.SendMessage("ParamLevelUp", this, SendMessageOptions.DontRequireReceiver);
        }
        else if (name == "Down")
        {
            SoundManager.Instance.PlaySE(SE_ID.Global_Flick);
            objScene.SendMessage("ParamLevelDown", this, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void updateLevel(int level)
    {
    }

    /// <summary>
    /// Maps each of the five parameters to a localized key; any other value returns an empty
    /// string.
    /// </summary>
    public string getParamName(CardParameter parameter)
    {
        switch (parameter)
        {
            case CardParameter.ATK:
                return ("攻").Localize();
            case CardParameter.DEF:
                return ("防").Localize();
            case CardParameter.SPD:
                return ("速").Localize();
            case CardParameter.VIR:
                return ("徳").Localize();
            case CardParameter.STG:
                return ("策").Localize();
        }
        return string.Empty;
    }
}
