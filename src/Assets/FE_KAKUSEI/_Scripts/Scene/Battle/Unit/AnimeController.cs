/*
 * Drives a battle unit's sprite clips and the matching sound effects. ChangeDumAnimation turns an
 * action and facing into a slot in animations; PlayAnimation takes the slot directly. Both then
 * call ChangeAnimation, which creates the slot's clip on first use and carries tint, outline and
 * draw order over from the clip it replaces. InitDumAnimation must run first, because its unit
 * data picks the prefab for any empty slot. Color and outline calls act on the current clip, so
 * one must have been played before them.
 */
using UnityEngine;
using System.Collections;

public class AnimeController : MonoBehaviour {

  public AnimeBase[] animations;

  // Tmp
  enum _AnimeEnum
  {
    ATKFRONT,
    ATKREAR,
    AVDFRONT,
    AVDREAR,
    DMGFRONT,
    DMGREAR,
    GRDFRONT,
    GRDREAR,
    HEALFRONT,
    HEALREAR,
    MGCFRONT,
    MGCREAR,
    STDFRONT,
    STDREAR,
    WLKFRONT,
    WLKREAR,
    OWKFRONT,
    OWKREAR,
    OUT,
    END
  }

  /// <summary>
  /// Each action owns two neighbouring slots, front then rear, so action times two plus one for
  /// rear gives the slot, as in the order of _AnimeEnum.
  /// </summary>
  public enum AnimeEnum
  {
    ATK,
    AVD,
    DMG,
    GRD,
    HEAL,
    MGC,
    STD,
    WLK,
    OWK,
    OUT,
    END
  }

  /// <summary>
  /// Values 2 and up (UP, LEFT) pick the rear slot, and odd values (RIGHT, LEFT) mirror it.
  /// NOCHANGE keeps the last direction.
  /// </summary>
  public enum DirecEnum
  {
    DOWN,
    RIGHT,
    UP,
    LEFT,
    NOCHANGE
  }

  /// <summary>
  /// Patterns for spell effects, sorted by priority
  /// </summary>
  public enum EffectPattern
  {
    None,
    Critical,
    FireUp,
    EarthUp,
    WindUp,
    WaterUp,
    SkyUp,
    FireDown,
    EarthDown,
    WindDown,
    WaterDown,
    SkyDown,
    Hide,
    HideClear,
    RecoveryStatus,
    Paralyzed,
    Panic,
    ReverseSide,
    TargetbyForce,
    FireRemove,
    EarthRemove,
    WindRemove,
    WaterRemove,
    SkyRemove,
    TargetForceRemove,
    Angry,
    Amulet,
    AmuletRemove,
    HPChangeOverTime,
    Last
  }

  public enum Statuses
  {
    Hide,
    Paralyzed,
    Panic,
    Charm,
    Taunt,
    Angry,
    Amulet,
    Last
  }

  int state;
  DirecEnum direction;

  private AnimeBase previous;
  private AnimeBase current;
  private MotionAnime motion;
  private ColorAnime colour;
  private RotateAnime rotate;

  private OutlineSR outline;
  private int _state;

  private MilitaryType dumMil;
  private bool dumFriendly;
  private byte dumJob;
  private byte dumSex;

  bool _flipped
  {
    get
    {
      return current.getFlip();
    }
    set
    {
      current.setFlip(value);
    }
  }

  /// <summary>
  /// Finished when neither the sprite clip nor its optional MotionAnime is still running. A missing
  /// one counts as finished.
  /// </summary>
  public bool isAnimeOver()
  {
    return (current == null || !current.isEnableAnime) && (motion == null || !motion.isEnableAnime);
  }

  /// <summary>
  /// st is a raw slot index. Direction becomes NOCHANGE (4, an even value), so the clip is shown
  /// unmirrored.
  /// </summary>
  public void PlayAnimation(int st, bool autoOff = false)
  {
    _state = st;
    direction = DirecEnum.NOCHANGE;
    ChangeAnimation();

    if (autoOff)
    {
      StartCoroutine(AutoOff());
    }
  }

  public void StopAnimation()
  {
    // This also ends a pending AutoOff, so it cannot hide a later clip.
    StopAllCoroutines();
    if (current != null)
    {
      current.isEnableAnime = false;
      current.gameObject.SetActive(false);
    }
  }

  IEnumerator AutoOff()
  {
    // Polled once per frame. The clip is hidden only after both the sprite animation and the
    // motion animation end.
    while (!isAnimeOver())
    {
      yield return null;
    }

    current.gameObject.SetActive(false);
  }

