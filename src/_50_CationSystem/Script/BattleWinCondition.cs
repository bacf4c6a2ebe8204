/*
 * A window that opens its parent panel with the default sound on start. When Back is pushed it
 * closes that panel, then removes the arrow objects and itself.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using TMPro;
using Coffee.UIEffect;

public class BattleWinCondition : KTUIWindowBase
{
    public GameObject windowParent;
    public KTUIButton button;

    public GameObject[] arrow;

    protected override void OnAwake() { base.OnAwake(); }
    protected override void OnStart()
    {
        base.OnStart();
        windowParent.Open(SE_ID.Default);
    }
    public IEnumerator OnPushButton(string name)
    {
        if (name == "Back")
        {
            Exit();
        }
        return null;
    }
    protected override void OnExit() { StartCoroutine(exiting()); }
    private IEnumerator exiting()
    {
        windowParent.CloseDirect(null);
        // Polls every frame until windowParent reads as destroyed, so the arrows and this object
        // outlive the closing panel.
        while (windowParent != null) { yield return null; }

        foreach (GameObject go in arrow)
        {
            Destroy(go);
        }        
        Destroy(gameObject);
        yield break;
    }
}
