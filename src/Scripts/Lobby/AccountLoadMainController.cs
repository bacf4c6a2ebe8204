/*
 * Menu window where Check opens the details window and Load opens the login window; every press,
 * whatever its name, then exits this window.
 */
using UnityEngine;


public class AccountLoadMainController : KTUIWindowBase
{
    public GameObject objWindowParent = null;
    public AccountLoadDetailsController masterDetails = null;
    public AccountLoadLoginController masterLogin = null;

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
        if (name == "Check")
        {
            var details = Instantiate(masterDetails);
        }
        else if (name == "Load")
        {
            var login = Instantiate(masterLogin);
        }
        Exit();
    }
}
