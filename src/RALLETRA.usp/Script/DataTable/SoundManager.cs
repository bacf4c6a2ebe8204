/*
 * Central audio player: one looping AudioSource for music, a pool of 16 sources for sound effects
 * and one for voice, all added to this GameObject in Awake and reached through the static
 * Instance. Music changes are not applied at once: PlayBGM, PlayTempBGM, StopTempBGM and StopBGM
 * record a pending track through ChangeBGM. ApplyVolume, run from Update every frame, then fades
 * the current track out, clears the source and starts the pending one once its clip has finished
 * loading. Named temporary tracks sit on top of the last PlayBGM request and fall back to it as
 * entries are removed. Volumes are kept in ClientSettingData as 0–100 integers and are multiplied
 * with fade and mute factors before reaching the sources.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

public class SoundManager : MonoBehaviour
{
    //*===========================================================================*
    //* Field - Instance
    //*===========================================================================*
    /////<summary> instance</summary>  
    protected static SoundManager __instance;

    //*===========================================================================*
    //* Field - Operation
    //*===========================================================================*


    //*===========================================================================*
    //* Field - Member
    //* @param private
    //* @param public
    //* @param protected
    //*===========================================================================*	
    /// <summary>  
    /// 停止用Loop補正値.  
    /// BGM読込前に停止要求がきて、再生要求がこないまま無駄読みを避けるための処理.  
    /// </summary>	  
    private const float fLoopCorrectUndefined = float.MinValue;

    /// <summary>  
    /// 現在の再生BGMID.  
    /// </summary>	  
    private BGM_PACK_ID eBGMPackID;
    /// <summary>  
    /// 現在の予約中BGMID.  
    /// </summary>	  
    private BGM_PACK_ID eBGMPackNextID;
    /// <summary>
    /// Named temporary overrides in insertion order; StopTempBGM falls back to the last entry, and
    /// reusing a name updates that entry in place without moving it to the end.
    /// </summary>
    private List<TempPlayBGMList> tempPlayBGMList = new List<TempPlayBGMList>();

    /// <summary>  
    /// 再生要求されているBGMID.  
    /// </summary>  
    private BGM_PACK_ID m_eBGMRequested;

    /// <summary>  
    /// BGM操作AudioSource.  
    /// </summary>  
    private AudioSource BGMSources = new AudioSource();

    /// <summary>  
    /// BGMのフェードイン・アウト.  
    /// </summary>  
    private float fFadeTime = 0;
    /// <summary>  
    /// BGMのフェード補正値.  
    /// </summary>	  
    private float fFadeVolume = 1f;
    /// <summary>  
    /// BGMのループ補正値.  
    /// </summary>  
    private float fLoopCorrect;
    /// <summary>  
    /// BGMのミュート補正値.  
    /// </summary>  
    private float fMuteVolume = 1f;
    /// <summary>  
    /// BGMのミュート補正値の目標値.  
    /// </summary>  
    private float fMuteTo = 0f;

    /// <summary>
    /// When true, ApplyVolume eases fMuteVolume toward fMuteTo; when false, back toward 1.
    /// </summary>
    private bool isMute = false;
    /// <summary>
    /// Set once ClientSettingData.Instance exists and both volumes have been applied from it; until
    /// then Update checks again every frame.
    /// </summary>
    private bool isInit;

    /// <summary>
    /// True only from PauseBGM pausing a playing source until PlayBGM for the same track or
    /// ClearBGMSource.
    /// </summary>
    private bool isPause;

    /// <summary>  
    /// Container holding all SE possible to player.  
    /// All SE must be to be in this container so that SE ID can search and 
    /// </summary>	  
    public AudioClip[] SE;

    /// <summary>
    /// Fixed pool filled in Awake; PlaySE takes the first idle source, so at most 16 effects sound
    /// at once and further requests are dropped.
    /// </summary>
    private AudioSource[] SESources = new AudioSource[16];

    /// <summary>
    /// Single voice channel: PlayVoice stops whatever it holds before starting a new clip.
    /// </summary>
    private AudioSource VoiceSource;

    /// <summary>
    /// Indexed directly by PlayVoice; out-of-range indexes are ignored.
    /// </summary>
    public AudioClip[] Voice;

    //*===========================================================================*
    //* Method - Constructor
    //*===========================================================================*	
    private SoundManager() { }
    /// <summary>
    /// AddComponent replaces the placeholder sources with real components; Instance stays null
    /// until this runs, and Unity does not order Awake calls across objects, so other Awake methods
    /// may still see null.
    /// </summary>
    private void Awake()
    {
        // BGM operation AudioSouce.  
        BGMSources = gameObject.AddComponent<AudioSource>();
        BGMSources.priority = 0;
        // Looping is set only here and never changed by _SchedulePlay or ClearBGMSource, so every
        // music clip repeats until it is stopped.
        BGMSources.loop = true;
        // SE  
        for (int i = 0; i < SESources.Length; ++i)
        {
            SESources[i] = gameObject.AddComponent<AudioSource>();
        }
        VoiceSource = gameObject.AddComponent<AudioSource>();

        // Instance is published only after all sources exist, so any caller that sees it can use
        // them.
        __instance = this;
    }
    private void Start()
    {
    }
    //*===========================================================================*
    //* Method - Property
    //*===========================================================================*	
    /// <summary>  
    /// instance接続.  
    /// </summary>  
    public static SoundManager Instance
    {
        get { return __instance; }
    }

    public AudioSource BGM_SOURCES
    {
        get { return BGMSources; }
    }

    /// <summary>
    /// Returns the pending track if a change is queued, otherwise the playing one; ApplyVolume
    /// treats any difference between this and eBGMPackID as a fade in progress.
    /// </summary>
    public BGM_PACK_ID GetNowBGM()
    {
        if (eBGMPackNextID != BGM_PACK_ID.None)
        {
            return eBGMPackNextID;
        }
        return eBGMPackID;
    }

    private void Update()
    {
        var setting = ClientSettingData.Instance;
        if (!isInit)
        {
            if (setting != null)
            {
                SetBGMVolumeInside();
                SetSEVolumeInside();
                isInit = true;
            }
        }

        ApplyVolume();
    }

    //BGMや消音の適用  
    private void ApplyVolume()
    {
        // Dividing by the BGM and mute factors makes the audible level fall at 1/fFadeTime per
        // second, e.g. with BGM volume 0.5 and fFadeTime 1 the music reaches silence after about
        // 0.5 s, not 1 s.
        if (GetNowBGM() != eBGMPackID)
        {//フェード処理.  
            // A fade time of 0.01 s or less, or a near-zero BGM × mute product, skips the fade and
            // switches on this frame.
            if (fFadeTime > 0.01f)
            {
                if (fBgmVolume * fMuteVolume > 0.001f)
                {
                    fFadeVolume -= Time.deltaTime / fFadeTime / (fBgmVolume * fMuteVolume);
                }
                else
                {
                    fFadeVolume = 0;
                }
            }
            else
            {
                fFadeVolume = 0;
            }
            // The switch waits for the fade even when nothing was playing. If the new clip is not
            // loaded yet, PlayBGMInside returns false, the pending id stays, and this branch
            // repeats every frame until loading finishes.
            if (fFadeVolume <= 0f)
            {//フェードアウト完了  
                ClearBGMSource();
                if (PlayBGMInside(GetNowBGM()))
                {//再生開始  
                }
            }
            else
            {//ボリューム値更新  
                SetBGMVolumeInside();
                SetSEVolumeInside();
            }
        }
        else
        {
            // Back in sync: the fade factor jumps straight to 1, so a new track goes from the
            // silent start set by _SchedulePlay to full level on the next frame, with no fade-in.
            if (fFadeVolume != 1f)
            {
                fFadeVolume = 1f;
                SetBGMVolumeInside();
            }
        }

        float fOld = fMuteVolume;
        fMuteVolume = GameMath.MoveValue(fMuteVolume, isMute ? fMuteTo : 1f, Time.deltaTime / 0.5f);
        // The BGM volume is applied again only on frames where the mute factor actually moved.
        if (fOld != fMuteVolume) SetBGMVolumeInside();
    }

    public bool IsUseBGM(BGM_PACK_ID ePackID)
    {
        // A track counts as in use while it is still loading or while the previous one fades out.
        return eBGMPackID == ePackID || eBGMPackNextID == ePackID;
    }

    //遅延後にPlay
    private IEnumerator _PlayDelayed(AudioSource audioSource, double startTime)
    {
        // Polls once per frame against the audio DSP clock, so the start can lag startTime by up
        // to a frame; nothing plays if the source is already playing or if any SE source started
        // the same clip under 80 ms ago.
        while (true)
        {
            yield return null;
            if (AudioSettings.dspTime >= startTime)
            {
                if (audioSource != null && audioSource.clip != null && !audioSource.isPlaying)
                {
                    AudioSource[] audios = SESources;
                    for (int i = 0; i < audios.Length; ++i)
                    {
                        AudioSource se = audios[i];
                        if (se.isPlaying && se.clip == audioSource.clip && se.time < 0.08f) // same clip is playing within 80 ms
                            yield break; // ignore
                    }
                    audioSource.Play();
                }
                yield break;
            }
        }
    }

    /// <summary>  
    /// BGMの再生.  
    /// </summary>  
    /// <param name="ePackID">再生したいID</param>    
    /// <param name="fDebugLoopCorrect"></param>  
    public void PlayBGM(BGM_PACK_ID ePackID, float fDebugLoopCorrect = float.MinValue)
    {
        // IDs outside [BGM_PACK_ID_MIN, BGM_PACK_ID_MAX) are ignored and leave the recorded
        // request untouched.
        if (ePackID < BGM_PACK_ID.BGM_PACK_ID_MIN || BGM_PACK_ID.BGM_PACK_ID_MAX <= ePackID) return;

        // Recorded so that StopTempBGM and PlayBGM(float) can restore this track after temporary
        // tracks end.
        m_eBGMRequested = ePackID;

        // Asking for the track already playing or pending does not restart it; it only resumes a
        // paused source.
        if (GetNowBGM() == ePackID)
        {
            if (isPause)
            {
                isPause = false;
                BGMSources.Play();
            }
            return;
        }
        // ChangeBGM overwrites fFadeTime, so this change uses 0.2 s whatever fade time was set
        // before.
        ChangeBGM(ePackID, 0.2f, fDebugLoopCorrect);//前より大きく開けないかぎりブチブチいうので.
    }

    public void PlayTempBGM(string name, BGM_PACK_ID ePackID)
    {
        // Unlike PlayBGM, None is accepted here and fades the music to silence without changing
        // the recorded request.
        if (BGM_PACK_ID.None <= ePackID && ePackID < BGM_PACK_ID.BGM_PACK_ID_MAX)
        {
            bool isHave = false;
            // E.g. with entries A then B, calling again with A switches to A's new track now, but
            // B stays last in the list.
            for (int i = 0; i < tempPlayBGMList.Count; i++)
            {
                if (tempPlayBGMList[i].name == name)
                {
                    tempPlayBGMList[i].eBGMPackID = ePackID;
                    isHave = true;
                    break;
                }
            }
            if (!isHave)
            {
                tempPlayBGMList.Add(new TempPlayBGMList(name, ePackID));
            }

            if (ePackID == BGM_PACK_ID.None)
            {
                StopBGMInside(1.0f);
            }
            else
                ChangeBGM(ePackID, 1.0f, fLoopCorrectUndefined);
        }
    }

    public void StopTempBGM(string name, bool isRestore = true)
    {
        // Only the first entry with this name is removed; an unknown name removes nothing but
        // still works out again which track should play.
        for (int i = 0; i < tempPlayBGMList.Count; i++)
        {
            if (tempPlayBGMList[i].name == name)
            {
                tempPlayBGMList.RemoveAt(i);
                break;
            }
        }
        BGM_PACK_ID ePackID = BGM_PACK_ID.None;
        // With no temporary entries left, music returns to the last PlayBGM request, or keeps the
        // current track when isRestore is false.
        if (tempPlayBGMList.Count <= 0)
        {
            if (!isRestore) return;
            ePackID = m_eBGMRequested;
        }
        else
        {
            ePackID = tempPlayBGMList[tempPlayBGMList.Count - 1].eBGMPackID;
        }
        if (ePackID == BGM_PACK_ID.None)
        {
            StopBGMInside(1.0f);
        }
        else if (eBGMPackNextID != ePackID)
        {
            ChangeBGM(ePackID, 1.0f, fLoopCorrectUndefined);
        }
    }
    /// <summary>  
    /// BGMの再生.  
    /// </summary>  
    /// <param name="fFadein"></param>  
    public void PlayBGM(float fFadein = 0f)
    {
        fFadeTime = fFadein;

        // Replays the last request, or the newest temporary track when nothing is requested; ids
        // outside [BGM_PACK_ID_MIN, BGM_PACK_ID_MAX) do nothing.
        BGM_PACK_ID ePackID = m_eBGMRequested;

        if (ePackID <= BGM_PACK_ID.None)
        {
            if (tempPlayBGMList.Count > 0)
            {
                ePackID = tempPlayBGMList[tempPlayBGMList.Count - 1].eBGMPackID;
            }
        }

        if (BGM_PACK_ID.BGM_PACK_ID_MIN <= ePackID && ePackID < BGM_PACK_ID.BGM_PACK_ID_MAX)
        {
            PlayBGM(ePackID, fLoopCorrectUndefined);
        }
    }

    /// <summary>  
    /// 指定時間内に指定BGMが再生されているか.  
    /// </summary>  
    public IEnumerator WaitBGMStart(BGM_PACK_ID id, float fWaitTime = 5.0f)
    {
        // Ends once the track is actually playing, not merely pending, or after fWaitTime seconds
        // of Time.time, which follows Time.timeScale; the caller cannot tell which of the two
        // ended it.
        float fTimeStart = Time.time;

        while (true)
        {
            if (eBGMPackID == id)
            {
                break;
            }
            if (Time.time >= fTimeStart + fWaitTime)
            {
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Pauses at once with no fade; fFadeTime is stored even when nothing was paused.
    /// </summary>
    public void PauseBGM(float fFadeoutTime = 0f)
    {
        if (BGMSources.isPlaying && !isPause)
        {
            BGMSources.Pause();
            isPause = true;
        }
        fFadeTime = fFadeoutTime;
    }

    /// <summary>
    /// Only sets the target, and ApplyVolume eases toward it over the following frames; the
    /// parameter shadows the field of the same name, which is not touched here.
    /// </summary>
    public void MuteBGM(bool _isMute, float fMuteVolume = 0f)
    {
        isMute = _isMute;
        fMuteTo = fMuteVolume;
    }

    /// <summary>
    /// Compares against the mute target even after unmuting, e.g. with fMuteTo 0 this is true once
    /// fMuteVolume drops below 0.001 and false while it climbs back toward 1.
    /// </summary>
    public bool IsMuteFinish()
    {
        return fMuteVolume < fMuteTo + 0.001f;
    }

    /// <summary>  
    /// BGMの停止.  
    /// </summary>  
    /// <param name="fFadeoutTime">フェードアウト秒</param>  
    public void StopBGM(float fFadeoutTime = 1.0f)
    {
        // Clearing the request stops later StopTempBGM or PlayBGM(float) calls from bringing this
        // track back; the temporary-track paths call StopBGMInside directly and keep it.
        m_eBGMRequested = BGM_PACK_ID.None;
        StopBGMInside(fFadeoutTime);
    }
    private void StopBGMInside(float fFadeoutTime = 1.0f)
    {
        // Stop is queued instead of None because None in eBGMPackNextID means nothing is pending;
        // PlayBGMInside turns Stop into None when the fade ends.
        ChangeBGM(BGM_PACK_ID.Stop, fFadeoutTime, fLoopCorrectUndefined);//停止は再生中のループ補正しない.  
    }

    /// <summary>  
    /// BGMボリュームを変更.  
    /// </summary>  
    /// <param name="fVolume">新規ボリューム値</param>  
    public void SetBGMVolume(float fVolume)
    {
        // Stored as a rounded percentage, e.g. 0.756 becomes 76 and 1.3 is clamped to 100.
        ClientSettingData.Instance.unBGMVolume = (uint)(Mathf.Clamp01(fVolume) * 100 + 0.5f);
        SetBGMVolumeInside();
    }
    private void SetBGMVolumeInside()
    {
        // The audible level is settings volume × fade × mute, e.g. 0.8 × 0.5 × 1 = 0.4.
        float fVolume = fBgmVolume * fFadeVolume * fMuteVolume;
        BGMSources.volume = Mathf.Clamp01(fVolume);
    }

    /// <summary>  
    /// BGMPitchを変更.  
    /// </summary>  
    /// <param name="fPitch"></param>  
    public void SetBGMPitch(float fPitch)
    {
        // ClearBGMSource resets pitch to 1, so a pitch set here lasts only until the next track
        // switch.
        BGMSources.pitch = fPitch;
    }

    /// <summary>  
    /// BGM再生を開始.  
    /// </summary>  
    /// <param name="ePackID"></param>  
    /// <returns>再生開始したかどうか</returns>    
    private bool PlayBGMInside(BGM_PACK_ID ePackID)
    {
        // eBGMPackID never holds Stop; silence is recorded as None.
        if (ePackID == BGM_PACK_ID.Stop) ePackID = BGM_PACK_ID.None;
        if (ePackID == BGM_PACK_ID.None)
        {
            ClearBGMSource();
        }
        else
        {
            // A clip that is not loaded leaves both ids unchanged, so ApplyVolume tries again next
            // frame.
            if (!PlayBGM_IfReadFinished(ePackID))
            {
                return false;
            }
        }
        eBGMPackID = ePackID;
        eBGMPackNextID = BGM_PACK_ID.None;

        return true;
    }
    /// <summary>  
    /// 読込終わっていてBGMを再生.  
    /// </summary>  
    /// <param name="ePackID">再生するBGM</param>  
    /// <returns>再生開始したか否か.</returns>  
    private bool PlayBGM_IfReadFinished(BGM_PACK_ID ePackID)
    {
        ResourceManager<AudioClip, AudioClip>.ResourceReadAsync cResourceReadAsync =
            BGMReader.Instance.Get((int)ePackID);
        if (!cResourceReadAsync.isFinish)
        {
            //未読み込みだが、ロードしたいとの要望を撤回しない。
            return false;
        }

        ClearBGMSource();

        // Scheduling at the current DSP time starts playback as soon as the audio clock allows.
        double fSetDSPTime = AudioSettings.dspTime;
        _PlayBGM_Loop(cResourceReadAsync, fSetDSPTime);   //ループ

        return true;
    }
    /// <summary>  
    /// 指定したクリップを開始する。  
    /// </summary>  
    /// <param name="cResourceReadAsync">再生するクリップ</param>  
    /// <param name="startTime">再生開始時刻</param>  
    private void _PlayBGM_Loop(ResourceManager<AudioClip, AudioClip>.ResourceReadAsync cResourceReadAsync, double startTime)
    {
        // A finished read with no clip schedules nothing, yet PlayBGMInside still records the
        // track as playing.
        if (cResourceReadAsync.resource != null)
        {
            _SchedulePlay(cResourceReadAsync.resource, startTime);
        }
    }
    /// <summary>  
    /// 指定したクリップを開始する。  
    /// </summary>  
    /// <param name="clip">再生するクリップ</param>  
    /// <param name="startTime">再生開始時刻</param>  
    private void _SchedulePlay(AudioClip clip, double startTime)
    {
        AudioSource source = BGMSources;
        source.clip = clip;
        // Starts silent; ApplyVolume raises the level the next frame, when it resets the fade
        // factor.
        source.volume = 0f;
        {
            source.PlayScheduled(startTime);
            source.SetScheduledStartTime(startTime);
            // 再生終了時刻は使用しない
        }
    }

    /// <summary>  
    /// サウンドソースをクリア.  
    /// </summary>  
    private void ClearBGMSource()
    {
        // Guarded by eBGMPackID, so after one clear, further calls do nothing until another track
        // has started.
        if (eBGMPackID != BGM_PACK_ID.None)
        {
            eBGMPackID = BGM_PACK_ID.None;

            BGMSources.pitch = 1f;
            BGMSources.Stop();
            BGMSources.clip = null;
            isPause = false;
        }
    }

    /// <summary>  
    /// BGMを変更する。  
    /// </summary>  
    /// <param name="ePackID">変更先BGMID。</param>  
    /// <param name="fChangeTime">変更に必要な秒。音程による再生速度変更はしない。</param>  
    /// <param name="_fLoopCorrect">ループ補正値。</param>  
    private void ChangeBGM(BGM_PACK_ID ePackID, float fChangeTime, float _fLoopCorrect = float.MinValue)
    {
        // Only records the target. A second call before the fade ends replaces the target and fade
        // time, but the fade factor carries on from where it is. fLoopCorrect is read only by
        // PreparePlayDelay.
        fFadeTime = fChangeTime;
        eBGMPackNextID = ePackID;

        fLoopCorrect = _fLoopCorrect;
    }

    public AudioClip SearchSEFromName(string name)
    {
        // Linear, case-insensitive search over SE; null slots are skipped, the first match wins,
        // and null is returned if nothing matches.
        foreach (AudioClip se in SEData)
        {
            if (se == null) continue;
            if (string.Compare(se.name, name, true) == 0)
                return se;
        }
        return null;
    }
    /// <summary>  
    /// Kick PlaySE.  
    /// Must be set SE clip in SEData variable.  
    /// </summary>  
    public void PlaySE(SE_ID eSE_ID, float fPitch = 1f, bool isLoop = false, float fDelay = 0f)
    {
        // The enum value is used as an index into SE, so the array must be ordered by SE_ID with
        // at least SE_MAX slots; a null slot plays nothing.
        if (eSE_ID < 0 || SE_ID.SE_MAX <= eSE_ID) return;

        PlaySE(SEData[(int)eSE_ID], fPitch, isLoop, fDelay);
    }

    public void StopSE(SE_ID eSE_ID)
    {
        if (eSE_ID < 0 || SE_ID.SE_MAX <= eSE_ID) return;
        StopSE(SEData[(int)eSE_ID]);
    }

    public void StopSE(AudioClip se)
    {
        // Stops every source holding the clip, including looping effects and muted PreLoadSE
        // plays.
        foreach (AudioSource audios in SESources)
        {
            if (audios.clip == se)
            {
                audios.clip = null;
                audios.Stop();
            }
        }
    }

    /// <summary>  
    /// Kick PlaySE.  
    /// </summary>  
    public void PlaySE(AudioClip se, float fPitch = 1f, bool isLoop = false, float fDelay = 0f)
    {
        if (se != null)
        {
            foreach (AudioSource audios in SESources)
            {
                // A clip that started under 80 ms ago on any source is not started again, so
                // repeated requests in quick succession sound once.
                if (audios.isPlaying && audios.clip == se && audios.time < 0.08f) // same clip is playing within 80 ms
                    return;
            }

            foreach (AudioSource audios in SESources)
            {
                // Takes the first idle source; a looping effect holds its source until StopSE.
                if (!audios.isPlaying)
                {
                    {
                        audios.clip = se;
                        audios.pitch = fPitch;
                        audios.loop = isLoop;
                        // Clears the mute PreLoadSE may have left on a reused source.
                        audios.mute = false;
                        {
                            // Delays of 1 ms or less play immediately.
                            if (fDelay > 0.001f)
                            {
                                audios.PlayDelayed(fDelay);
                            }
                            else
                            {
                                audios.Play();
                            }
                        }
                    }
                    return;
                }
            }
        }
    }

    public void PreLoadSE(SE_ID eSE_ID)
    {
        if (eSE_ID < 0 || SE_ID.SE_MAX <= eSE_ID) return;
        PreLoadSE(SEData[(int)eSE_ID]);
    }

    public void PreLoadSE(AudioClip se)
    {
        if (se != null)
        {
            foreach (AudioSource audios in SESources)
            {
                // Plays the clip once, muted, on the first idle source, which stays busy until the
                // clip ends; nothing happens if every source is busy.
                if (!audios.isPlaying)
                {
                    audios.clip = se;
                    audios.loop = false;
                    audios.mute = true;
                    audios.Play();
                    return;
                }
            }
        }
    }

    public void StopSE()
    {
        foreach (AudioSource audios in SESources)
        {
            // Clears all 16 sources, looping effects included.
            audios.clip = null;
            audios.Stop();
        }
    }
    /// <summary>  
    /// SEボリュームを変更.  
    /// </summary>  
    public void SetSEVolume(float fVolume)
    {
        // Same rounded-percentage storage as SetBGMVolume.
        ClientSettingData.Instance.unSEVolume = (uint)(Mathf.Clamp01(fVolume) * 100 + 0.5f);
        SetSEVolumeInside();
    }
    private void SetSEVolumeInside()
    {
        foreach (AudioSource audios in SESources)
        {
            // Every SE source gets the same level; fade and mute affect music only.
            audios.volume = Mathf.Clamp01(fSEVolume);
        }
    }
    /// <summary>  
    /// ボイスを再生する。再生中なら止めて次を再生する。  
    /// </summary>  
    /// <param name="index">Index</param>    
    public void PlayVoice(int index)
    {
        // An invalid index is ignored without stopping the current voice.
        if (index < 0 || Voice.Length <= index)
        {
            return;
        }
        VoiceSource.Stop();
        VoiceSource.clip = Voice[index];
        VoiceSource.Play();
    }

    /// <param name="index">Index</param>    
    public void PlayVoiceAndDucking(int index)
    {
        // The coroutine is started by its string name, so renaming PlayVoiceDuckingBGM breaks this
        // call only at run time.
        StartCoroutine("PlayVoiceDuckingBGM", index);
    }
    /// <summary>  
    /// ボイスを止める。  
    /// </summary>  
    public void StopVoice()
    {
        VoiceSource.Stop();
        VoiceSource.clip = null;
    }
    /// <summary>  
    /// ボイスボリュームを変更します。  
    /// </summary>  
    /// <param name="fVolume">変更先ボリューム値</param>  
    public void SetVoiceVolume(float fVolume)
    {
        // Applied directly to the source and, unlike BGM and SE volume, not stored in
        // ClientSettingData.
        VoiceSource.volume = Mathf.Clamp01(fVolume);
    }

    /// <summary>  
    /// ループ補正値取得.  
    /// </summary>  
    public float GetLoopCorrect(BGM_PACK_ID ePackID)
    {
        // E.g. a stored 150 gives 1.5 s; a missing table or entry gives 0. The id is used as an
        // index without a range check.
        if(ConstData.Instance != null && ConstData.Instance.bgmResource != null) {
            int iBGM = (int)ePackID;
            if (ConstData.Instance.bgmResource[iBGM] != null) {
                return ConstData.Instance.bgmResource[iBGM].loopCorrect * 0.01f/*1.0/100.0秒単位で格納されている*/;
            }
        }
        return 0f;
    }
    /// <summary>
    /// Calls to this method and PreparePlayDelay are compiled only where STEALTH_PLAY is defined.
    /// </summary>
    [Conditional("STEALTH_PLAY")]
    private void ReOrderLoop()
    {
    }
    /// <summary>  
    /// ループ補正設定.  
    /// </summary>  
    [Conditional("STEALTH_PLAY")]
    private void PreparePlayDelay(AudioSource rPrepare, AudioSource rPlaying)
    {
        // Time until rPlaying reaches its end, shortened by fLoopCorrect; e.g. a 60 s clip at 50 s
        // with a 1.5 s correction gives 8.5 s, and rPrepare is scheduled that far ahead on the DSP
        // clock.
        float fTimePlay = rPlaying.clip.length - rPlaying.time - this.fLoopCorrect;
        double startTime = AudioSettings.dspTime;//= 以下が終了後、  
        rPrepare.PlayScheduled(startTime + fTimePlay);
        rPrepare.SetScheduledStartTime(startTime + fTimePlay);
    }


    //*===========================================================================*
    //* Method - Member
    //* @param private
    //* @param public
    //* @param protected
    //*===========================================================================*	
    private class TempPlayBGMList
    {
        /// <summary>
        /// One named temporary override; PlayTempBGM changes its track in place.
        /// </summary>
        public string name;
        public BGM_PACK_ID eBGMPackID;
        public TempPlayBGMList(string _name, BGM_PACK_ID _eBGMPackID)
        {
            name = _name;
            eBGMPackID = _eBGMPackID;
        }
    }

    private float fBgmVolume
    {
        get
        {
            // Converts the stored percentage to 0–1, e.g. 76 gives 0.76.
            return (float)ClientSettingData.Instance.unBGMVolume / (float)100;
        }
    }

    private float fSEVolume
    {
        get
        {
            return (float)ClientSettingData.Instance.unSEVolume / (float)100;
        }
    }

    public AudioClip[] SEData
    {
        // Alias of SE; all SE_ID lookups go through it.
        get { return SE; }
    }

    private IEnumerator PlayVoiceDuckingBGM(int index)
    {
        PlayVoice(index);
        // Ends on the first frame the voice source is not playing; a later PlayVoice restarts the
        // source at once, so the wait continues through it.
        while (VoiceSource.isPlaying)
        {
            yield return null;
        }
    }
    public SE_ID getRandomCatSE(ConstCardData constCardData)
    {
        // Resolves the card's base data by nCardBaseId and picks from that.
        ConstCardBaseData constCardBaseData = ConstData.Instance.cardBaseData[constCardData.nCardBaseId];
        return getRandomCatSE(constCardBaseData);
    }
    public SE_ID getRandomCatSE(ConstCardBaseData constCardBaseData)
    {
        List<SE_ID> cardVoiceList = new List<SE_ID>();
        // Sex 0 selects the _M sounds and any other value the _F sounds; each ego level 0–4 has
        // two candidates.
        if (constCardBaseData.nSex == 0)
        {
            switch (constCardBaseData.nEgo)
            {
                case 0:
                    cardVoiceList.Add(SE_ID.CatSound_0_1_M);
                    cardVoiceList.Add(SE_ID.CatSound_0_2_M);
                    break;
                case 1:
                    cardVoiceList.Add(SE_ID.CatSound_1_1_M);
                    cardVoiceList.Add(SE_ID.CatSound_1_2_M);
                    break;
                case 2:
                    cardVoiceList.Add(SE_ID.CatSound_2_1_M);
                    cardVoiceList.Add(SE_ID.CatSound_2_2_M);
                    break;
                case 3:
                    cardVoiceList.Add(SE_ID.CatSound_3_1_M);
                    cardVoiceList.Add(SE_ID.CatSound_3_2_M);
                    break;
                case 4:
                    cardVoiceList.Add(SE_ID.CatSound_4_1_M);
                    cardVoiceList.Add(SE_ID.CatSound_4_2_M);
                    break;
            }
        }
        else
        {
            switch (constCardBaseData.nEgo)
            {
                case 0:
                    cardVoiceList.Add(SE_ID.CatSound_0_1_F);
                    cardVoiceList.Add(SE_ID.CatSound_0_2_F);
                    break;
                case 1:
                    cardVoiceList.Add(SE_ID.CatSound_1_1_F);
                    cardVoiceList.Add(SE_ID.CatSound_1_2_F);
                    break;
                case 2:
                    cardVoiceList.Add(SE_ID.CatSound_2_1_F);
                    cardVoiceList.Add(SE_ID.CatSound_2_2_F);
                    break;
                case 3:
                    cardVoiceList.Add(SE_ID.CatSound_3_1_F);
                    cardVoiceList.Add(SE_ID.CatSound_3_2_F);
                    break;
                case 4:
                    cardVoiceList.Add(SE_ID.CatSound_4_1_F);
                    cardVoiceList.Add(SE_ID.CatSound_4_2_F);
                    break;
            }
        }

        // An nEgo outside 0–4 leaves the list empty, and indexing an empty List throws
        // ArgumentOutOfRangeException.
        return cardVoiceList[GameMath.rand(cardVoiceList.Count)];
    }
}