  /// <summary>
  /// Initializes the Dummy Animation
  /// </summary>
  /// <param name="mil">The soldier's military type</param>
  /// <param name="friendly">If the soldier is friendly or not</param>
  /// <param name="job">The soldier's job, default is 99</param>
  /// <param name="sex">The soldier's sex, default is 0</param>
  public void InitDumAnimation(MilitaryType mil, bool friendly, byte job = 99, byte sex = 0)
  {
    dumMil = mil;
    dumFriendly = friendly;
    dumJob = job;
    dumSex = sex;

    // Nineteen slots cover indices 0 to 18, the last being OUT facing front. ChangeAnimation fills
    // them lazily.
    if(animations == null || animations.Length <= 0)
    {
      animations = new SpriteAnime[19];
    }
  }

  public void ChangeDumAnimation(AnimeEnum anm, DirecEnum dir, float speed = -1f)
  {
    state = (int)anm;
    if (dir != DirecEnum.NOCHANGE)
    {
      direction = dir;
    }
    // OUT always uses the front, unmirrored clip. DOWN is 0, which gives slot 9 * 2 = 18.
    if (anm == AnimeEnum.OUT)
    {
      direction = DirecEnum.DOWN;
    }
    // Example: WLK (7) facing LEFT (3) gives 7 * 2 + 1 = 15, the rear walk slot, which is mirrored
    // because 3 is odd.
    _state = state * 2 + ((int)direction >= 2 ? 1 : 0);

    ChangeAnimation(speed);

    // STD, DMG, OWK and END play no sound. Attack sounds depend on side and military type, and OUT
    // depends on sex.
    switch (anm)
    {
      case AnimeEnum.WLK:
        if (dumFriendly)
        {
          SoundManager.Instance.PlaySE(SE_ID.Shrine_UnitMove);
        }
        else
        {
          SoundManager.Instance.PlaySE(SE_ID.G_055);
        }
        break;
      case AnimeEnum.ATK:
        if (dumFriendly)
        {
          if (dumMil == MilitaryType.INFANTRY)
          {
            SoundManager.Instance.PlaySE(SE_ID.G_027);
          }
          else if (dumMil == MilitaryType.HORSE)
          {
            SoundManager.Instance.PlaySE(SE_ID.G_028);
          }
          else
          {
            SoundManager.Instance.PlaySE(SE_ID.G_029);
          }
        }
        else
        {
          if (dumMil == MilitaryType.INFANTRY)
          {
            SoundManager.Instance.PlaySE(SE_ID.G_035);
          }
          else if (dumMil == MilitaryType.HORSE)
          {
            SoundManager.Instance.PlaySE(SE_ID.G_036);
          }
          else
          {
            SoundManager.Instance.PlaySE(SE_ID.G_037);
          }
        }
        break;
      case AnimeEnum.AVD:
        SoundManager.Instance.PlaySE(SE_ID.N_007);
        break;
      case AnimeEnum.MGC:
        SoundManager.Instance.PlaySE(SE_ID.G_045);
        break;
      case AnimeEnum.OUT:
        if (dumSex == 0)
        {
          SoundManager.Instance.PlaySE(SE_ID.G_032);
        }
        else
        {
          SoundManager.Instance.PlaySE(SE_ID.G_034);
        }
        break;
      case AnimeEnum.GRD:
        SoundManager.Instance.PlaySE(SE_ID.G_056);
        break;
      case AnimeEnum.HEAL:
        SoundManager.Instance.PlaySE(SE_ID.N_112);
        break;
    }
  }

  public void ChangeColor(Vector4 color)
  {
    current.color = color;
    // The replaced clip goes back to white, so the tint shows only on the visible clip.
    if(previous != null && previous != current)
    {
      previous.color = Vector4.one;
    }
  }

  public void ResetColor()
  {
    current.color = Vector4.one;
  }

  public void ChangeOutline(SpriteCorrecter.MaterialID matId)
  {
    // The outline is fetched from the current clip once and then cached. ChangeAnimation moves it
    // when the clip changes.
    if(outline == null)
    {
      outline = current.GetComponent<OutlineSR>();
    }

    if(outline != null)
    {
      outline.SetOutline(matId);
      // The additive outline materials listed here pulse. Any other material stops the pulse.
      switch(matId)
      {
        case SpriteCorrecter.MaterialID.OutLineAdd_Red:
        case SpriteCorrecter.MaterialID.OutLineAdd_Green:
        case SpriteCorrecter.MaterialID.OutLineAdd_Yellow:
        case SpriteCorrecter.MaterialID.OutLineAdd_Blue:
        case SpriteCorrecter.MaterialID.OutLineAdd_Purple:
          outline.SetPulse(5f, 1f);
          outline.StartPulse();
          break;
        default:
          outline.StopPulse();
          break;
      }
    }
  }

  public void ResetOutline()
  {
    // Returns to the default sprite material. If no outline has been found yet, it only logs.
    if (outline != null)
    {
      outline.SetOutline(SpriteCorrecter.MaterialID.SpriteDefault);
      outline.StopPulse();
    }
    else
    {
      Debug.Log("Outline reset but outline null");
    }
  }

