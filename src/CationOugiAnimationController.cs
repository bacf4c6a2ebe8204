/*
 * Plays a special-skill cut-in. SetParameters picks the side's backdrop, sets the two character
 * stills, lays out the skill name as one sprite per character, and routes a video clip through a
 * 1624x1000 render texture into an on-screen image. It then starts PlayOugiAnimation. That
 * coroutine plays an element sound, holds a 2.4-second intro while the video prepares, and plays
 * the video if the setting allows it. It then fades through white and destroys its own game
 * object. The tracker field is shared with OnPushButton, which lets a "Fade" press cut the video
 * short after the intro.
 */
using UnityEngine.UI;
using System.Collections;
using UnityEngine;
using UnityEngine.Video;
using DG.Tweening;

public class CationOugiAnimationController : MonoBehaviour
{

    public Image baseImg;
    public Sprite baseM;
    public Sprite baseE;
    public CardCharaIcon stillLeft;
    public CardCharaIcon stillRight;
    public RectTransform skillName;
    public Image[] charactersEven;
    public Image[] characterChildrenEven;
    public Image[] charactersOdd;
    public Image[] characterChildrenOdd;
    public Image fader;
    public Image vidScreen;
    public VideoPlayer vidPlayer;
    public AudioSource audioSource;
    RenderTexture renderTexture;
    /// <summary>
    /// Seconds elapsed in PlayOugiAnimation. Both the intro wait and the video loop test it, and
    /// OnPushButton jumps it to 8 to end playback.
    /// </summary>
    float tracker;

