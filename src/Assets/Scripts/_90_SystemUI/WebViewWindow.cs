/*
 * Window that shows a page in a native WebViewObject overlay placed over the area of the pivot
 * RectTransform. Open instantiates the prefab and sets title, url and agreement mode before Start
 * runs. OnStart creates the web view on iPhone and Android only, and LateStart positions and loads
 * it a frame later. Messages from the page go to Action, which opens links externally or hands
 * backup data to the game controller. OnPushButton closes the window; in agreement mode it also
 * records the agreed version or returns to the title.
 */
using UnityEngine;
using TMPro;

using System.Collections;
using System;
using System.Collections.Generic;

//------------------------------------------------------------------------------
public class WebViewWindow : ZENNEDEXWindowBase {

    //------------------------------------------------------------------------------
    public TextMeshProUGUI title;
    public RectTransform pivot;

    WebViewObject webViewObject;
    GameObject objWebView;
    public GameObject soloCancel;
    public GameObject agreementBtns;
    public bool isAgreement = false;

    /// <summary>
    /// Set in OnStart and cleared only by the window it points to, so destroying an older window
    /// does not clear a newer one.
    /// </summary>
    public static GameObject objShowingWebViewWindow = null;

    //------------------------------------------------------------------------------
    public string url = "http://www.portal.example/nobunyaga/";

    //------------------------------------------------------------------------------
    protected override void OnStart(){
        base.OnStart();

        objShowingWebViewWindow = gameObject;

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            objWebView = new GameObject("WebViewObject");
            objWebView.transform.parent = gameObject.transform;
            webViewObject = objWebView.AddComponent<WebViewObject>();

            // Page messages are forwarded with this window's object, so a successful backup
            // message destroys this window.
            webViewObject.Init((msg) =>
            {
                Action(gameObject, msg);
            });

            StartCoroutine(LateStart());
        }
        // Logged on every platform, including those without a web view.
        DebugInfo.Log(Screen.currentResolution.ToString());
        DebugInfo.Log(Screen.dpi.ToString());
    }

    //------------------------------------------------------------------------------
    IEnumerator LateStart()
    {
        // Waits one frame before reading the pivot's corners.
        yield return null;

        // pivotの位置（Cameraから見たviewport座標）
        Vector3[] corners = new Vector3[4];
        // Corners come in the order bottom-left, top-left, top-right, bottom-right.
        pivot.GetWorldCorners(corners);
        // The camera is taken from this window's own object.
        Camera cam = GetComponent<Camera>();

        for (int i = 0; i < 4; i++)
        {
            // viewport座標をscreen座標に換算
            corners[i] = cam.WorldToScreenPoint(corners[i]);
        }

        webViewObject.LoadURL(url);
        // Margins are left, top, right, bottom in pixels, and screen y grows upward, so top is
        // screen height minus the top-left y. Example: a 1080x1920 screen with the pivot from
        // (100, 200) to (980, 1700) gives 100, 220, 100, 200.
        webViewObject.SetMargins((int)corners[0].x, Screen.height - (int)corners[1].y, Screen.width - (int)corners[2].x, (int)corners[3].y);
        webViewObject.SetVisibility(true);
    }

    //------------------------------------------------------------------------------
    protected override void OnDestroyCalled(){
        if( objShowingWebViewWindow == gameObject ){
            objShowingWebViewWindow = null;
        }
        base.OnDestroyCalled();
    }

    //------------------------------------------------------------------------------
    public void OnPushButton( string name )
    {
        // --------------------------------------------
        if( name == "Agree" ){
            // Stores the agreement version and saves the settings before the window closes.
            ClientSettingData.Instance.nLicenseAgreeID = NetConf.AgreeVer;
            ClientSettingData.Instance.Save();

            // WEBVIEW閉じます
            if (webViewObject)
            {
                webViewObject.SetVisibility(false);
            }
            if (objWebView)
            {
                Destroy(objWebView);
            }

            Destroy( gameObject );
        }// --------------------------------------------
        // --------------------------------------------
        else if( name == "Cancel" ){
            // WEBVIEW閉じます
            if (webViewObject)
            {
                webViewObject.SetVisibility(false);
            }
            if (objWebView)
            {
                Destroy(objWebView);
            }

            Destroy( gameObject );
            // In agreement mode, declining sends the game back to the title after the window is
            // destroyed.
            if( isAgreement ){
                CationGameController.Instance.SceneReply_GotoTitle();
            }
        }// --------------------------------------------
    }//public void OnPushButton()

    //------------------------------------------------------------------------------
    public static void Action(GameObject objWebView, string action)
    {
        Debug.Log("WebView_Action = " + action);

        // Requiring a length above the prefix length ignores an empty payload; the remainder opens
        // in the external browser.
        if (action.Length > 5 && action.Substring(0, 5) == "link:")
        {
            Application.OpenURL(action.Substring(5));
        }
        else if (action.Length > 7 && action.Substring(0, 7) == "backup:")
        {
            // The window is destroyed and a completion message shown only when the controller
            // accepts the data.
            if (CationGameController.Instance.RecieveDeviceChange(action.Substring(7)))
            {
                Destroy(objWebView);
                ZENNEDEXRoot.Message("連携が完了しました。");
            }
        }
    }

    //------------------------------------------------------------------------------
    public static GameObject Open( string title, string url, GameObject parent = null, bool isMixiOpen = false, bool agreement = false ){
        // Start has not run yet, so the url and title set here are in place when OnStart and
        // LateStart use them.
        GameObject obj = (GameObject)Instantiate( SpriteCorrecter.GetPrefab( SpriteCorrecter.Prefab.WebView ) );
        if( parent != null ){      obj.transform.parent = parent.transform;    }
        WebViewWindow wv = obj.GetComponent<WebViewWindow>();
        wv.url = url;
        wv.title.text = title;

        if (agreement)
        {
            // Agreement mode swaps the single cancel button for the agreement buttons and moves
            // the pivot's bottom edge to 100 units above its anchor, shrinking the web view area
            // from below.
            wv.soloCancel.SetActive(false);
            wv.agreementBtns.SetActive(true);
            wv.isAgreement = agreement;
            wv.pivot.offsetMin = new Vector2(wv.pivot.offsetMin.x, 100);
        }

        return obj;
    }//public static GameObject Open( string title, string url, GameObject parent = null )
}//public class WebViewWindow : ZENNEDEXWindowBase
