/*
 * Result window that shows the id, name, level and koban passed to Init; any button press closes
 * it.
 */
using UnityEngine;
using TMPro;

public class AccountLoadLoginDoneController : KTUIWindowBase
{
    public GameObject objWindowParent = null;

    public TextMeshProUGUI playerID = null;
    public TextMeshProUGUI playerName = null;
    public TextMeshProUGUI level = null;
    public TMP_Text kobanValue = null;

    public void Init(string id, string name, int lv, int kbp)
    {
        this.playerID.text = id;
        this.playerName.text = name;
        this.level.text = lv.ToString();
        this.kobanValue.text = kbp.ToString();
    }

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    protected override void OnStart()
    {
        base.OnStart();
        this.objWindowParent.Open(SE_ID.Default);
    }

    protected override void OnExit()
    {
        this.gameObject.CloseDirect(this.objWindowParent);
    }

    void OnPushButton(string name)
    {
        Exit();
    }
}