    /// <summary>
    /// Must be called once per cut-in; it also starts the playback coroutine. The id of csbd
    /// selects both the name sprites and the clip.
    /// </summary>
    public void SetParameters(bool friendly, int l, int r, ConstSkillBaseData csbd)
    {
        baseImg.sprite = friendly ? baseM : baseE;
        stillLeft.faceID = l;
        stillRight.faceID = r;
        // Odd name lengths use the odd slot row, centered on slot 2: length 1 fills [2], 3 fills
        // [1..3] and 5 fills [0..4]. Even lengths use the even row, centered between slots 2 and
        // 3: 2 fills [2,3], 4 fills [1..4] and 6 fills [0..5]. Every shown character gets the same
        // sprite on the slot and its child. Lengths of 0 or over 6 show no name.
        switch (csbd.name.Length)
        {
            case 1:
                charactersOdd[2].sprite = getOugiNameCharacters(csbd.id, 0);
                characterChildrenOdd[2].sprite = getOugiNameCharacters(csbd.id, 0);
                charactersOdd[2].gameObject.SetActive(true);
                break;
            case 2:
                charactersEven[2].sprite = getOugiNameCharacters(csbd.id, 0);
                charactersEven[3].sprite = getOugiNameCharacters(csbd.id, 1);
                characterChildrenEven[2].sprite = getOugiNameCharacters(csbd.id, 0);
                characterChildrenEven[3].sprite = getOugiNameCharacters(csbd.id, 1);
                charactersEven[2].gameObject.SetActive(true);
                charactersEven[3].gameObject.SetActive(true);
                break;
            case 3:
                charactersOdd[1].gameObject.SetActive(true);
                charactersOdd[2].gameObject.SetActive(true);
                charactersOdd[3].gameObject.SetActive(true);
                charactersOdd[1].sprite = getOugiNameCharacters(csbd.id, 0);
                charactersOdd[2].sprite = getOugiNameCharacters(csbd.id, 1);
                charactersOdd[3].sprite = getOugiNameCharacters(csbd.id, 2);
                characterChildrenOdd[1].sprite = getOugiNameCharacters(csbd.id, 0);
                characterChildrenOdd[2].sprite = getOugiNameCharacters(csbd.id, 1);
                characterChildrenOdd[3].sprite = getOugiNameCharacters(csbd.id, 2);
                break;
            case 4:
                charactersEven[1].sprite = getOugiNameCharacters(csbd.id, 0);
                charactersEven[2].sprite = getOugiNameCharacters(csbd.id, 1);
                charactersEven[3].sprite = getOugiNameCharacters(csbd.id, 2);
                charactersEven[4].sprite = getOugiNameCharacters(csbd.id, 3);
                characterChildrenEven[1].sprite = getOugiNameCharacters(csbd.id, 0);
                characterChildrenEven[2].sprite = getOugiNameCharacters(csbd.id, 1);
                characterChildrenEven[3].sprite = getOugiNameCharacters(csbd.id, 2);
                characterChildrenEven[4].sprite = getOugiNameCharacters(csbd.id, 3);
                charactersEven[1].gameObject.SetActive(true);
                charactersEven[2].gameObject.SetActive(true);
                charactersEven[3].gameObject.SetActive(true);
                charactersEven[4].gameObject.SetActive(true);
                break;
            case 5:
                charactersOdd[0].sprite = getOugiNameCharacters(csbd.id, 0);
                charactersOdd[1].sprite = getOugiNameCharacters(csbd.id, 1);
                charactersOdd[2].sprite = getOugiNameCharacters(csbd.id, 2);
                charactersOdd[3].sprite = getOugiNameCharacters(csbd.id, 3);
                charactersOdd[4].sprite = getOugiNameCharacters(csbd.id, 4);
                characterChildrenOdd[0].sprite = getOugiNameCharacters(csbd.id, 0);
                characterChildrenOdd[1].sprite = getOugiNameCharacters(csbd.id, 1);
                characterChildrenOdd[2].sprite = getOugiNameCharacters(csbd.id, 2);
                characterChildrenOdd[3].sprite = getOugiNameCharacters(csbd.id, 3);
                characterChildrenOdd[4].sprite = getOugiNameCharacters(csbd.id, 4);
                charactersOdd[0].gameObject.SetActive(true);
                charactersOdd[1].gameObject.SetActive(true);
                charactersOdd[2].gameObject.SetActive(true);
                charactersOdd[3].gameObject.SetActive(true);
                charactersOdd[4].gameObject.SetActive(true);
                break;
            case 6:
                charactersEven[0].sprite = getOugiNameCharacters(csbd.id, 0);
                charactersEven[1].sprite = getOugiNameCharacters(csbd.id, 1);
                charactersEven[2].sprite = getOugiNameCharacters(csbd.id, 2);
                charactersEven[3].sprite = getOugiNameCharacters(csbd.id, 3);
                charactersEven[4].sprite = getOugiNameCharacters(csbd.id, 4);
                charactersEven[5].sprite = getOugiNameCharacters(csbd.id, 5);
                characterChildrenEven[0].sprite = getOugiNameCharacters(csbd.id, 0);
                characterChildrenEven[1].sprite = getOugiNameCharacters(csbd.id, 1);
                characterChildrenEven[2].sprite = getOugiNameCharacters(csbd.id, 2);
                characterChildrenEven[3].sprite = getOugiNameCharacters(csbd.id, 3);
                characterChildrenEven[4].sprite = getOugiNameCharacters(csbd.id, 4);
                characterChildrenEven[5].sprite = getOugiNameCharacters(csbd.id, 5);
                charactersEven[0].gameObject.SetActive(true);
                charactersEven[1].gameObject.SetActive(true);
                charactersEven[2].gameObject.SetActive(true);
                charactersEven[3].gameObject.SetActive(true);
                charactersEven[4].gameObject.SetActive(true);
                charactersEven[5].gameObject.SetActive(true);
                break;
        }

        // The video draws into this texture. vidScreen receives a fresh copy of its default
        // material, which shows the texture.
        renderTexture = new RenderTexture(1624, 1000, 24);
        vidPlayer.targetTexture = renderTexture;
        vidScreen.material = new Material(vidScreen.defaultMaterial);
        vidScreen.material.mainTexture = renderTexture;





        vidPlayer.clip = GetOugiAnimation(csbd);
        vidPlayer.SetTargetAudioSource(0, audioSource);
        // The setting is treated as a percentage, so dividing by 100 gives AudioSource's 0–1
        // volume.
        audioSource.volume = ((float)ClientSettingData.Instance.unSEVolume / 100.0f);
        vidPlayer.EnableAudioTrack(0, true);
        // Playback is started by the coroutine after preparation, not when the player wakes.
        vidPlayer.playOnAwake = false;

        float width = vidScreen.GetComponentInParent<Canvas>().rootCanvas.GetComponent<RectTransform>().rect.width;

        // On root canvases wider than the 1624-unit clip, the screen is widened to the canvas
        // width and keeps the 1000:1624 shape. For example, width 2000 gives height about 1231.5.
        if (width > 1624)
        {
            vidScreen.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            vidScreen.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (1000 * width / 1624));
        }
        StartCoroutine(PlayOugiAnimation(csbd));
    }

    void Start()
    {

    }
    /// <summary>
    /// Timing runs as follows. The fader reaches 30% black at 0.3 s and full black at 2.4 s, while
    /// Prepare loads the clip in the background. The video then plays for at most 5 more seconds.
    /// </summary>
    IEnumerator PlayOugiAnimation(ConstSkillBaseData csbd)
    {
        // A nProperty without a matching element plays no sound.
        switch (csbd.nProperty)
        {
            case (int)CardElement.FIRE:
                SoundManager.Instance.PlaySE(SE_ID.Battle_SkillCutinFire);
                break;
            case (int)CardElement.EARTH:
                SoundManager.Instance.PlaySE(SE_ID.Battle_SkillCutinEarth);
                break;
            case (int)CardElement.WIND:
                SoundManager.Instance.PlaySE(SE_ID.Battle_SkillCutinWind);
                break;
            case (int)CardElement.WATER:
                SoundManager.Instance.PlaySE(SE_ID.Battle_SkillCutinWater);
                break;
            case (int)CardElement.SKY:
                SoundManager.Instance.PlaySE(SE_ID.Battle_SkillCutinSky);
                break;
        }

        fader.DOColor(new Vector4(0, 0, 0, 0.3f), 0.3f);
        fader.DOColor(new Vector4(0, 0, 0, 1), 0.3f).SetDelay(2.1f);
        vidPlayer.Prepare();
        tracker = 0;

        // Counts frame time so the intro lasts 2.4 s whatever the frame rate.
        while (tracker < 2.4f)
        {
            tracker += Time.deltaTime;

            yield return null;
        }

        // 1624x1000 2.4s

        if (ClientSettingData.Instance.isBattleOugiShow)
        {
            // An unprepared clip or a disabled setting skips the video. The fader, black at this
            // point, then goes straight to the white fade below.
            if (!vidPlayer.isPrepared) { Debug.Log("OUGI MOVIE IS NOT PREPARED!!!!!"); }
            else
            {
                vidPlayer.Play();
                audioSource.Play();
                vidScreen.color = Vector4.one;
                // Makes the fader transparent white so the video shows and the later fade goes to
                // white.
                fader.color = new Vector4(1, 1, 1, 0);

                // Ends when the clip stops or tracker passes 7.4. A "Fade" press sets tracker to
                // 8, which ends it at once.
                while (vidPlayer.isPlaying && tracker < (2.4f + 5))
                {
                    tracker += Time.deltaTime;
                    yield return null;
                }
            }
        }

        // The fader is moved to last sibling so it draws over everything else. Only the 0.2 s fade
        // to white is awaited. The 0.4 s fade back out, which hides the video screen and then
        // unloads unused assets, starts in OnComplete and runs on without being awaited.
        yield return fader.DOColor(Vector4.one, 0.2f).OnStart(() => { fader.transform.SetAsLastSibling(); }).OnComplete(() => { fader.DOColor(new Vector4(1, 1, 1, 0), 0.4f).OnStart(() => { vidScreen.enabled = false; }).OnComplete(() => { Resources.UnloadUnusedAssets(); }); }).WaitForCompletion();

        yield return null;

        Destroy(gameObject);
    }
    /// <summary>
    /// Presses during the 2.4 s intro are ignored. Later presses end the video loop and hide the
    /// backdrop, stills and skill name before the white fade.
    /// </summary>
    void OnPushButton(string name)
    {
        if (name == "Fade")
        {
            if (tracker < 2.4f) { return; }
            tracker = 8f;
            baseImg.enabled = false;
            stillLeft.img.enabled = false;
            stillRight.img.enabled = false;
            skillName.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Direction ids above 11, except 18, map specific skill ids to named clips, and an unlisted id
    /// gives null. Ids from 7 to 11, and 18, load a shared clip chosen by the skill's nProperty.
    /// For example, id 18 with nProperty 2 loads "Movie/gorinougi_2". Ids below 7 give null.
    /// </summary>
    public static VideoClip GetOugiAnimation(ConstSkillBaseData csbd)
    {
        if (csbd.nDirectionId > 11 && csbd.nDirectionId != 18)
        {
            string filename = string.Empty;
            switch (csbd.id)
            {
                case 60: filename = "002_ichiyajo"; break;
                case 70: filename = "003_kocho"; break;
                case 73: filename = "009_sensenyoho"; break;
                case 79: filename = "005_kaitoranma"; break;
                case 81: filename = "001_tenkafubyo"; break;
                case 82: filename = "006_kunikuzushi"; break;
                case 89: filename = "004_oogama"; break;
                case 91: filename = "010_hananogosho"; break;
                case 92: filename = "007_kibateppo"; break;
                case 103: filename = "008_kitsutsuki"; break;
                case 607: filename = "607_hyakkiyako"; break;
                default: return null;
            }
            return Resources.Load("Movie/" + filename) as VideoClip;
        }
        else if (csbd.nDirectionId >= 7)
        {
            return Resources.Load("Movie/gorinougi_" + csbd.nProperty.ToString()) as VideoClip;
        }

        return null;
    }
    /// <summary>
    /// Loads name character id + 1 from a per-language folder. A language setting of 1 uses the
    /// OugiName_TW folder, and every other value uses OugiName.
    /// </summary>
    public static Sprite getOugiNameCharacters(int skillBaseId, int id)
    {
        if (ClientSettingData.Instance.language == 1)
        {
            return Resources.Load<Sprite>("OugiName_TW/txt_ougi_" + skillBaseId.ToString("0##") + "_" + (id + 1));
        }
        else
        {
            return Resources.Load<Sprite>("OugiName/txt_ougi_" + skillBaseId.ToString("0##") + "_" + (id + 1));
        }
    }
}
