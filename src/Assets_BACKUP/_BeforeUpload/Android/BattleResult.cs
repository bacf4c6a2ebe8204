/*
 * Shows the end-of-battle result panel. On start it saves progress if a ShrineBattle is running,
 * then registers itself as the static Instance. init picks a sound and animation for the result
 * code; when there are drops, it shows the count and starts ShrineBattle's drop sequence.
 * OnPushButton adds a replay action before the base window handling.
 */
using FTRuntime;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BattleResult : KTUIYesNo
{
    public static BattleResult Instance;
    public Image dropFlash;
    public GameObject SingleBattlePanel;
    public CardCharaIcon SingleFace;
    public BattleReplayResultSwfController swfCon;
    public GameObject hasDrops;
    public TMP_Text dropCountValue;

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    protected override void OnStart()
    {
        base.OnStart();

        // シュリンバトルを受験中なら、問答無用でセーブデータを作る
        if (ShrineBattle.Instance != null)
        {
            ShrineBattleData.Instance.SaveProgressData(ShrineSaveDataRWStatus.Mode.BattleProgressData);
        }

        // Other code reaches this panel through the static Instance, and each newly started panel
        // replaces the previous one.
        Instance = this;
    }

    public void init(int result, int drops)
    {
        SingleBattlePanel.SetActive(true);

        // Result codes 1, 2 and 3 each pick a sound and an animation index. Any other code plays a
        // fallback sound, skips swfCon.Init and moves the drop panel to a fixed position instead.
        if (result == 1)
        {
            SoundManager.Instance.PlaySE(SE_ID.Shrine_Win);
            swfCon.Init(0);
        }
        else if (result == 2)
        {
            SoundManager.Instance.PlaySE(SE_ID.N_116);
            swfCon.Init(2);
        }
        else if (result == 3)
        {
            SoundManager.Instance.PlaySE(SE_ID.Shrine_StartBattle);
            swfCon.Init(1);
        }
        else
        {
            SoundManager.Instance.PlaySE(SE_ID.G_062);
            hasDrops.GetComponent<RectTransform>().anchoredPosition = new Vector2(564, -336);
        }

        // ShrineBattle.Instance must be non-null here, because it receives this panel's flash
        // image before its drop sequence starts. For example, drops 3 shows the text x3.
        if (drops > 0)
        {
            ShrineBattle.Instance.dropFlash = dropFlash;

            hasDrops.SetActive(true);
            dropCountValue.text = "x" + drops;
            hasDrops.GetComponentInChildren<SwfClipController>().Play(false);
            Debug.Log("PlayDropSequence from BattleResult");
            ShrineBattle.Instance.PlayDropSequence();
        }
    }

    private IEnumerator faceLoad()
    {
        Image img = SingleFace.GetComponent<Image>();
        while (SingleFace.faceID != 0 && img.sprite == null)
        {
            yield return null;
        }

        float fTime = 0;
        while (fTime < 0.5f)
        {
            img.color = Color.white.SetAlpha(fTime * 2);
            fTime += Time.deltaTime;
            yield return null;
        }
    }

    public override void OnPushButton(string name)
    {
        if (name == "ViewReplay")
        {
            CationGameController.Instance.SceneReply_BattleReplay();
            PlayerPrefs.SetInt("ps", 9);
        }
        // Every name, including ViewReplay, still goes on to the base handler.
        base.OnPushButton(name);
    }
}
