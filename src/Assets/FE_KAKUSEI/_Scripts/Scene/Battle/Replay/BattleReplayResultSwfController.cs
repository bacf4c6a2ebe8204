/*
 * Shows one of three result clips for a battle replay, from a Japanese or Traditional Chinese set
 * chosen by language, and reports through isDone when that clip stops. Init must run before Update
 * can act.
 */
using UnityEngine;
using FTRuntime;

public class BattleReplayResultSwfController : MonoBehaviour {

  public SwfClipController[] swfsJP;
  public SwfClipController[] swfsTW;

  SwfClipController[] swfs;

  bool done;
  int type = -1;

  public bool isDone
  {
    get
    {
      return done;
    }
  }

  public void Init(int id)
  {
    swfs = LocalizationManager.GetLanguage() == Language.ZH_TW ? swfsTW : swfsJP;

    type = id;
    for(int i = 0; i < 3; i++)
    {
      if(i == id)
      {
        swfs[i].gameObject.SetActive(true);
      }
      else
      {
        swfs[i].gameObject.SetActive(false);
        swfs[i].Stop(true);
      }
    }
    done = false;
  }

  void Update() {
    if (type >= 0 && swfs[type].gameObject.activeSelf)
    {
      if (!swfs[type].isPlaying)
      {
        done = true;

        // After finishing, clip 0 restarts at frame 33, so it keeps playing while done stays true.
        switch (type)
        {
          case 0:
            swfs[type].GotoAndPlay(33);
            break;
          case 1:
          case 2:
          default:
            break;
        }
      }
    }
  }
}