  void ChangeAnimation(float speed = -1f)
  {
    previous = current;
    // An empty slot is filled once with a copy of the prefab for this index and unit. The copy is
    // parented here and keeps its local transform values.
    if (animations[_state] == null)
    {
      animations[_state] = Instantiate(SpriteCorrecter.GetSpriteAnime(_state, dumMil, dumFriendly, dumJob));
      animations[_state].transform.SetParent(transform, false);
    }
    current = animations[_state];
    current.gameObject.SetActive(true);

    // Copying sortingOrder keeps the new clip at the same draw depth as the one it replaces.
    if(previous != null && (previous.getRenderer() as SpriteRenderer) != null)
    {
      (current.getRenderer() as SpriteRenderer).sortingOrder = (previous.getRenderer() as SpriteRenderer).sortingOrder;
    }

    // The handover runs only when the clip really changes. Replaying the same slot keeps that
    // slot's own state.
    if (previous != null && previous != current)
    {
      ChangeColor(previous.color);
      // Despite its name, this variable holds the new clip's outline. If an outline was already
      // cached, its material is copied to the new one and the cache moves over. Otherwise the new
      // outline is adopted and reset to default.
      OutlineSR prevOutline = current.gameObject.GetComponent<OutlineSR>();
      if (outline != null)
      {
        if(prevOutline != null)
        {
          prevOutline.SetOutline(outline.matID);
          outline = prevOutline;
        }
      }
      else if(prevOutline != null)
      {
        outline = prevOutline;
        ResetOutline();
      }
      // The old clip is rewound before it is hidden, so it starts from the beginning when it is
      // next shown.
      previous.restartAnime();
      previous.gameObject.SetActive(false);
    }

    // Odd directions mirror the clip, except slot 9, which is never mirrored. Example: LEFT is 3,
    // and 3 % 2 = 1, so the clip is flipped.
    if (_state != 9 && (int)direction % 2 > 0)
    {
      _flipped = true;
    }
    else
    {
      _flipped = false;
    }

    // A positive speed replaces the replay setting for the sprite clip only, and both are scaled
    // by 1.5. The motion, color and rotation parts below always follow the setting.
    if(speed > 0f)
    {
      current.speed = 1.5f * speed;
    }
    else
    {
      current.speed = 1.5f * ClientSettingData.Instance.battleReplaySpeed;
    }
    
    current.restartAnime();

    motion = current.gameObject.GetComponent<MotionAnime>();
    if (motion != null)
    {
      motion.speed = 1.5f * ClientSettingData.Instance.battleReplaySpeed;
      motion.restartAnime(_flipped);
    }

    colour = current.gameObject.GetComponent<ColorAnime>();
    if (colour != null)
    {
      colour.speed = 1.5f * ClientSettingData.Instance.battleReplaySpeed;
      colour.restartAnime();
    }
    rotate = current.gameObject.GetComponent<RotateAnime>();
    if (rotate != null)
    {
      rotate.speed = 1.5f * ClientSettingData.Instance.battleReplaySpeed;
      rotate.restartAnime();
    }
  }

  /// <summary>
  /// Gives the direction from the first point toward the second, where a smaller y means UP. The
  /// axis with the larger distance wins, and ties go to the vertical. Example: (5,5) to (2,4) has
  /// xd 3 and yd 1 with x1 &gt; x2, so LEFT. Identical points give NOCHANGE.
  /// </summary>
  public static DirecEnum getDirection(int x1, int y1, int x2, int y2)
  {
    int xd = Mathf.Abs(x1 - x2);
    int yd = Mathf.Abs(y1 - y2);
    if (xd == 0 && yd == 0)
    {
      return DirecEnum.NOCHANGE;
    }

    if (x1 > x2)
    {
      if (y1 > y2)
      {
        // 3 or 2
        if (xd > yd)
        {
          return DirecEnum.LEFT;
        }
        return DirecEnum.UP;

      }
      else
      {
        // 3 or 0
        if (xd > yd)
        {
          return DirecEnum.LEFT;
        }
        return DirecEnum.DOWN;
      }
    }
    else
    {
      if (y1 > y2)
      {
        // 1 or 2
        if (xd > yd)
        {
          return DirecEnum.RIGHT;
        }
        return DirecEnum.UP;
      }
      else
      {
        // 1 or 0
        if (xd > yd)
        {
          return DirecEnum.RIGHT;
        }
        return DirecEnum.DOWN;
      }
    }
  }

  public static DirecEnum getOpposite(DirecEnum dir)
  {
    switch (dir)
    {
      case DirecEnum.DOWN:
        return DirecEnum.UP;
      case DirecEnum.RIGHT:
        return DirecEnum.LEFT;
      case DirecEnum.UP:
        return DirecEnum.DOWN;
      case DirecEnum.LEFT:
        return DirecEnum.RIGHT;
      default:
        return DirecEnum.NOCHANGE;
    }
  }

  void Awake () {
  }
  
  // Use this for initialization
  void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
