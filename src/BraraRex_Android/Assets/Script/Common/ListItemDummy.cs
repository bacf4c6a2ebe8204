/*
 * Placeholder list row that asks objRoot to build its real item only once the row becomes visible
 * on screen, and toggles that item's active state as visibility changes. Visibility comes from
 * OnBecameVisible and OnBecameInvisible and is applied in Update, after two frames have passed.
 */
using UnityEngine;

public class ListItemDummy : MonoBehaviour
{
	// 実体を呼んでもらう
	[HideInInspector] public GameObject		objRoot;
	// データを呼んでもらう
	[HideInInspector] public object			data;
	// 実体がそこに入る場所
	[HideInInspector] public GameObject		objChild;

	// 見えているか
	private bool isVisible;					// 描画ステート
	private bool isVisibleInside;			// 内部ステート

	// 生成した時は仮で描画する
	private bool	isRecoverZ;
	private float	transZ;
	/// <summary>
	/// Update does nothing for the first two frames.
	/// </summary>
	private int		nCounter = 2;

    void Update()
    {
		if( nCounter > 0 )
		{
			nCounter--;
			return;
		}

		if ( isRecoverZ )
		{
			transform.localPosition = new Vector3( transform.localPosition.x, transform.localPosition.y, transZ );
			isRecoverZ = false;
		}

		// 現在のステートと内部ステートが違う場合
		if ( this.isVisible != this.isVisibleInside )
		{
			//実体を作成か破棄
			if ( this.isVisible && this.objChild == null )
			{
				transform.localScale = Vector3.one;

				// objRoot is expected to fill objChild when it handles this message. If no handler
				// exists, objChild stays null and the request repeats on the next visible change.
				objRoot.SendMessage( "CreateListItemRequest", this, SendMessageOptions.DontRequireReceiver );

				transZ = transform.localPosition.z;
				isRecoverZ = true;
				// The row is pushed far along Z for one frame and then restored to transZ on the
				// next update.
				transform.localPosition = new Vector3( transform.localPosition.x, transform.localPosition.y, 100000 );
			}

			if ( this.objChild != null )
			{
				this.objChild.SetActive(this.isVisible);
			}

			// 内部ステートの更新
			this.isVisibleInside = this.isVisible;
		}
    }

	void	OnBecameVisible()
	{
		isVisible = true;
	}

	void	OnBecameInvisible()
	{
		isVisible = false;
	}
}
