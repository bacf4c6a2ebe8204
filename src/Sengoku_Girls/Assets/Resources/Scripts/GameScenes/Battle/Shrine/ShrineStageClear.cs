/*
 * Shows the stage win or lose banner. OnStart turns on the language's flash object for both
 * results, then finds and opens the "WindowParent" child. setResult plays the matching sound and
 * shows one banner, and "StartTurnTap" closes the window.
 */
using UnityEngine;

public class ShrineStageClear : KTUIWindowBase
{
    public GameObject messageReciever;
    public GameObject objWindowParent;
    public GameObject stageWin;
    public GameObject[] stageWinFlash;
    public GameObject stageLose;
    public GameObject[] stageLoseFlash;
    public GameObject dungeonWin;

    protected override void OnStart()
    {
        base.OnStart();
        // The language enum's integer value indexes both flash arrays, so each array needs one
        // entry per language.
        stageWinFlash[(int)LocalizationManager.GetLanguage()].SetActive(true);
        stageLoseFlash[(int)LocalizationManager.GetLanguage()].SetActive(true);

        GameObjectExtension.FindFromNameInChildWithCache(gameObject, "WindowParent", ref objWindowParent);

        objWindowParent.Open(SE_ID.Default);
    }

    /// <summary>
    /// Only one of stageWin and stageLose is switched on; the other keeps its prefab state.
    /// </summary>
    public void setResult(bool isWin)
    {
        if (isWin)
        {
            SoundManager.Instance.PlaySE(SE_ID.Shrine_Win);
            stageWin.SetActive(true);
        }
        else {
            SoundManager.Instance.PlaySE(SE_ID.Shrine_Lose);
            stageLose.SetActive(true);
        }
    }

    public void OnPushButton(string name)
    {
        if (name == "StartTurnTap")
        {
            Exit();
        }
    }

    protected override void OnExit()
    {
        GameObjectExtension.FindFromNameInChildWithCache(gameObject, "WindowParent", ref objWindowParent);
        gameObject.CloseDirect( objWindowParent);
    }
}
