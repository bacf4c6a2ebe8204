/*
 * Base for icons that show a sprite fetched by numeric ID from a SpriteImageReader supplied by a
 * subclass. Update compares resourceID with nowResourceID. When they differ and no load is
 * running, it starts UpdateImmediate, which polls GetData each frame until a sprite arrives and
 * then records that ID as loaded. An ID of 0 or less clears the image instead. The static
 * execCount tracks loads in progress across all icons, and icons with a renderer switch themselves
 * off while off-screen.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

// 武将画像等の画像の中で、IDから高速に取得するものの基準クラス
public abstract class ResourceIcon : MonoBehaviour
{
	// === 構造 ===
	// resourceID で現在指定されているIDを保持
	// isExec で取得が実施中か確認
	// -----------------------------------------------------------
	// IDが変更された際に、isExecが実施されていない場合、
	// 読み込みを開始しますが、非同期処理のため、すぐに読めるわけではありません。
	// 読み込みに数フレームかかることもあります。
	// GetDataで画像が存在しない場合、nullが返ることがあります。
	// -----------------------------------------------------------

	// リソースのアクセスクラス
	protected abstract SpriteImageReader GetReader();

	// このクラスが取得中のリソースID
	private int nowResourceID = 0;
	// このクラスの取得中のフラグ
	[HideInInspector]
	public bool isExec = false;

	// 設定されたresourceIDの画像を読み込み済みか確認
	public bool isFinish { get { return resourceID == nowResourceID; } }

	/// <summary> 3DObjectのテクスチャを設定する場合は、ここに描画系コンポーネント </summary>
	public Renderer rdr;
	/// <summary> UIImageのテクスチャを設定する場合は、ここにImageコンポーネント </summary>
	public Image img;
	/// <summary> 取得したSpriteをここに入れる </summary>
	Sprite spr;

	public int resourceID;

	/// <summary> カメラの画面から外れている場合、Enableを解除 </summary>
	public bool isDisableIfInvisible = true;

	public void Awake()
	{
		// 取得中のIDを無しにする
		nowResourceID = 0;
		// 取得中フラグを立てない。
		isExec = false;
		// 3Dメッシュのオブジェクトを取得
		rdr = GetComponent<Renderer>();
		// An Image set in the inspector is kept; otherwise the one on this object is used.
		if (!img)
		{
			// UIイメージを取得
			img = GetComponent<Image>();
		}
		if (rdr)
		{
			// メッシュの場合は、nullで置き換え
			(rdr as SpriteRenderer).sprite = null;
		}
		else
		{
			// 武将絵を消す
			img.sprite = null;
			// Imageを無効にする
			img.enabled = false;
		}

		nowResourceID = 0;
		// Only icons with a renderer start disabled this way, since visibility callbacks come from
		// renderers; Image-only icons stay enabled.
		if (isDisableIfInvisible && rdr && !rdr.isVisible)
		{
			// カメラに映されない場合、
			// 自分を無効にする
			this.enabled = false;
		}
	}

	protected virtual void OnUpdate()
	{
		if (resourceID != nowResourceID)
		{
			if (!isExec)
			{
				// 今指定の画像ではなく、取得処理中でもない場合、
				// 取得を開始する
				StartCoroutine(UpdateImmediate());
			}
		}

		// Touch runs every frame for a positive ID, whether or not it has loaded.
		if (resourceID > 0)
			GetReader().Touch(resourceID);
	}

	void Update()
	{
		OnUpdate();
	}

	public System.Collections.IEnumerator UpdateImmediate()
	{
		// 取得中に設定
		isExec = true;
		// 画像をリセット
		spr = null;
		// 取得する武将画像を評価する
		var resourceIDWork = resourceID;
		// The ID is captured so a change during loading can be detected, but GetData itself reads
		// the live resourceID.
		if (resourceIDWork > 0)
		{
			execCount += 1;
			if (rdr)
			{
				// 3Dの場合は、Sprite情報でリソースを取得
				while (spr == null)
				{
					// 取得
					spr = GetData();

					// The renderer path waits for a sprite without checking for an ID change.
					// nowResourceID then takes the captured ID, and the next Update starts another
					// load if the two differ.
					yield return null;
				}
				// Texture情報でリソースを設定
				(rdr as SpriteRenderer).sprite = spr;
			}
			else
			{
				while (spr == null)
				{
					// 取得
					spr = GetData();

					// 画像を消す
					img.enabled = false;

					yield return null;

					// リソースの取りやめを確認
					if (resourceIDWork != resourceID)
					{
						// A changed ID drops this load without touching nowResourceID, so the next
						// Update starts a load for the new ID.
						execCount -= 1; ;
						isExec = false;
						yield break;
					}
				}
				// Texture情報でリソースを設定
				img.sprite = spr;
				// 遅延問題のため、CardCharaIconの場合は表示を呼び手に任せて、強制表示しない
				if (!(this is CardCharaIcon))
				{
					// 表示モードにする
					img.enabled = true;
				}
			}
			execCount -= 1;
			// 識別IDを更新
			nowResourceID = resourceIDWork;
		}
		else
		{
			if (rdr)
				// リソースが無いため、null
				(rdr as SpriteRenderer).sprite = null;
			else
			{
				// 武将絵を消す
				img.sprite = null;
				// 武将絵は見えなくなった状態でImageを無効にする
				img.enabled = false;
			}
			// 識別idがなし
			nowResourceID = 0;
		}
		// 取得完了
		isExec = false;
		yield break;
	}
	/// <summary>
	/// Shared by all icons. Each running load adds 1, and that 1 is subtracted on completion,
	/// cancellation, disable or destroy.
	/// </summary>
	public static int execCount = 0;

	private void OnDisable()
	{
		if (isExec)
		{
			// Clearing isExec lets a later Update start a fresh load and keeps OnDestroy from
			// subtracting a second time.
			isExec = false;
			execCount -= 1;
		}
	}
	private void OnDestroy()
	{
		if (isExec)
		{
			execCount -= 1;
		}
	}

	protected virtual Sprite GetData()
	{
		return GetReader().Get(resourceID).resource;
	}

	private void OnBecameVisible()
	{
		if (isDisableIfInvisible) enabled = true;
	}
	private void OnBecameInvisible()
	{
		if (isDisableIfInvisible) enabled = false;
	}
};
