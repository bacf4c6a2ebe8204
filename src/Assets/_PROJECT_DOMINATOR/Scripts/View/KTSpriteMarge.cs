/*
 * Drives a sprite shader through a MaterialPropertyBlock. UpdateMPB writes this sprite's and the
 * optional merge sprite's textures, colours and normalized rects. Update then adds a looping phase
 * in _Param. The cycle lasts timeLength + timeInterval. With isSynchroTime its time comes from the
 * static syncroTimeList, shared by objects with the same cycle length; without it each object
 * counts its own. The static flag is cleared by each Update and lets only the first LateUpdate in
 * a frame call ResetProcess.
 */
using UnityEngine;

public class KTSpriteMarge : MonoBehaviour
{
    //マージ素材のスプライト
    public Sprite spriteMarge;

    //カラー乗算色
    public Color colorUse = new Color(1.0f, 0.0f, 0.0f, 0.0f);
    //アニメーション色
    public Color color = Color.white;

    //時間
    public float timeLength = 1.0f;
    //間隔時間（アニメなしでタイミングずらす場合に使用）
    public float timeInterval;
    //開始オフセット
    public float timeOffset;

    public float alphaRange = 0.3f;

    public float animePow2 = 1.0f;
    public float animePow = 1.0f;

    //描画位置の時刻を統一する
    public bool isSynchroTime = true;

    //時間を逆に進める
    public bool isReverseAnime = false;

    /// <summary>
    /// Shared by every instance, so objects with equal cycle lengths read one common clock.
    /// </summary>
    private static KTUISynchroTimeList syncroTimeList = new KTUISynchroTimeList();
    private KTUISynchroTime synchroTime = null;
    private static bool isSyncroTimeResetProcess = false;

    void Start()
    {
        UpdateMPB();
    }

    void OnValidate()
    {
        UpdateMPB();
    }

    MaterialPropertyBlock m_mpb;
    float fTime = 0;
    void Update()
    {
        // A cycle shorter than 0.001 skips the whole update, so the modulo below never runs on a
        // zero-length cycle.
        if (timeLength + timeInterval > 0.001f)
        {
            UpdateMPB();

            //時間同期表を作成
            if (isSynchroTime)
            {
                synchroTime = syncroTimeList.Get(timeLength + timeInterval, synchroTime);
                fTime =  synchroTime.GetTime();
            }
            //オブジェクトごとに管理する
            else
            {
                //共用の時間同期が無効な場合は参照を切り離す
                synchroTime = null;

                fTime += Time.deltaTime;
                fTime = fTime % (timeLength + timeInterval);
            }

            // Example: timeLength 1 and timeInterval 0.5 give a 1.5 cycle; a phase above 1 falls
            // in the pause and sends -1 as _Param.x.
            float fTimeA = (fTime + timeOffset) % (timeLength + timeInterval);

            float alphaPecent = 1.0f;
            // alphaRange 0.3 gives 3.33 and 2.33 as _Param.y and z; at 0.001 or below they fall
            // back to 1 and 0.
            if (alphaRange > 0.001f)
            {
                alphaPecent = 1.0f / alphaRange;
            }

            //アニメ時間外
            if (fTimeA > timeLength)
            {
                m_mpb.SetVector("_Param", new Vector4(-1.0f, alphaPecent, alphaPecent - 1.0f, 0));
            }
            //アニメ時間内
            else
            {
                float f = fTimeA / timeLength;
                float f3 = Mathf.Pow(f, animePow);
                // f2 blends linear f with f^animePow by animePow2 and maps the result to -1..1.
                // For example, f 0.5 with animePow 2 and animePow2 1 gives -0.5, and with
                // animePow2 0 it gives 0.
                float f2 = -1.0f + (f * (1f - animePow2) + (f3 * animePow2)) * 2f;

                //反対方向のアニメーション
                if (isReverseAnime)
                {
                    f2 = 1f - f2;
                }

                m_mpb.SetVector("_Param", new Vector4(f2, alphaPecent, alphaPecent - 1.0f, 0));
            }

            GetComponent<Renderer>().SetPropertyBlock(m_mpb);
        }

        // Every Update clears this flag, so it is false once all Updates in a frame have run.
        isSyncroTimeResetProcess = false;
    }

    //時間表示系のスクリプトでOnPeriodに仕込むと
    //プレハブが複数参照している場合に線形処理作業中に呼ばれても問題ないように
    //１フレーム跨ぐと綺麗に伸びていないので Update() 後の LateUpdate() で呼ぶことにした
    void LateUpdate()
    {
        //シンクロ時間管理の時間リセット処理（最後の1回のみ）
        if (!isSyncroTimeResetProcess)
        {
            // Runs only in the first LateUpdate of the frame, as the flag then blocks the other
            // instances.
            syncroTimeList.ResetProcess();
            isSyncroTimeResetProcess = true;
        }
    }

    void UpdateMPB()
    {
        if (m_mpb == null)
        {
            m_mpb = new MaterialPropertyBlock();
        }
        else
        {
            m_mpb.Clear();
        }
        //SpriteRendererからSpriteを取得する
        Sprite sprite = (GetComponent<Renderer>() as SpriteRenderer).sprite;

        //メインとなる UnityのSpriteRenderer テクスチャ
        m_mpb.SetTexture("_MainTex", sprite.texture);
        
        //置き換えるSprite
        if (spriteMarge != null)
        {
            m_mpb.SetTexture("_MargeTex", spriteMarge.texture);
            m_mpb.SetVector("_DstRect", new Vector4(
                spriteMarge.textureRect.xMin / spriteMarge.texture.width,
                spriteMarge.textureRect.yMin / spriteMarge.texture.height,
                spriteMarge.textureRect.width / spriteMarge.texture.width,
                spriteMarge.textureRect.height / spriteMarge.texture.height));
        }

        m_mpb.SetColor("_Color"                          , (GetComponent<Renderer>() as SpriteRenderer).color);
        m_mpb.SetColor("_Color2"                         , color);
        m_mpb.SetColor("_ColorUse"                       , colorUse);

        //元Spriteの矩形座標
        m_mpb.SetVector("_SrcRect", new Vector4(
            sprite.textureRect.xMin / sprite.texture.width,
            sprite.textureRect.yMin / sprite.texture.height,
            sprite.texture.width / sprite.textureRect.width,
            sprite.texture.height / sprite.textureRect.height));

        GetComponent<Renderer>().SetPropertyBlock(m_mpb);
    }

    /// <summary>
    /// Switches this object to its own clock from zero; Update drops the shared synchroTime
    /// reference on the next frame.
    /// </summary>
    public void ResetTime()
    {
        isSynchroTime = false;
        fTime = 0;
    }
}
