/*
 * Frame-by-frame sprite animation on a SpriteRenderer, with an optional cross-fade. Start caches
 * the renderer, and OnStart copies the inspector values into the base fields and works out the
 * cycle length. BuildAnimeObject shows the first frame and can add a hidden child renderer for
 * blending. Each Update advances fTime, turns it into a fractional frame position p, and shows
 * frame (int)p. The child renderer meanwhile shows a neighbouring frame with its alpha scaled by
 * p's fraction. A delay at the start of each cycle shows the rest frame, and non-looping runs
 * disable themselves after one full cycle.
 */
using UnityEngine;


public class SpriteAnime : AnimeBase {
	public Sprite[] sprites;
    [SerializeField]
    public SpriteTime[] spritesTimes;
    public float delayTime = 0f;
    
    public float animeTime = 1f;

    [HeaderAttribute("Stop at last frame for non loop")]
    public bool endLast = false;

    public bool blur = true;

    public bool loop = true;

    void Start() {
		srThis = GetComponent<SpriteRenderer>();
		OnStart();
    }

    protected override void OnStart() {
        _sprites = sprites;
        _spriteTimes = spritesTimes;
        // Reads the renderer's current color through getColor, so the tint set in the scene is
        // kept.
        _color = color;
        if (_spriteTimes != null && _spriteTimes.Length > 0) {            
            // With per-frame times the cycle is their sum: times 0.1, 0.2 and 0.3 give 0.6, and
            // animeTime is ignored.
            _animeTime = 0;
            for (int i = 0; i < _spriteTimes.Length; i++) {
                _animeTime += _spriteTimes[i].time;
            }
        } else {
            _animeTime = animeTime;
        }

        _delayTime = delayTime;
        _blur = blur;
        _loop = loop;

        base.OnStart();
    }

	protected override void BuildAnimeObject () {
		if (!isBuild) {
			if (srThis == null) {
				// Adds a SpriteRenderer only when Start found none.
				srThis = gameObject.AddSpriteRenderer();
			}
            if (_spriteTimes != null && _spriteTimes.Length > 0) {
                (srThis as SpriteRenderer).sprite = _spriteTimes[0].sprite;
                useSpriteTime = true;
            } else {
                (srThis as SpriteRenderer).sprite = _sprites[0];
            }
            
            (srThis as SpriteRenderer).color = _color;
			if (_blur) {
				objChild = gameObject.CreateChildObject();
				// The blur child sits slightly offset on z and copies the sorting layer, order and
				// material so it draws alongside the main sprite; it stays disabled until OnUpdate
				// enables it.
				objChild.transform.localPosition = new Vector3(0f, 0f, -0.01f);
				srChild = objChild.AddSpriteRenderer();
				(srChild as SpriteRenderer).sprite = null;
				(srChild as SpriteRenderer).color = _color;
				(srChild as SpriteRenderer).sortingLayerID = (srThis as SpriteRenderer).sortingLayerID;
				(srChild as SpriteRenderer).sortingOrder = (srThis as SpriteRenderer).sortingOrder;
				(srChild as SpriteRenderer).enabled = false;
				(srChild as SpriteRenderer).sharedMaterial = (srThis as SpriteRenderer).sharedMaterial;
			}
			isBuild = true;
		}
        isAnime = true;
	}

    public override void setFlip(bool flip) {
        if (srThis == null) {
            getRenderer();
        }
        (srThis as SpriteRenderer).flipX = flip;
    }
    public override bool getFlip() {
        if (srThis == null) {
            getRenderer();
        }
        return (srThis as SpriteRenderer).flipX;
    }

    public override Color getColor() {
        if (srThis == null) {
            getRenderer();
        }
        return (srThis as SpriteRenderer).color;
    }
    public override void setColor(Color col) {
        if (srThis == null) {
            getRenderer();
        }
        (srThis as SpriteRenderer).color = col;
    }

	void Update() {
        OnUpdate();
    }

