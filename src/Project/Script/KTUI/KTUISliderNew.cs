using UnityEngine;

/// <summary>
///	スライダー
/// </summary>
public class KTUISliderNew : ExMonoBehaviour
{
    /// <summary>
    /// 値変更を伝えるメッセージの送信先
    /// </summary>
	public GameObject messageReciever;

    /// <summary>
    /// 枠SPR
    /// </summary>
    public Sprite spriteFrame;

    /// <summary>
    /// バーSPR
    /// </summary>
    public Sprite spriteBar;

    /// <summary>
    /// カーソルSPR
    /// </summary>
    public Sprite spriteCursor;

    /// <summary>
    /// 枠
    /// </summary>
    public GameObject objFrame;

    /// <summary>
    /// バー
    /// </summary>
    public KTUIRectSprite objBar;

    /// <summary>
    /// カーソル
    /// </summary>
    public GameObject objCursor;

    /// <summary>
    /// 最小値
    /// </summary>
    public float minValue = 0.0f;

    /// <summary>
    /// 増減値
    /// </summary>
    public float step = 0f;

    /// <summary>
    /// 最大値
    /// </summary>
    public float maxValue = 100f;

    /// <summary>
    /// 現在値
    /// </summary>
    public float valueDirect = 50f;

    /// <summary>
    /// 現在値
    /// </summary>
    public float value
	{
		get
		{                        
			if(this.step > 0.0001f)
			{//増減値の制限
				float intStep = Mathf.Round( this.valueDirect / this.step );
                return intStep * this.step;
			}
			else
			{
				return this.valueDirect;
			}
		}
		set
		{
			this.valueDirect = value;// 指定が可能な値を調べるにはgetterを確認すること
		}
	}

    /// <summary>
    /// Updateメソッド
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();
        this.UpdateValue();
    }

    /// <summary>
    /// 表示の変更処理
    /// </summary>
    public void UpdateValue()
    {
        // バー部分のサイズを変更する
        if( this.maxValue > this.minValue ) // 値の定義がなされているか
        {
            float rate = ( this.value - this.minValue ) / ( this.maxValue - this.minValue );// UV（バー部分）の割合を出す
            if (rate < 0f)
            {// 値にあわせて切り出しサイズ取得
                rate = 0f;
            }
            else if ( rate > 1f )
            {
                rate = 1f;
            }
            if( this.objBar.rect.width != rate )// 変更があるときのみ、切り出しサイズ変更をする
            {
                this.objBar.rect = new Rect( 0f, 0f, rate, 1f );
                this.objBar.UpdateMesh();
            }            
            // カーソル部分を移動する
            this.objCursor.transform.localPosition = new Vector3( ( this.spriteFrame.rect.width * 0.01f ) * ( rate - 0.5f ), 0f, 0f );
        }
	}

    /// <summary>
    /// マウスクリックされたときの動作
    /// </summary>
    /// <param name="p"></param>
    public override void OnMouseEvent_MouseDown(MouseManager_EventParam p)
    {
        // フレームの位置より値を算出
        this.Process(p.posGlobal);
    }

    /// <summary>
    /// マウスクリックされたのち、離されたときの動作
    /// </summary>
    /// <param name="isThis"></param>
    /// <param name="p"></param>
    public override void OnMouseEvent_MouseUp(bool isThis, MouseManager_EventParam p)
    {
        if(isThis)
        {
            // フレームの位置より値を算出
            this.Process(p.posGlobal);

            // スライダーの操作完了を伝える
            if (this.messageReciever != null)
            {
                this.messageReciever.SendMessage("OnChangeValueEnd", this.gameObject.name, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// クリックした位置より 値、カーソル位置、バーを算出する
    /// </summary>
    /// <param name="p"></param>
    public void OnSliding(MouseManager_EventParam p)
    {
        // フレームの位置より値を算出
        this.Process(p.posGlobal);
    }

    /// <summary>
    /// クリックした位置より 値、カーソル位置、バーを算出する
    /// </summary>
    /// <param name="posGlobal"></param>
    private void Process( Vector3 posGlobal )
    {
        // クリックのデジット化
        var cb = this.gameObject.GetCameraBase();
        if (cb != null) {
            Vector3 pos = cb.GlobalPixel2Pos(posGlobal);

            // ローカル座標へ直す
            pos = this.transform.InverseTransformPoint(pos);

            // フレームに対する割合
            float rate = pos.x / ( this.spriteFrame.rect.width * 0.01f ) + 0.5f;
            // 領域外へ行かないように
            if ( rate < 0.0f )
            {
                rate = 0.0f;
            }
            else if ( rate > 1.0f )
            {
                rate = 1f;
            }

            // 明示的に定義されている段階での割合
            float newValue = this.minValue + ( this.maxValue - this.minValue ) * rate;
            if( this.value != newValue )
            {
                // 変更があるときのみ、処理を行う
                this.value = newValue;

                this.UpdateValue();

                // 値変更を伝える
                if (this.messageReciever != null)
                {
                    this.messageReciever.SendMessage("OnChangeValue", this.gameObject.name, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
