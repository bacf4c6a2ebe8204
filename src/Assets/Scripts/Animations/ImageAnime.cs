/*
 * Animates a UI Image through a sprite sequence after an optional delay, with optional looping.
 * Frames are either spaced evenly over animeTime or given their own durations by SpriteTime
 * entries. Start caches the Image and Refresh copies the settings, then BuildAnimeObject shows the
 * first frame and picks the timing mode. Each Update, OnUpdate works out the frame from elapsed
 * time, which is either counted locally or read from a shared clock.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageAnime : AnimeBase {

    public Sprite[] sprites;
    [SerializeField]
    public SpriteTime[] spritesTimes;
    public float delayTime = 0f;
    public float animeTime = 1f;
    public bool loop = true;

    void Start() {
        srThis = GetComponent<Image>();
        OnStart();
    }

    protected override void OnStart()
    {
        Refresh();

        base.OnStart();
    }

    /// <summary>
    /// Copies the public settings into the underscore fields that OnUpdate reads, so inspector
    /// edits apply only when this runs again; without sprites the cycle length becomes the sum of
    /// the SpriteTime durations.
    /// </summary>
    public void Refresh()
    {
        _sprites = sprites;
        _spriteTimes = spritesTimes;
        _color = color;
        if(_sprites != null && _sprites.Length > 0)
        {
            _animeTime = animeTime;
        }
        else
        {
            _animeTime = 0;
            for(int i=0; i < _spriteTimes.Length; i++)
            {
                _animeTime += _spriteTimes[i].time;
            }
        }
        _delayTime = delayTime;
        _loop = loop;
    }
    
    protected override void BuildAnimeObject()
    {
        if(!isBuild)
        {
            if (srThis == null)
                srThis = gameObject.AddComponent<Image>();
            
            // An empty or null sprites array switches to SpriteTime mode; this block runs only
            // while isBuild is false.
            if (_sprites != null && _sprites.Length > 0)
            {
                if (_sprites.Length > 0)
                {
                    (srThis as Image).sprite = _sprites[0];
                }
            }
            else
            {
                if (_spriteTimes.Length > 0)
                {
                    (srThis as Image).sprite = _spriteTimes[0].sprite;
                }
                useSpriteTime = true;
            }
            (srThis as Image).color = _color;
            isBuild = true;
        }
        isAnime = true;
    }

    public override Color getColor()
    {
        if (srThis == null)
            getRenderer();

        return (srThis as Image).color;
    }

    public override void setColor(Color col)
    {
        if (srThis == null)
            getRenderer();

        (srThis as Image).color = col;
    }

    void Update()
    {
        OnUpdate();
    }

    protected override void OnUpdate()
    {
        // A cycle length near zero would break the modulo below, so nothing updates then.
        if (isAnime && (_animeTime + _delayTime) > 0.001f)
        {
            if (isSynchroTime)
            {
                // Reads the phase from a shared clock object looked up by the cycle length instead
                // of counting locally.
                fTime = KTUIGlobalSynchroTime.Instance.buttonAnime.Get(_animeTime + _delayTime).GetTime();
            }
            else
            {
                fTime = fTime + Time.deltaTime;
                fTime = fTime % (_animeTime + _delayTime);
            }

            // The first frame shows during the delay part of each cycle, and stays once a
            // non-looping run has disabled itself.
            if (fTime <= _delayTime || !isEnableAnime)
            {
                if (useSpriteTime)
                {
                    (srThis as Image).sprite = _spriteTimes[0].sprite;
                }
                else
                {
                    (srThis as Image).sprite = _sprites[0];
                }
            }
            else
            {
                if (_animeTime > 0.001f)
                {
                    float count;
                    if (useSpriteTime)
                    {
                        float sum = 0;
                        count = fTime - _delayTime;
                        for (int i = 0; i < _spriteTimes.Length; i++)
                        {
                            sum += _spriteTimes[i].time;
                            if (count < sum)
                            {
                                // Finds the first frame whose end lies past the elapsed time; e.g.
                                // times 0.2 and 0.3 with 0.25 s elapsed give count 1 + 0.25/0.3,
                                // about 1.83, so index 1.
                                count = i + ((sum - count) / _spriteTimes[i].time);
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Example: 4 sprites, animeTime 1, delay 0.5 and fTime 1.2 give 0.7 / 1 *
                        // 4 = 2.8, so index 2.
                        count = (fTime - _delayTime) / _animeTime * _sprites.Length;
                    }
                    int idx = (int)count;
                    if (useSpriteTime)
                    {
                        (srThis as Image).sprite = _spriteTimes[idx].sprite;
                    }
                    else
                    {
                        (srThis as Image).sprite = _sprites[idx];
                    }

                    // A non-looping run stops when it wraps back to frame 0 after reaching the
                    // last frame.
                    if (idx == 0 && !_loop && played)
                    {
                        isEnableAnime = false;
                    }

                    // A single frame never changes index, so completion is detected when the next
                    // step would pass the cycle end.
                    if (((useSpriteTime ? _spriteTimes.Length : _sprites.Length)) == 1)
                    {
                        if (fTime + Time.deltaTime > (_animeTime + _delayTime))
                        {
                            played = true;
                        }
                    }
                    else
                    {
                        if (idx == (useSpriteTime ? _spriteTimes.Length : _sprites.Length) - 1)
                        {
                            played = true;
                        }
                    }
                }
            }
        }
    }
}
