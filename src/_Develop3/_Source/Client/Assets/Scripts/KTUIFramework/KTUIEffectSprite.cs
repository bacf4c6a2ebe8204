/*
 * Cycles a SpriteRenderer through an array of sprites, showing the first sprite during a delay at
 * the start of every loop. Unity's Start runs OnStart, which in the subclass copies the public
 * inspector fields into protected state before building the renderer. Update runs OnUpdate, which
 * advances a looping timer, kept locally or read from a shared synchronized clock, and picks the
 * frame.
 */
using UnityEngine;

public class KTUICationSpriteAnimeBase : MonoBehaviour {

    public bool isSynchroTime = false;

    // 表示するスプライト群
    protected Sprite[] _sprites;

    // 表示時間
    [HideInInspector] public bool isEnableAnime = true;
    protected Color _color = Color.white;
    protected float _animeTime = 1.0f;
    protected float _delayTime = 0.0f;
    protected bool _isAnime = false;

    // 内部変数
    protected bool isBuild = false;
    protected float fTime = 0.0f;
    protected SpriteRenderer srThis;

    private void Start() {

        srThis = GetComponent<Renderer>() as SpriteRenderer;
        OnStart();
    }

    protected virtual void OnStart()
    {
        BuildAnimeObject();
    }

    // AnimeSprite用のオブジェクトを作成する
    protected void BuildAnimeObject() {

        if (isBuild == false) {

            if (srThis == null) {

                srThis = gameObject.AddSpriteRenderer();
            }

            // Needs at least one sprite; index 0 is also shown when animation is off or during the
            // delay.
            srThis.sprite = _sprites[0];
            srThis.color = _color;
            isBuild = true;
        }

        _isAnime = true;
    }

    // AnimeSprite用のオブジェクトを破棄する
    protected void DestroyAnimeObject() {

        if (isBuild == true) {
            isBuild = false;
        }
        _isAnime = false;
    }

    private void Update() {
        OnUpdate();
    }

    protected virtual void OnUpdate()
    {
        if (_isAnime == false)
        {
            srThis.sprite = _sprites[0];
            srThis.color = _color;
            return;
        }
        else
        {
            // A cycle length near zero would make the modulo below divide by zero, so updates stop
            // instead.
            if (_animeTime + _delayTime <= 0.001f)
            {
                return;
            }
        }

        // カウント
        if (isSynchroTime)
        {
            fTime = KTUIGlobalSynchroTime.Instance.buttonAnime.Get(_animeTime + _delayTime).GetTime();
        }
        else
        {
            fTime = (fTime + Time.deltaTime) % (_animeTime + _delayTime);
        }

        // 出力
        if (fTime > _delayTime && isEnableAnime)
        {
            if (_animeTime > 0.001f)
            {
                // Example: delay 0.5, animeTime 1, four sprites and fTime 1.0 give (0.5 / 1) * 4 =
                // 2, so frame 2; the local timer stays below the cycle, keeping frame under
                // Length.
                float index = (fTime - _delayTime) / _animeTime * _sprites.Length;
                int frame = (int)index;
                srThis.sprite = _sprites[frame];
            }
        }
        else
        {
            srThis.sprite = _sprites[0];
        }
    }
}

public class KTUICationSpriteAnime : KTUICationSpriteAnimeBase
{

    public Sprite[] sprites;
    public Color color = Color.white;
    public float animeTime = 1.0f;
    public float delayTime = 0.0f;
    public bool isAnime = false;
    
    protected override void OnStart()
    {
        _sprites = sprites;
        _color = color;
        _animeTime = animeTime;
        _delayTime = delayTime;
        _isAnime = isAnime;
        // Sets both flags true, so the copied isAnime value has no effect at start.
        play();

        base.OnStart();
    }

    // 制御
    public void play() {
        isAnime = true;
        _isAnime = true;
    }

    public void stop() {
        isAnime = false;
        _isAnime = false;
    }
}
