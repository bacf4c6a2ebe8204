/*
 * Shows the pre-battle screen of a battle replay and holds it until the player taps. Init places a
 * face for each filled card slot and sets both formation marks. It then waits in Pause. A "Window"
 * press clears the pause, closes the window, spawns the replay start object and fades out the
 * gradient.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class CationPreBattleReplayController : KTUIWindowBase
{
    public GameObject objWindowParent;
    public Canvas canvas;
    public Image fFormation;
    public Image eFormation;
    public GameObject tapText;
    public GameObject faces;
    public Image gradBG;
    public FaceController masterFace;
    public CationBattleReplayStart masterStart;

    bool pause = false;

    protected override void OnAwake()
    {
        base.OnAwake();
    }
    protected override void OnStart()
    {
        base.OnStart();
    }
    /// <summary>
    /// Slots 0–4 belong to the player and 5–9 to the opponent. Only filled slots are counted, so
    /// gaps do not leave holes. Player faces go to (400, -255) first, then step left by 110 from
    /// 570 on the row below (460, 350, 240, 130). Opponent faces mirror this from (834, -255), then
    /// 774, 884, 994 and 1104.
    /// </summary>
    public System.Collections.IEnumerator Init()
    {
        int fCount = 0;
        int eCount = 0;
        for (int x = 0; x < 10; x++)
        {
            if (CationBattleReplayFactory.cbrd.cardData[x] != null)
            {
                if (x < 5)
                {
                    FaceController face = Instantiate(masterFace);
                    face.transform.SetParent(faces.transform, false);
                    face.initPreBattleReplay(x);
                    face.GetComponent<RectTransform>().anchoredPosition = new Vector3(fCount == 0 ? 400 : 570 - (fCount * 110), fCount == 0 ? -255 : -380, 0);
                    fCount++;
                }
                else
                {
                    FaceController face = Instantiate(masterFace);
                    face.transform.SetParent(faces.transform, false);
                    face.initPreBattleReplay(x);
                    face.GetComponent<RectTransform>().anchoredPosition = new Vector3(eCount == 0 ? 834 : 664 + (eCount * 110), eCount == 0 ? -255 : -380, 0);
                    eCount++;
                }
            }
        }
        fFormation.sprite = SpriteCorrecter.GetFormationMark(CationBattleReplayFactory.cbrd.player_formation);
        // Opponent formation marks are looked up 11 entries past the player's.
        eFormation.sprite = SpriteCorrecter.GetFormationMark(CationBattleReplayFactory.cbrd.opponent_formation + 11);

        // Init does not finish until the player taps, so a caller that yields on it waits for the
        // tap.
        yield return StartCoroutine(Pause());
    }

    System.Collections.IEnumerator Pause()
    {
        pause = true;
        while (pause)
        {
            yield return null;
        }
    }

    void OnPushButton(string name)
    {
        if (name == "Window")
        {
            // Taps before the pause starts are ignored. Clearing the flag ends Pause and Init on
            // the next frame.
            if (!pause)
            {
                return;
            }
            pause = false;

            Exit();
            Instantiate(masterStart);
            gradBG.DOFade(0, 0.3f);
            gradBG.transform.DOScale(Vector3.one * 1000, 0.3f);
        }
    }
}
