/*
 * Extension methods on GameObject that read and write drawing state across a hierarchy: sorting
 * layer and order, layer, renderer and camera enabling, colour and alpha, bounds and name lookups.
 * Most of them recurse through transform children and, at each object, use the first source that
 * exists from a fixed list: a SetSortingLayer component, a Renderer, ZENNEDEXDrawWindow,
 * ZENNEDEXSetChildColor or a UI Image. The reparenting helpers end by calling SetLayerChildAll, so
 * a moved subtree takes on its new parent's layer and sorting. The push-animation and
 * disable-plate helpers find the first drawable object depth-first and add a child built by
 * CopyRenderer, with materials taken from SpriteCorrecter.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using SmartMath;
using DG.Tweening;

public static class GameObjectExtension
{
	//-------------------------
	// ソートレイヤー関係処理
	//-------------------------
	//------------------------------------
	//	先祖とオブジェクトのからソートレイヤー取得 
	//
	//	[in]  : GameObject obj		API対象オブジェクト
	//	[out] : 
	//	[Ret] : Bool				true : 成功, false : 失敗
	//------------------------------------
	public static bool GetSortingLayer(this GameObject obj, out string sortingLayer, out int orderInLayer)
	{
		// Stays true only while the match is on obj itself. Once the search climbs to an ancestor
		// it becomes false, so the return value tells the caller whether the values came from obj
		// or from a parent, even though both out values are filled either way.
		bool isObj = true;
		// Walks up the parent chain one level per pass, and at each level a SetSortingLayer
		// component wins over a Renderer. Every pass either returns or moves one level closer to
		// the root, so the loop always ends.
		while (true)
		{
			//個別指定
			SetSortingLayer setSortingLayerObj = obj.GetComponent<SetSortingLayer>();
			if (setSortingLayerObj != null)
			{
				SetSortingLayer setSortingLayerScript = (SetSortingLayer)setSortingLayerObj;
				sortingLayer = setSortingLayerScript.SortingLayer;
				orderInLayer = setSortingLayerScript.OrderInLayer;
				return isObj;
			}

			//Renderer
			Renderer renderer = obj.GetComponent<Renderer>();
			if (renderer != null)
			{
				sortingLayer = renderer.sortingLayerName;
				orderInLayer = renderer.sortingOrder;
				return isObj;
			}
			//先祖がいない
			if (obj.transform.parent == null)
			{
				// If nothing is found all the way up to the root, the outputs fall back to the
				// Default layer and order 0, and false is returned, the same result as a match on
				// an ancestor.
				sortingLayer = "Default";
				orderInLayer = 0;
				return false;
			}

			//親をセット
			obj = obj.transform.parent.gameObject;
			isObj = false;
		}
	}

	//------------------------------------
	//	オブジェクトのソートレイヤーセット
	//
	//	[in]  : GameObject obj				API対象オブジェクト
	//			String sortingLayer			変更対象ソートレイヤー
	//			Int orderInLayer			ソートレイヤー中での順番
	//	[out] : 
	//	[Ret] : 
	//------------------------------------
	public static void SetSortingLayer(this GameObject obj, string sortingLayer, int orderInLayer)
	{
		//個別指定
		SetSortingLayer setSortingLayerObj = obj.GetComponent<SetSortingLayer>();
		// Only one target is written, in this priority: the SetSortingLayer component, then the
		// Renderer.
		if (setSortingLayerObj != null)
		{
			SetSortingLayer setSortingLayerScript = (SetSortingLayer)setSortingLayerObj;
			setSortingLayerScript.SortingLayer = sortingLayer;
			setSortingLayerScript.OrderInLayer = orderInLayer;
			return;
		}


		//Renderer
		Renderer renderer = obj.GetComponent<Renderer>();
		if (renderer != null)
		{
			renderer.sortingLayerName = sortingLayer;
			renderer.sortingOrder = orderInLayer;
			return;
		}


		// An object with neither source gets a new SetSortingLayer component, so the values are
		// still stored on objects that draw nothing themselves.
		SetSortingLayer setSortingLayer = obj.AddComponent<SetSortingLayer>();
		setSortingLayer.SortingLayer = sortingLayer;
		setSortingLayer.OrderInLayer = orderInLayer;
	}
	//------------------------------------
	//	ソートオーダー設定 
	//
	//	[in]  : GameObject gameObject	API対象オブジェクト
	//			Int nSortingOrder			ソートオーダー値
	//	[out] : 
	//	[Ret] : 
	//------------------------------------
	public static void SetSortingOrder(this GameObject gameObject, int nSortingOrder)
	{
		// Unlike SetSortingLayer, this writes to both the Renderer and the SetSortingLayer
		// component when both exist, and adds nothing when neither exists, so on such objects the
		// call does nothing.
		Renderer renderer = gameObject.GetComponent<Renderer>();
		if (renderer != null)
		{
			renderer.sortingOrder = nSortingOrder;
		}

		//個別指定
		SetSortingLayer setSortingLayerScript = gameObject.GetComponent<SetSortingLayer>();
		if (setSortingLayerScript != null)
		{
			setSortingLayerScript.OrderInLayer = nSortingOrder;
		}
	}

	//------------------------------------
	//	SortingLayerの名前を変更 
	//
	//	[in]  : GameObject gameObject	API対象オブジェクト
	//			String sortingLayerName		SortingLayer 名前
	//	[out] : 
	//	[Ret] : 
	//------------------------------------
	public static void SetSortingLayerName(this GameObject gameObject, string sortingLayerName)
	{
		// Same pattern as SetSortingOrder, but for the layer name: every source present is updated
		// and nothing is added.
		Renderer renderer = gameObject.GetComponent<Renderer>();
		if (renderer != null)
		{
			renderer.sortingLayerName = sortingLayerName;
		}

		//個別指定
		SetSortingLayer setSortingLayerScript = gameObject.GetComponent<SetSortingLayer>();
		if (setSortingLayerScript != null)
		{
			setSortingLayerScript.SortingLayer = sortingLayerName;
		}
	}

	//------------------------------------
	//	SortingLayerの名前を変更を子供に強制的に書き換え
	//
	//	[in]  : GameObject gameObject			API対象オブジェクト
	//			String sortingLayerName			SortingLayer 名前
	//	[out] : 
	//	[Ret] : 
	//------------------------------------
	public static void SetSortingLayerNameChildAll(this GameObject gameObject, string sortingLayerName)
	{
		// The Renderer is tested by concrete type, so any other Renderer subclass, or no renderer
		// at all, falls through to the SetSortingLayer branch.
		Renderer renderer = gameObject.GetComponent<Renderer>();
		if (renderer is SpriteRenderer)
		{
			SpriteRenderer spriteRenderer = renderer as SpriteRenderer;
			spriteRenderer.sortingLayerName = sortingLayerName;
		}
		else if (renderer is MeshRenderer)
		{
			MeshRenderer mesh = renderer as MeshRenderer;
			mesh.sortingLayerName = sortingLayerName;
		}
		//個別指定
		else if (gameObject.GetComponent<SetSortingLayer>())
		{
			SetSortingLayer setSortingLayer = gameObject.GetComponent<SetSortingLayer>();
			if (setSortingLayer.isLock)
			{
				// A locked component stops this whole branch: the return skips the child loop, so
				// this object and all its descendants keep their current layer names.
				return;
			}
			setSortingLayer.SortingLayer = sortingLayerName;
		}

		// Depth-first recursion over every child, with the same name passed down unchanged.
		foreach (Transform childTrans in gameObject.transform)
		{
			SetSortingLayerNameChildAll(childTrans.gameObject, sortingLayerName);
		}
	}
	//------------------------------------
	//	ソートレイヤーをコピー 
	//
	//	[in]  : GameObject gameObject	API対象オブジェクト
	//			GameObject objBase			設定元ソートオーダーを持ったオブジェクト
	//			Int nSortingOrderOffset		オフセットをかけたいとき
	//	[out] : 
	//	[Ret]: 
	//------------------------------------
	public static void SetLayerChildAll(this GameObject gameObject, GameObject objBase, int nSortingOrderOffset = 0)
	{
		//layer
		gameObject.layer = objBase.layer;

		//sorting
		string sortingLayer = null;
		int orderInLayer = -1;

		// The return value is ignored. The outputs come from the nearest SetSortingLayer or
		// Renderer on objBase or above it, or fall back to Default and 0.
		objBase.GetSortingLayer(out sortingLayer, out orderInLayer);
		// The offset is added once to the base order. For example, base order 5 with an offset of
		// 2 gives 7.
		orderInLayer += nSortingOrderOffset;

		//コピーに成功したら
		if (sortingLayer != null)
		{
			// An empty layer name is changed to Default before it is written.
			if (sortingLayer == string.Empty)
			{
				sortingLayer = "Default";
			}

			//Renderer
			Renderer renderer = gameObject.GetComponent<Renderer>();
			if (renderer != null)
			{
				renderer.sortingLayerName = sortingLayer;
				renderer.sortingOrder = orderInLayer;
			}
			//個別指定
			else
			{
				SetSortingLayer setSortingLayerScript = gameObject.GetComponent<SetSortingLayer>();
				if (setSortingLayerScript != null)
				{
					// A locked component ends the recursion here, so its children keep their
					// sorting. This object's own layer was already copied before this point.
					if (setSortingLayerScript.isLock)
					{
						return;
					}
					setSortingLayerScript.SortingLayer = sortingLayer;
					setSortingLayerScript.OrderInLayer = orderInLayer;
				}
			}
		}

		// Each child is compared with objBase, not with this object, so every descendant gets the
		// same layer, sorting layer and offset order; the offset does not add up level by level.
		foreach (Transform childTrans in gameObject.transform)
		{
			SetLayerChildAll(childTrans.gameObject, objBase, nSortingOrderOffset);
		}
	}

	//------------------------------------
	//	子供も含めて、描画のON OFF
	//
	//	[in]  : GameObject gameObject	API対象オブジェクト
	//			Bool isEnable				true : enable, false : disable
	//	[out] : 
	//	[Ret]	: 
	//------------------------------------
	public static void EnableRendererChildAll(this GameObject gameObject, bool isEnable = true)
	{
		// Only Renderer.enabled is toggled, on this object and on each descendant.
		Renderer renderer = gameObject.GetComponent<Renderer>();
		if (renderer != null)
		{
			renderer.enabled = isEnable;
		}

		foreach (Transform childTrans in gameObject.transform)
		{
			EnableRendererChildAll(childTrans.gameObject, isEnable);
		}
	}


	//-------------------------
	//	オブジェクト名で検索
	//-------------------------		
	public static GameObject FindFromNameInChild(this GameObject parentObject, string name, int nDepth = int.MaxValue)
	{
		// Forwards to FindFromNameInChild2 with the same depth limit.
		GameObject retObject = FindFromNameInChild2(parentObject, name, nDepth);
		return retObject;
	}

	/// <summary>
	/// Pre-order depth-first search: the object itself is tested first, so a match on parentObject
	/// returns parentObject. nDepth is the number of levels still allowed: 0 checks only the
	/// object, 1 also checks its direct children. When names repeat, the first hit in child order
	/// wins.
	/// </summary>
	public static GameObject FindFromNameInChild2(this GameObject parentObject, string name, int nDepth = int.MaxValue)
	{
		//自身のオブジェクトが一緒だったら
		if (parentObject.name == name)
		{
			return parentObject;
		}

		//depthが0だと子供はなし
		if (nDepth > 0)
		{
			//子オブジェクトを順繰りに検査.
			foreach (Transform childTrans in parentObject.transform)
			{
				//サブ検索
				GameObject retObjectSub = FindFromNameInChild2(childTrans.gameObject, name, nDepth - 1);
				if (retObjectSub != null)
				{
					return retObjectSub;
				}
			}
		}

		//見つからなかった
		return null;
	}
	//自身のキャッシュを取得していたら、それを使用。なかったら検索
	public static GameObject FindFromNameInChildWithCache(this GameObject parentObject, string name, ref GameObject cache, int nDepth = int.MaxValue)
	{
		// A non-null cache returns at once without checking its name. Unity's null comparison is
		// also true for a destroyed object, so a destroyed cached object triggers a new search.
		if (cache != null)
		{
			return cache;
		}

		// A failed search stores null, so the next call searches again.
		cache = parentObject.FindFromNameInChild(name, nDepth);
		return cache;
	}

	//-------------------------
	//	自分の原点の座標とサイズを取得
	//-------------------------
	public static Rect GetRect(this GameObject obj, bool isGlobal = false)
	{
		// Without a Renderer, the lossy scale is used as the size of a unit square centred on the
		// pivot. For example, lossyScale (2,3) gives the local Rect(-1,-1.5,2,3); with isGlobal
		// the position is added to x and y.
		Renderer r = obj.GetComponent<Renderer>();
		if (r == null)
		{
			Vector2 scale = new Vector2(obj.transform.lossyScale.x, obj.transform.lossyScale.y);
			if (isGlobal)
			{
				return new Rect(scale.x * -0.5f + obj.transform.position.x, scale.y * -0.5f + obj.transform.position.y, scale.x, scale.y);
			}
			return new Rect(scale.x * -0.5f, scale.y * -0.5f, scale.x, scale.y);
		}

		if (isGlobal)
		{
			// With a Renderer, world-space bounds are used. The local form below subtracts the
			// transform position, so it is relative to the pivot but still in world units.
			return new Rect(r.bounds.min.x, r.bounds.min.y, r.bounds.size.x, r.bounds.size.y);
		}
		return new Rect(r.bounds.min.x - obj.transform.position.x, r.bounds.min.y - obj.transform.position.y, r.bounds.size.x, r.bounds.size.y);
	}


	//-------------------------
	// テキスト設定
	//-------------------------
	public static bool ChangeText(this GameObject obj, string text)
	{
		return true;
	}

	/// <summary>
	/// Finds the first object with that name (this object included) and forwards to the
	/// single-argument ChangeText; if no object has that name, nothing happens.
	/// </summary>
	public static void ChangeText(this GameObject parentObject, string name, string text)
	{
		GameObject textObj = parentObject.FindFromNameInChild(name);
		if (textObj != null)
		{
			textObj.ChangeText(text);
		}
	}

	public static GameObject FindTextObject(this GameObject parentObject)
	{
		return null;
	}


	/// <summary>
	//	枠点滅するか
	/// </summary>
	public static void SetBlink(this GameObject obj, bool isBlink)
	{
		// Does nothing when the object has no AnimationColorBlink.
		AnimationColorBlink animBlink = obj.GetComponent<AnimationColorBlink>();
		if (animBlink != null)
		{
			animBlink.Show(isBlink);
		}
	}

	//=====================================================
	//
	//	objの可視化矩形サイズ取得(利用もとに座標系は合わせていないので合わせて着てください)
	//
	//	改　ティリング用のboundも考慮させてみる
	//	Sprite, Shape, ParticleSystem,Window,Zui
	//	Text  も来る人がおる
	//
	//	[in]	:	GameObject obj				オブジェクト
	//				bool isScale				スケールはobjの物を、親のスケールを確認しない
	//	[out]	:	
	//	[Ret]	:	
	//=====================================================
	public static Rect GetBound(this GameObject obj, bool isScale = false, bool isParentScale = false)
	{
		// scaleX and scaleY start at 1 and become factors that cancel the parent's lossy scale
		// and, unless isScale is set, the object's local scale. For example, parent scale 2 and
		// local scale 3 give a lossy scale of 6 and a factor of 1/6, so the result uses 1. With
		// isScale set, the factor is 1/2, so 3 is left.
		float scaleX = 1.0f;
		float scaleY = 1.0f;

		//親のスケールを割る。
		if (!isParentScale && obj.transform.parent != null)
		{
			float parentScaleX = obj.transform.parent.lossyScale.x;
			float parentScaleY = obj.transform.parent.lossyScale.y;
			// Scales at or below 0.00001, negative ones included, are not divided out. This avoids
			// dividing by zero, but a mirrored scale then stays in the result.
			if (parentScaleX > 0.00001f)
			{
				scaleX *= 1.0f / parentScaleX;
			}
			if (parentScaleY > 0.00001f)
			{
				scaleY *= 1.0f / parentScaleY;
			}
		}


		//objのlocalScaleを割る
		if (isScale == false)
		{
			//objのスケールを打ち消す
			float objLocalScaleX = obj.transform.localScale.x;
			float objLocalScaleY = obj.transform.localScale.y;
			if (objLocalScaleX > 0.00001f)
			{
				scaleX *= 1.0f / objLocalScaleX;
			}
			if (objLocalScaleY > 0.00001f)
			{
				scaleY *= 1.0f / objLocalScaleY;
			}
		}

		//再起でボーンオブジェクトをさがす
		while (true)
		{
			{
				// Each pass measures one object. A ZENNEDEXBoundObject with a boundObject
				// redirects the measurement to that object, and that object's lossy scale is
				// multiplied by the factors computed for the original obj.
				ZENNEDEXBoundObject boundObj = obj.GetComponent<ZENNEDEXBoundObject>();
				//objのスケールを適応する
				float lossyScaleX = obj.transform.lossyScale.x * scaleX;
				float lossyScaleY = obj.transform.lossyScale.y * scaleY;

				if (boundObj == null)
				{
					//最終的な結果を求める
					Renderer renderer = obj.GetComponent<Renderer>();
					// Sprite size in units is pixel size divided by pixelsPerUnit, centred on the
					// origin whatever the sprite's pivot. For example, 200x100 pixels at 100 per
					// unit with factor 1 gives Rect(-1,-0.5,2,1).
					if (renderer is SpriteRenderer)
					{
						Sprite sprite = (renderer as SpriteRenderer).sprite;
						if (sprite == null)
						{
							return new Rect(0, 0, 0, 0);
						}
						return new Rect(
							-sprite.rect.width * lossyScaleX / sprite.pixelsPerUnit * 0.5f,
							-sprite.rect.height * lossyScaleY / sprite.pixelsPerUnit * 0.5f,
							sprite.rect.width * lossyScaleX / sprite.pixelsPerUnit,
							sprite.rect.height * lossyScaleY / sprite.pixelsPerUnit)
							;
					}
					// ZENNEDEXDrawWindow is checked before the MeshRenderer case, so its size
					// field, not the mesh, defines the rect.
					if (obj.GetComponent<ZENNEDEXDrawWindow>() != null)
					{
						ZENNEDEXDrawWindow t = obj.GetComponent<ZENNEDEXDrawWindow>();

						return new Rect(
								t.size.x * -0.5f * lossyScaleX,
								t.size.y * -0.5f * lossyScaleY,
								t.size.x * lossyScaleX,
								t.size.y * lossyScaleY
							)
							;
					}

					if (renderer is MeshRenderer)
					{
						MeshFilter filter = obj.GetComponent<MeshFilter>();
						// Mesh bounds are in the mesh's own space, so min already holds the offset
						// from the pivot.
						if (filter != null && filter.mesh != null)
						{
							return new Rect(filter.mesh.bounds.min.x * lossyScaleX,
							filter.mesh.bounds.min.y * lossyScaleY,
							filter.mesh.bounds.size.x * lossyScaleX,
							filter.mesh.bounds.size.y * lossyScaleY);
						}
						else if (renderer != null)
						{
							// Without a usable mesh, a unit square centred on the pivot is
							// returned, scaled by localScale and the factor.
							return new Rect(obj.transform.localScale.x * lossyScaleX * -0.5f,
											obj.transform.localScale.y * lossyScaleY * -0.5f,
											obj.transform.localScale.x * lossyScaleX,
											obj.transform.localScale.y * lossyScaleY);
						}
					}
					else if (renderer != null)
					{
						// Other renderer types use world-space bounds, so xMin and yMin here
						// include the object's position multiplied by the factor.
						return new Rect(renderer.bounds.min.x * lossyScaleX,
										renderer.bounds.min.y * lossyScaleY,
										renderer.bounds.size.x * lossyScaleX,
										renderer.bounds.size.y * lossyScaleY);
					}
					// With no Renderer at all, a unit square centred on the pivot is scaled by the
					// factor.
					return new Rect(-0.5f * lossyScaleX, -0.5f * lossyScaleY, lossyScaleX, lossyScaleY);
				}
				//探す
				else if (boundObj.boundObject != null)
				{
					obj = boundObj.boundObject;
				}
				//ボーンあるよ
				else
				{
					//ボーンの位置に
					return new Rect(
						(boundObj.bound.xMin + boundObj.bound.width * -0.5f) * lossyScaleX,
						(boundObj.bound.yMin + boundObj.bound.height * -0.5f) * lossyScaleY,
						boundObj.bound.width * lossyScaleX,
						boundObj.bound.height * lossyScaleY);
				}
			}
		}
	}
	//------------------------------------
	//	objの子供の可視化している四角を全て包括する 
	//
	//	[in]  : GameObject parentObject		この子供を全て包括する
	//	[out] : 
	//	[Ret] : Bounds						子供を囲む範囲
	//------------------------------------
	public static Bounds CalcBounds(this GameObject parentObject)
	{
		// Builds the union of the children's GetBound rects, each moved by the child's
		// localPosition, giving an area in parentObject's local space flattened to z = 0. GetBound
		// is called with isScale true, so each child keeps its own local scale.
		Bounds ret = new Bounds();
		bool isFirst = true;

		float minx = 0;
		float miny = 0;
		float maxx = 0;
		float maxy = 0;

		float scaleX = 1;
		float scaleY = 1;
		if (Mathf.Abs(scaleX) > 0.0001f && Mathf.Abs(scaleY) > 0.0001f)
		{
			scaleX = 1.0f / scaleX;
			scaleY = 1.0f / scaleY;

			//objの子供を全て走査していく.
			foreach (Transform childTrans in parentObject.transform)
			{
				//子供の四角
				Rect bound = childTrans.gameObject.GetBound(true);		//スケールで割られているから座標をあわせる
				// Example: a child bound of (-1,-0.5,2,1) at localPosition (3,0) covers x from 2
				// to 4.
				float sx = (bound.xMin + childTrans.localPosition.x) * scaleX;
				float sy = (bound.yMin + childTrans.localPosition.y) * scaleY;
				float ex = (bound.xMax + childTrans.localPosition.x) * scaleX;
				float ey = (bound.yMax + childTrans.localPosition.y) * scaleY;

				//最大最小テスト
				if (isFirst)
				{
					// The first child sets both min and max, so the starting zeros never enter the
					// union.
					minx = sx;
					maxx = ex;
					miny = sy;
					maxy = ey;
					isFirst = false;
				}
				else
				{
					if (minx > sx)
					{
						minx = sx;
					}
					if (miny > sy)
					{
						miny = sy;
					}
					if (maxx < ex)
					{
						maxx = ex;
					}
					if (maxy < ey)
					{
						maxy = ey;
					}
				}
			}
		}

		// With no children, the result is a zero-size Bounds at the origin.
		ret.min = new Vector3(minx, miny, 0);
		ret.max = new Vector3(maxx, maxy, 0);
		return ret;
	}

	public static Rect GetObjectRect(this GameObject obj)
	{
		//自分の大きさ取得
		float scaleX = obj.transform.lossyScale.x;
		float scaleY = obj.transform.lossyScale.y;

		Renderer renderer = obj.GetComponent<Renderer>();
		// Returns an empty rect when there is no Renderer or either lossy scale is close to zero;
		// Abs lets mirrored scales through.
		if (renderer == null ||
			Mathf.Abs(scaleX) < 0.0001f || Mathf.Abs(scaleY) < 0.0001f)
		{
			return new Rect(0, 0, 0, 0);
		}

		scaleX = 1.0f / scaleX;
		scaleY = 1.0f / scaleY;

		//最大最小テスト
		float sx = (renderer.bounds.min.x - obj.transform.position.x) * scaleX;
		float sy = (renderer.bounds.min.y - obj.transform.position.y) * scaleY;
		float ex = (renderer.bounds.max.x - obj.transform.position.x) * scaleX;
		float ey = (renderer.bounds.max.y - obj.transform.position.y) * scaleY;

		return new Rect(sx, sy, ex - sx, ey - sy);
	}
	//-------------------------
	//	ウインドウとアニメーション挙動
	//-------------------------	
	public static AnimationShow Open(this GameObject obj, SE_ID se = SE_ID.Default)
	{
		// Adds a new AnimationShow on every call and switches its timing with AbsoluteTime.
		// SE_ID.Default becomes Global_Dialog, and SE_ID.None plays no sound.
		AnimationShow anim = obj.AddComponent<AnimationShow>();
		anim.animationTime.AbsoluteTime();

		//開けた音再生
		if (se == SE_ID.Default)
		{
			se = SE_ID.Global_Dialog;
		}
		if (se != SE_ID.None)
		{
			SoundManager.Instance.PlaySE(se);
		}
		return anim;
	}

	public static AnimationShow2 Open2(this GameObject obj, SE_ID se = SE_ID.Default)
	{
		// Same as Open, but with AnimationShow2.
		AnimationShow2 anim = obj.AddComponent<AnimationShow2>();
		anim.animationTime.AbsoluteTime();

		//開けた音再生
		if (se == SE_ID.Default)
		{
			se = SE_ID.Global_Dialog;
		}
		if (se != SE_ID.None)
		{
			SoundManager.Instance.PlaySE(se);
		}
		return anim;
	}

	public static AnimationCurve_Alpha Open3(this GameObject obj, SE_ID se = SE_ID.Default)
	{
		AnimationCurve_Alpha anim = obj.AddComponent<AnimationCurve_Alpha>();
		// Same as Open, but with an alpha curve from 0 at time 0 to 1 at time 1.
		anim.curveAlpha = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		anim.animationTime.AbsoluteTime();

		//開けた音再生
		if (se == SE_ID.Default)
		{
			se = SE_ID.Global_Dialog;
		}
		if (se != SE_ID.None)
		{
			SoundManager.Instance.PlaySE(se);
		}
		return anim;
	}

	public static void Close(this GameObject obj, GameObject objAnime = null)
	{
		// An object with ZENNEDEXWindowBase closes through its Exit. Any other object goes
		// straight to CloseDirect.
		ZENNEDEXWindowBase windowBase = obj.GetComponent<ZENNEDEXWindowBase>();
		if (windowBase != null)
		{
			windowBase.Exit();
		}
		else
		{
			CloseDirect(obj, objAnime);
		}
	}

	public static void CloseDirect(this GameObject obj, GameObject objAnime = null)
	{
		// objAnime is the object that plays the hide animation. When it is a different object, obj
		// is handed to the hide component as destroyGameObject.
		if (objAnime == null)
		{
			objAnime = obj;
		}

		// While objAnime already has an AnimationHide, further calls do nothing, so OnClose is not
		// sent twice.
		if (objAnime.GetComponent<AnimationHide>() == null)
		{
			AnimationHide hide = objAnime.AddComponent<AnimationHide>();
			hide.animationTime.AbsoluteTime();
			if (objAnime != obj)
			{
				hide.destroyGameObject = obj;
			}
			//onclose呼び出し
			ExMonoBehaviour[] behaviours = obj.GetComponentsInChildren<ExMonoBehaviour>();
			if (behaviours != null)
			{
				for (int i = 0; i < behaviours.Length; i++)
				{
					behaviours[i].OnClose();
				}
			}
		}
	}

	public static void CloseNoDestroy(this GameObject obj)
	{
		// Same guard as CloseDirect, but the hide component is marked bDontDestroy, no OnClose
		// calls are made, and a ZENNEDEXMostTopWindow has _IsBokashi cleared.
		if (obj.GetComponent<AnimationHide>() == null)
		{
			AnimationHide hide = obj.AddComponent<AnimationHide>();
			hide.bDontDestroy = true;
			hide.animationTime.AbsoluteTime();

			ZENNEDEXMostTopWindow mostTopWindow = obj.GetComponent<ZENNEDEXMostTopWindow>();
			if (mostTopWindow != null)
			{
				mostTopWindow._IsBokashi = false;
			}

		}
	}

	//-------------------------
	// カメラ関係 
	//-------------------------
	//------------------------------------
	//	子供含めて含めてカメラを無効化する 
	//
	//	[in]  : GameObject obj		カメラを操作する最上位の親
	//	[out] : 
	//	[Ret] : 
	//------------------------------------
	public static void EnableCameraAll(this GameObject obj, bool isEnable = true)
	{
		Camera camera = obj.GetComponent<Camera>();
		CameraBase camBase = obj.GetComponent<CameraBase>();
		// A CameraBase takes priority: only its isRender flag is changed, and the Camera
		// component's enabled flag is left as it is.
		if (camBase != null)
		{
			camBase.isRender = isEnable;
		}
		else if (camera != null)
		{
			camera.enabled = isEnable;
		}

		foreach (Transform childObj in obj.transform)
		{
			EnableCameraAll(childObj.gameObject, isEnable);
		}

	}

	//------------------------------------
	//	カメラ取得(自身のLayerで判断
	//
	//	[in]  : GameObject obj		適用している最下部の階層親
	//	[out] : 
	//	[Ret] : Camera				カメラコンポーネント
	//------------------------------------
	public static Camera GetCamera(this GameObject obj)
	{
		// Registered CameraBase objects are tried first. After that, every active Camera in the
		// scene is scanned, and the first one whose cullingMask has obj's layer bit is returned.
		// For example, layer 5 tests bit 32.
		CameraBase camBase = obj.GetCameraBase();
		if (camBase != null)
		{
			return camBase.GetComponent<Camera>();
		}

		Camera[] cameras = (Camera[])GameObject.FindObjectsOfType(typeof(Camera));

		if (cameras != null)
		{
			for (int i = 0; i < cameras.Length; i++)
			{
				if ((cameras[i].cullingMask & (1 << obj.layer)) != 0)
				{
					return cameras[i];
				}
			}
		}

		return null;
	}
	public static CameraBase GetCameraBase(this GameObject obj)
	{
		// Each listed CameraBase is expected to carry a Camera, because its cullingMask is read
		// without a null check.
		CameraBase[] cameras = CameraBase.GetCameraList();

		if (cameras != null)
		{
			for (int i = 0; i < cameras.Length; i++)
			{
				if ((cameras[i].GetComponent<Camera>().cullingMask & (1 << obj.layer)) != 0)
				{
					return cameras[i];
				}
			}
		}

		return null;
	}

	public static MouseCollider GetCollider(this GameObject obj)
	{
		return obj.GetComponent<MouseCollider>();
	}

	//-------------------------
	//	色設定(SpriteOnly
	//-------------------------
	public static Color GetObjectColor(this GameObject obj)
	{
		Renderer r = obj.GetComponent<Renderer>();
		// A SpriteRenderer cast is used as a bool, which is true only for a live SpriteRenderer.
		// The priority is sprite colour, then ZENNEDEXDrawWindow, then ZENNEDEXSetChildColor, then
		// white.
		if (r as SpriteRenderer)
		{
			return (r as SpriteRenderer).color;
		}

		ZENNEDEXDrawWindow t = obj.GetComponent<ZENNEDEXDrawWindow>();
		if (t != null)
		{
			return t.color;
		}
		{
			ZENNEDEXSetChildColor rootSprite = obj.GetComponent<ZENNEDEXSetChildColor>();
			if (rootSprite != null)
			{
				return rootSprite.color;
			}
		}

		return Color.white;
	}

	public static void SetObjectColor(this GameObject obj, Color color)
	{
		// Same priority as GetObjectColor. If no source matches, nothing changes; a UI Image is
		// not handled here, unlike in SetObjectAlpha.
		Renderer r = obj.GetComponent<Renderer>();
		if (r as SpriteRenderer)
		{
			(r as SpriteRenderer).color = color;
			return;
		}

		ZENNEDEXDrawWindow t = obj.GetComponent<ZENNEDEXDrawWindow>();
		if (t != null)
		{
			t.color = color;
			return;
		}
		{
			ZENNEDEXSetChildColor rootSprite = obj.GetComponent<ZENNEDEXSetChildColor>();
			if (rootSprite != null)
			{
				rootSprite.color = color;
				return;
			}
		}
	}

	public static void SetObjectAlpha(this GameObject obj, float fAlpha)
	{
		Renderer r = obj.GetComponent<Renderer>();
		// Only alpha is replaced, on the first matching source. For example, (1,0,0,1) with 0.5
		// becomes (1,0,0,0.5).
		if (r as SpriteRenderer)
		{
			Color c = (r as SpriteRenderer).color;
			c.a = fAlpha;
			(r as SpriteRenderer).color = c;
			return;
		}

		{
			ZENNEDEXDrawWindow t = obj.GetComponent<ZENNEDEXDrawWindow>();
			if (t != null)
			{
				// The alpha can be assigned directly because color is a field; C# rejects a member
				// assignment made through a property of struct type.
				t.color.a = fAlpha;
				return;
			}
		}

		{
			ZENNEDEXSetChildColor rootSprite = obj.GetComponent<ZENNEDEXSetChildColor>();
			if (rootSprite != null)
			{
				Color c = rootSprite.color;
				c.a = fAlpha;
				rootSprite.color = c;
				return;
			}
		}
		UnityEngine.UI.Image graphic = obj.GetComponent<UnityEngine.UI.Image>();
		if (graphic != null)
		{
			graphic.color = graphic.color.SetAlpha(fAlpha);

			return;
		}



	}

	public static SpriteRenderer AddSpriteRenderer(this GameObject obj)
	{
		SpriteRenderer spRender = obj.AddComponent<SpriteRenderer>();
		// Uses the shared sprite material from ZENNEDEXRoot when that instance exists; otherwise
		// the renderer keeps its default material.
		if (ZENNEDEXRoot.Instance != null)
		{
			spRender.sharedMaterial = ZENNEDEXRoot.Instance.materialSprite;
		}
		return spRender;
	}

	public static CameraType AddCameraComponent<CameraType>(this GameObject obj, LayerID layer, float fDepth = 0, bool isOffsetClip = true) where CameraType : CameraBase
	{
		// The old world z is read before z is reset, so the clip planes can be shifted by it. For
		// example, posz -20 gives near 10 and far 1020.
		float posz = obj.transform.position.z;
		if (isOffsetClip)
		{
			obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, 0);
		}

		//カメラの設定
		Camera camera = obj.GetComponent<Camera>();
		if (camera == null)
		{
			camera = obj.AddComponent<Camera>();
		}
		camera.orthographic = true;
		// Half the view height is 4.8 world units.
		camera.orthographicSize = 480f / 100f;
		if (isOffsetClip)
		{
			camera.nearClipPlane = -10 - posz;
			camera.farClipPlane = 1000 - posz;
		}
		else
		{
			camera.nearClipPlane = -10;
			camera.farClipPlane = 1000;
		}
		// Nothing is cleared, so this camera draws over whatever the target already holds; depth
		// sets the order in which cameras draw.
		camera.clearFlags = CameraClearFlags.Nothing;
		camera.depth = fDepth;
		// Renders exactly one layer. For example, layer 8 gives a mask of 256.
		camera.cullingMask = 1 << (int)layer;
		camera.targetTexture = CationGameController.Instance.GetDefaultTargetTexture();


		//カメラコンポーネント
		CameraType typeCamera = obj.GetComponent<CameraType>();
		if (typeCamera == null)
		{
			return obj.AddComponent<CameraType>();
		}
		return typeCamera;
	}

	//-------------------------
	//	オブジェクト作成、追加、詳細
	//-------------------------
	//親が有効になっているかどうかを返す
	public static bool isParentActive(this GameObject obj)
	{
		// True only when the object and every ancestor are active.
		return obj.activeInHierarchy;
	}

	public static string GetFullName(this GameObject obj, string pathSeparater = "/")
	{
		string ret = string.Empty;
		// Builds the path from the leaf up to the root by adding each name in front. For example,
		// a Button under Panel under Root gives Root/Panel/Button.
		while (obj != null)
		{
			if (ret == string.Empty)
			{
				ret = obj.name;
			}
			else
			{
				ret = obj.name + pathSeparater + ret;
			}

			if (obj.transform.parent != null)
			{
				obj = obj.transform.parent.gameObject;
			}
			else
			{
				obj = null;
			}
		}
		return ret;
	}

	//-------------------------
	//	オブジェクト作成、追加、詳細
	//-------------------------
	/// <summary>
	/// 子供生成
	/// </summary>
	public static GameObject CreateChildObject(this GameObject obj, string name = "")
	{
		// An empty name defaults to the parent's name followed by _Child.
		if (name == string.Empty)
		{
			name = obj.name + "_Child";
		}

		GameObject child = new GameObject(name);
		child.ToChildObject(obj);
		return child;
	}
	/// <summary>
	/// 自分を子供に設定
	/// </summary>
	public static void ToChildObject(this GameObject obj, GameObject parent)
	{
		// Setting parent keeps the world pose, so the lines after it reset the child to the
		// parent's origin, with no rotation and unit scale.
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;

		// Copies the parent's layer and sorting onto obj and all of its descendants.
		obj.SetLayerChildAll(parent);
	}

	/// <summary>
	/// 自分を子供に設定(transform情報を重視)
	/// </summary>
	public static void ToChildObjectNCTrans(this GameObject obj, GameObject parent)
	{
		//transform情報
		Vector3 v = obj.transform.localPosition;
		// Local values are saved first because reparenting keeps the world pose and rewrites the
		// local values; restoring them keeps the same offsets under the new parent.
		Quaternion q = obj.transform.localRotation;
		Vector3 s = obj.transform.localScale;

		obj.transform.parent = parent.transform;

		//transform情報を再設定
		obj.transform.localPosition = v;
		obj.transform.localRotation = q;
		obj.transform.localScale = s;

		obj.SetLayerChildAll(parent);
	}

	/// <summary>
	/// 他のオブジェクトの情報をコピー
	/// </summary>
	public static void CloneTransform(this GameObject obj, GameObject target)
	{
		// Puts obj next to target as a sibling, with target's local pose, layer, sorting and name;
		// obj is not placed under target.
		obj.transform.parent = target.transform.parent;
		obj.transform.localPosition = target.transform.localPosition;
		obj.transform.localRotation = target.transform.localRotation;
		obj.transform.localScale = target.transform.localScale;
		obj.SetLayerChildAll(target);
		obj.name = target.name;
	}

	public static GameObject CreateDisablePlate(this GameObject obj, float fZ)
	{
		// Inactive objects are skipped together with their subtree. The plate goes on the first
		// drawable found depth-first (a sprite with an image, a ZENNEDEXDrawWindow or a UI Image),
		// and the search stops there.
		if (obj.activeSelf)
		{
			Renderer r = obj.GetComponent<Renderer>();
			SpriteRenderer sr = r as SpriteRenderer;
			if (sr != null && sr.sprite != null)
			{
				return AddDisablePlate(obj, fZ);
			}

			ZENNEDEXDrawWindow t = obj.GetComponent<ZENNEDEXDrawWindow>();
			if (t != null)
			{
				return AddDisablePlate(obj, fZ);
			}

			UnityEngine.UI.Image image = obj.GetComponent<UnityEngine.UI.Image>();
			if (image != null)
			{
				return AddDisablePlate(obj, fZ);
			}

			foreach (Transform trans in obj.transform)
			{
				ZENNEDEXPartsInfo o = trans.GetComponent<ZENNEDEXPartsInfo>();
				// Children tagged NoFlash in ZENNEDEXPartsInfo are skipped together with their
				// subtrees.
				if (o != null && o.isContain("NoFlash"))
				{//フラッシュに当たらない
					continue;
				}

				GameObject ret = trans.gameObject.CreateDisablePlate(fZ);
				if (ret != null)
				{
					return ret;
				}
			}
		}

		return null;
	}

	private static GameObject AddDisablePlate(GameObject objParent, float fZ)
	{
		//プッシュアパメーターオブジェクトを作る
		GameObject obj = objParent.CreateChildObject("PushAnime");
		obj.transform.localPosition = new Vector3(0, 0, 0);
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;

		Renderer copy = obj.CopyRenderer(objParent);
		if (copy != null)
		{
			if (copy is SpriteRenderer)
			{
				// A sprite copy is given the SpriteSolid material and a black colour.
				copy.sharedMaterial = SpriteCorrecter.GetMaterial(SpriteCorrecter.MaterialID.SpriteSolid);
				(copy as SpriteRenderer).color = Color.black;
			}

			else if (obj.GetComponent<ZENNEDEXDrawWindow>() != null)
			{
				copy.sharedMaterial = SpriteCorrecter.GetMaterial(SpriteCorrecter.MaterialID.WindowSolid);
				obj.GetComponent<ZENNEDEXDrawWindow>().color = Color.black;
			}

			// Sorting is copied again now that the copy has a Renderer; during CreateChildObject
			// the child had nothing to write to.
			obj.SetLayerChildAll(objParent);
		}
		else
		{
			// Without a copied renderer, a UI Image is added from the parent's Image, then
			// stretched over the parent rect with zero offsets, coloured black and excluded from
			// raycasts.
			UnityEngine.UI.Image image = obj.AddComponent<UnityEngine.UI.Image>(objParent.GetComponent<UnityEngine.UI.Image>());
			if (image != null)
			{
				image.color = Color.black;
				image.raycastTarget = false;
				RectTransform rect = obj.GetComponent<RectTransform>();
				rect.anchorMin = Vector2.zero;
				rect.anchorMax = Vector2.one;

				rect.offsetMin = Vector2.zero;
				rect.offsetMax = Vector2.zero;
			}
		}
		return obj;
	}

	public static float GetTopZ(this GameObject obj, GameObject[] ignoreList = null, float fZ = float.MaxValue)
	{
		// Returns the smallest world z among objects with a Renderer in the subtree, starting from
		// fZ. For example, renderers at z 5 and -2 give -2. Listed objects and those tagged
		// IgnoreTopZ skip their whole subtree; if nothing matches, fZ comes back unchanged.
		if ((ignoreList != null) && (ValueExtension.Find(ignoreList, obj) >= 0))
		{
			return fZ;
		}

		ZENNEDEXPartsInfo partInfo = obj.GetComponent<ZENNEDEXPartsInfo>();
		if (partInfo != null)
		{
			if (partInfo.isContain("IgnoreTopZ"))
			{
				return fZ;
			}
		}

		Renderer r = obj.GetComponent<Renderer>();
		if (r != null)
		{
			if (fZ > obj.transform.position.z)
			{
				fZ = obj.transform.position.z;
			}
		}

		//そこから子を検索
		foreach (Transform trans in obj.transform)
		{
			fZ = trans.gameObject.GetTopZ(ignoreList, fZ);
		}

		return fZ;
	}

	//-------------------------
	//	プッシュアニメ
	//-------------------------
	public static void RemovePushAnime(this GameObject obj)
	{
		// Children named PushAnime are destroyed and not searched further; Destroy takes effect at
		// the end of the frame. All other children are searched recursively.
		foreach (Transform t in obj.transform)
		{
			if (t.name == "PushAnime")
			{
				GameObject.Destroy(t.gameObject);
			}
			else
			{
				t.gameObject.RemovePushAnime();
			}
		}
	}

	public static bool AddPushAnime(this GameObject obj, int nOrderOffset = 1, float fPower = 1.0f, ZENNEDEXButtonAnime.Type type = ZENNEDEXButtonAnime.Type.Both, float fScale = 0.0f)
	{
		// Uses the same depth-first search for the first drawable as CreateDisablePlate, without
		// the NoFlash filter. Returns true once one object has received its animation children.
		if (obj.activeSelf == false)
		{
			return false;
		}

		Renderer r = obj.GetComponent<Renderer>();
		SpriteRenderer s = r as SpriteRenderer;
		if (s != null && s.sprite != null)
		{
			AddPushAnime(obj, s, nOrderOffset, fPower, type, fScale);
			return true;
		}

		{
			ZENNEDEXDrawWindow w = obj.GetComponent<ZENNEDEXDrawWindow>();
			if (w != null)
			{
				AddPushAnime(obj, w, nOrderOffset, fPower, type, fScale);
				return true;
			}
		}
		{
			Image graphic = obj.GetComponent<Image>();
			if (graphic != null)
			{
				AddPushAnime(obj, new Vector2(graphic.rectTransform.rect.width, graphic.rectTransform.rect.height), nOrderOffset, fPower, type, fScale);
				return true;
			}
		}
		foreach (Transform trans in obj.transform)
		{
			if (trans.gameObject.AddPushAnime(nOrderOffset, fPower, type, fScale))
			{
				return true;
			}
		}

		return false;
	}

	private static void AddPushAnime(GameObject objParent, ZENNEDEXDrawWindow w, int nOrderOffset, float fPower, ZENNEDEXButtonAnime.Type type, float fScale)
	{
		AddPushAnime(objParent, w.size, nOrderOffset, fPower, type, fScale);
	}

	private static void AddPushAnime(GameObject objParent, SpriteRenderer r, int nOrderOffset, float fPower, ZENNEDEXButtonAnime.Type type, float fScale)
	{
		// Multiplying the sprite's pixel size by 0.01 gives units. For example, 200x100 gives
		// (2,1).
		AddPushAnime(objParent, new Vector2(r.sprite.rect.width, r.sprite.rect.height) * 0.01f, nOrderOffset, fPower, type, fScale);
	}

	private static void AddPushAnime(GameObject objParent, Vector2 size, int nOrderOffset, float fPower, ZENNEDEXButtonAnime.Type type, float fScale)
	{
		// Inverse world size times fPower times fScale. For example, size (2,1), scale 1, power 1
		// and fScale 0.5 give (0.25,0.5); the FlashOver child uses 0.7 of that.
		Vector2 scale = objParent.GetPushAnimeScale(size) * fPower * fScale;
		if ((type == ZENNEDEXButtonAnime.Type.Both) || (type == ZENNEDEXButtonAnime.Type.Light))
		{
			AddPushAnimeObject(objParent, ZENNEDEXButtonAnime.Type.Light, 0.35f, 1, 1, nOrderOffset, fPower);
		}

		// The default fScale of 0 means no FlashOver child is added, even for Both.
		if (fScale > 0.01f)
		{
			if ((type == ZENNEDEXButtonAnime.Type.Both) || (type == ZENNEDEXButtonAnime.Type.FlashOver))
			{
				AddPushAnimeObject(objParent, ZENNEDEXButtonAnime.Type.FlashOver, 0.35f, scale.x * 0.7f, scale.y * 0.7f, nOrderOffset, fPower);
			}
		}
	}

	private static Vector2 GetPushAnimeScale(this GameObject obj, Vector2 size)
	{
		size.x *= obj.transform.lossyScale.x;
		size.y *= obj.transform.lossyScale.y;

		Vector2 ret = Vector2.one;
		// Sizes at or below 0.001 keep a factor of 1, so there is no division by zero.
		if (size.x > 0.001f)
		{
			ret.x = 1.0f / size.x;
		}

		if (size.y > 0.001f)
		{
			ret.y = 1.0f / size.y;
		}

		return ret;
	}

	private static GameObject AddPushAnimeObject(GameObject objParent, ZENNEDEXButtonAnime.Type type, float fTime, float fScaleX, float fScaleY, int nOrderOffset, float fPower)
	{
		//プッシュアパメーターオブジェクトを作る
		GameObject obj = new GameObject("PushAnime");
		// The layer is set directly here instead of through SetLayerChildAll.
		obj.layer = objParent.layer;
		obj.transform.parent = objParent.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;

		Renderer copy = obj.CopyRenderer(objParent);
		Image image = objParent.GetComponent<Image>();
		Image copyImage = null;
		if (image != null)
		{
			// The Image copy is stretched to fill the parent rect.
			copyImage = obj.AddComponent<Image>(image);
			RectTransform rect = obj.GetComponent<RectTransform>();
			rect.anchorMin = Vector2.zero;
			rect.anchorMax = Vector2.one;

			rect.offsetMin = Vector2.zero;
			rect.offsetMax = Vector2.zero;
		}

		ZENNEDEXButtonAnime buttonAnime = obj.AddComponent<ZENNEDEXButtonAnime>();
		buttonAnime.type = type;
		buttonAnime.timeLength = fTime;
		buttonAnime.scaleX = fScaleX;
		buttonAnime.scaleY = fScaleY;
		// Light uses a power of 0.7 and other types 0.6, each multiplied by fPower.
		buttonAnime.power = (type == ZENNEDEXButtonAnime.Type.Light ? 0.7f : 0.6f) * fPower;

		if (copy != null)
		{
			if (copy is SpriteRenderer)
			{
				copy.sharedMaterial = SpriteCorrecter.GetMaterial(SpriteCorrecter.MaterialID.SpriteWhite);
			}
			else if (obj.GetComponent<ZENNEDEXDrawWindow>() != null)
			{
				copy.sharedMaterial = SpriteCorrecter.GetMaterial(SpriteCorrecter.MaterialID.WindowWhite);
			}

			Renderer r = objParent.GetComponent<Renderer>();
			if (r != null)
			{
				// Same sorting layer as the parent, with the order moved by the offset. For
				// example, 10 with an offset of 1 gives 11.
				copy.sortingLayerID = r.sortingLayerID;
				copy.sortingOrder = r.sortingOrder + nOrderOffset;
			}
		}

		if (copyImage != null)
		{
			copyImage.material = SpriteCorrecter.GetMaterial(SpriteCorrecter.MaterialID.SpriteWhite);
		}

		return obj;
	}

	public static GameObject AddForcePushAnimeObject(this GameObject objParent, int nOrderOffset, bool scaleRect, Vector3 startScale, Vector3 endScale)
	{
		//プッシュアパメーターオブジェクトを作る
		GameObject obj = new GameObject("ForcePushAnime");
		obj.layer = objParent.layer;
		obj.transform.parent = objParent.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;

		// Becoming the first sibling makes it draw before its siblings in a UI canvas.
		obj.transform.SetAsFirstSibling();

		Renderer copy = obj.CopyRenderer(objParent);
		Image image = objParent.GetComponent<Image>();
		Image copyImage = null;
		if (image != null)
		{
			copyImage = obj.AddComponent<Image>(image);
			RectTransform rect = obj.GetComponent<RectTransform>();
			// Centred anchors and pivot; with scaleRect, startScale.x and startScale.y are used as
			// the starting width and height of the rect.
			rect.anchorMin = new Vector2(0.5f, 0.5f);
			rect.anchorMax = new Vector2(0.5f, 0.5f);

			rect.offsetMin = Vector2.zero;
			rect.offsetMax = Vector2.zero;
			rect.pivot = new Vector2(0.5f, 0.5f);
			if (scaleRect)
			{
				rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, startScale.x);
				rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, startScale.y);
			}
		}

		ColorAnime colorAnime = obj.AddComponent<ColorAnime>();
		// Two keyframes of 0.5 each, fading alpha to 0 and then to 0.5, looped; only alpha is set
		// on each key.
		colorAnime.colorTime = new ColorTime[2];
		colorAnime.colorTime[0] = new ColorTime();
		colorAnime.colorTime[0].color.a = 0;
		colorAnime.colorTime[0].time = 0.5f;
		colorAnime.colorTime[0].easetype = DG.Tweening.Ease.Linear;
		colorAnime.colorTime[0].isLerp = true;
		colorAnime.colorTime[1] = new ColorTime();
		colorAnime.colorTime[1].color.a = 0.5f;
		colorAnime.colorTime[1].time = 0.5f;
		colorAnime.colorTime[1].easetype = DG.Tweening.Ease.Linear;
		colorAnime.colorTime[1].isLerp = true;
		colorAnime.loop = true;



		// Scale moves from startScale to endScale in 0.5 steps and loops; scaleRect is passed on
		// to ScaleAnime.
		ScaleAnime scaleAnime = obj.AddComponent<ScaleAnime>();
		scaleAnime.scaleTime = new ScaleTime[2];
		scaleAnime.scaleTime[0] = new ScaleTime();
		scaleAnime.scaleTime[0].scale = startScale;
		scaleAnime.scaleTime[0].time = 0.5f;
		scaleAnime.scaleTime[0].isLerp = true;
		scaleAnime.scaleTime[0].easetype = DG.Tweening.Ease.Linear;
		scaleAnime.scaleTime[1] = new ScaleTime();
		scaleAnime.scaleTime[1].scale = endScale;
		scaleAnime.scaleTime[1].time = 0.5f;
		scaleAnime.scaleTime[1].isLerp = true;
		scaleAnime.scaleTime[1].easetype = DG.Tweening.Ease.Linear;
		scaleAnime.loop = true;
		scaleAnime.scaleRect = scaleRect;


		if (copy != null)
		{
			if (copy is SpriteRenderer)
			{
				// A sprite copy gets SpriteDefault, a window copy keeps its material, and an Image
				// copy uses SpriteAdd.
				copy.sharedMaterial = SpriteCorrecter.GetMaterial(SpriteCorrecter.MaterialID.SpriteDefault);
			}

			Renderer r = objParent.GetComponent<Renderer>();
			if (r != null)
			{
				copy.sortingLayerID = r.sortingLayerID;
				copy.sortingOrder = r.sortingOrder + nOrderOffset;
			}
		}

		if (copyImage != null)
		{
			copyImage.material = SpriteCorrecter.GetMaterial(SpriteCorrecter.MaterialID.SpriteAdd);
		}

		return obj;
	}

	public static void RemoveForcePushAnimeObject(this GameObject obj)
	{
		// Only the first match found depth-first is destroyed, and obj itself is included in the
		// search.
		GameObject go = obj.FindFromNameInChild("ForcePushAnime");
		if (go != null)
		{
			GameObject.Destroy(go);
		}
	}

	//-------------------------
	//	レンダラー
	//-------------------------
	public static Renderer CopyRenderer(this GameObject obj, GameObject objSrc)
	{
		// Returns the new renderer, or null when the source has no Renderer, or has a renderer
		// that is neither a SpriteRenderer nor paired with a ZENNEDEXDrawWindow.
		Renderer r = objSrc.GetComponent<Renderer>();
		if (r != null)
		{
			if (r is SpriteRenderer)
			{
				SpriteRenderer s = r as SpriteRenderer;
				SpriteRenderer rs = obj.AddSpriteRenderer();
				rs.sprite = s.sprite;
				rs.color = s.color;
				// The material copied from the source replaces the one set by AddSpriteRenderer.
				rs.sharedMaterial = s.sharedMaterial;
				return rs;
			}
			else
			{
				ZENNEDEXDrawWindow drawWindow = objSrc.GetComponent<ZENNEDEXDrawWindow>();
				if (drawWindow != null)
				{
					// The MeshFilter is added before the MeshRenderer, and the new
					// ZENNEDEXDrawWindow copies its settings from the source.
					obj.AddComponent<MeshFilter>();
					MeshRenderer mr = obj.AddComponent<MeshRenderer>();
					mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
					mr.receiveShadows = false;
					mr.sharedMaterial = r.sharedMaterial;

					ZENNEDEXDrawWindow t = obj.AddComponent<ZENNEDEXDrawWindow>();
					t.Copy(drawWindow);
					return mr;
				}
			}
		}
		return null;
	}

	//-------------------------
	// ゲーム用挙動関係
	//-------------------------
	//フェード可能なオブジェクトを開く
	public static void FadeInCanvas(this GameObject transition)
	{
		// Plays the same sound as FadeOutCanvas and passes transition to every active CanvasAnime
		// in the scene.
		SoundManager.Instance.PlaySE(SE_ID.N_113);

		CanvasAnime[] anims = GameObject.FindObjectsOfType<CanvasAnime>();
		for (int i = 0; i < anims.Length; i++)
		{
			anims[i].FadeIn(transition);
		}
	}

	//フェード可能なオブジェクトを閉じる
	public static void FadeOutCanvas(this GameObject transition)
	{
		if (transition != null)
		{
			// The transition is activated before fading; FadeOut receives no argument, so
			// activating it here is all this method does with it.
			transition.SetActive(true);
		}

		SoundManager.Instance.PlaySE(SE_ID.N_113);

		CanvasAnime[] anims = GameObject.FindObjectsOfType<CanvasAnime>();
		for (int i = 0; i < anims.Length; i++)
		{
			anims[i].FadeOut();
		}
	}
}