    protected override void OnUpdate() {
        // Skips a cycle of near-zero length, which would otherwise make the modulo below divide by
        // almost nothing.
        if (isAnime && _animeTime + _delayTime > 0.001f) {
            if (isSynchroTime) {
				fTime = KTUIGlobalSynchroTime.Instance.buttonAnime.Get(_animeTime + _delayTime).GetTime();
            } else {
                // Marks a completed cycle when this step crosses the end: with a cycle of 1.0,
                // fTime 0.98 and a step of 0.05, played is set and fTime wraps to 0.03.
                if (fTime + Time.deltaTime * speed > _animeTime + _delayTime) {
                    played = true;
                }
                fTime = (fTime + Time.deltaTime * speed) % (_animeTime + _delayTime);
            }
            // Shows the rest frame during the delay part of the cycle or while disabled: the last
            // frame if endLast, else the first, with the blur child hidden.
            if (fTime <= _delayTime || !isEnableAnime) {
                if (useSpriteTime) {
                    if (endLast) {
                        (srThis as SpriteRenderer).sprite = _spriteTimes[_spriteTimes.Length - 1].sprite;
                    } else {
                        (srThis as SpriteRenderer).sprite = _spriteTimes[0].sprite;
                    }
                } else {
                    if (endLast) {
                        (srThis as SpriteRenderer).sprite = _sprites[_sprites.Length - 1];
                    } else {
                        (srThis as SpriteRenderer).sprite = _sprites[0];
                    }
                }

                if (_blur) {
					(srChild as SpriteRenderer).sprite = null;
					(srChild as SpriteRenderer).enabled = false;
				}
			}
			else {
                if (_animeTime > 0.001f) {
                    float p;
                    if (useSpriteTime) {
                        float total = 0f;
                        // Walks the cumulative frame times to find the current frame. With times
                        // 0.1, 0.2 and 0.3 and num 0.25, the walk stops at i = 1 with total 0.3,
                        // giving p = 1 + 0.05 / 0.2 = 1.25. The fraction here is the time left in
                        // the frame, not the time elapsed.
                        float num = fTime - _delayTime;
                        p = num;
                        for (int i = 0; i < _spriteTimes.Length; i++) {
                            total += _spriteTimes[i].time;
                            if (num < total) {
                                p = (float)i + ((total - num) / _spriteTimes[i].time);
                                break;
                            }
                        }
                    } else {
                        // Even spacing: 0.5 s into a 1 s cycle of 4 sprites gives p = 2.
                        p = (fTime - _delayTime) / _animeTime * _sprites.Length;
                    }
                    int coord = (int)p;

                    if (coord >= 0 || coord > (useSpriteTime ? _spriteTimes.Length : _sprites.Length) - 1) {
                        // For a non-looping endLast animation, once a full cycle has played it
                        // disables itself and returns without changing the sprite; on the next
                        // update the rest branch shows the last frame.
                        if (!_loop && endLast) {
                            if (played) {
                                isEnableAnime = false;
                                return;
                            }

                        }
                    }

                    (srThis as SpriteRenderer).sprite = useSpriteTime ? _spriteTimes[coord].sprite : _sprites[coord];

                    if (_blur) {
						// The blend alpha is the fraction of p. With per-frame times the child
						// shows the previous frame, wrapping from 0 to the last one; with even
						// spacing it shows the next frame, wrapping to 0.
						float frac = p % 1f;
                        if (useSpriteTime) {
                            (srChild as SpriteRenderer).sprite = _spriteTimes[(_spriteTimes.Length + coord - 1) % _spriteTimes.Length].sprite;
                        } else {
                            (srChild as SpriteRenderer).sprite = _sprites[(coord + 1) % _sprites.Length];
                        }
						(srChild as SpriteRenderer).color = new Color(_color.r, _color.g, _color.b, _color.a * frac);
						(srChild as SpriteRenderer).enabled = true;
					}

                    // not loop
                    if (coord >= 0 || coord > (useSpriteTime ? _spriteTimes.Length : _sprites.Length) - 1) {
                        // Without endLast, a finished non-looping run is disabled too, and later
                        // updates show the first frame through the rest branch.
                        if (!_loop) {
                            if (played) {
                                isEnableAnime = false;
                            }
                        }
                    }


                    // With a single frame, played is also set when this step would pass the cycle
                    // end; this test ignores speed.
                    if ((useSpriteTime ? _spriteTimes.Length : _sprites.Length) == 1 && fTime + Time.deltaTime > _animeTime + _delayTime) {
                        played = true;
                    }
                }
				
				
			}
		}
	}



}
