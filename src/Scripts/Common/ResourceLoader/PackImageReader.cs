/*
 * Loads several sprite images, packs them into one atlas texture and serves the sprites cut from
 * it out of memory. A caller fills a PackedSpriteInfo with IDs and passes it to
 * PackedSpriteCreate, which starts a coroutine holding a ticket number. Tickets run one at a time,
 * and a waiting ticket finishes without work once a newer request exists. The running ticket loads
 * each image through the base loader, packs the textures and slices one sprite per loaded ID back
 * out of the atlas. While any request is outstanding, Get withholds single loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class PackImageReader : SpriteImageReader 
{
	/// <summary>
	/// The finish counter starts one ahead of the request counter, so this turns true as soon as a
	/// request is queued and false again once every queued ticket has advanced the finish counter.
	/// </summary>
	public bool isCreatingPackedImage { get{ return (nCreatePackedImageCountFinish - nCreatePackedImageCount) <= 0; } }

	public PackImageReader() : base(){
	}

	Texture2D		texAll = null;

	volatile int nCreatePackedImageCount = 0;
	Dictionary<int,Sprite> packedSpriteList = new Dictionary<int, Sprite>();

	/// <summary>
	/// Builds the packed textures into a 4096x4096 texture by default.
	/// </summary>
	protected virtual Texture2D CreatePackedTexture(){
		return new Texture2D(4096,4096);
	}

	/// <summary>
	/// PackedSpriteInfo is the handle callers hold; only the private subclass can read the IDs or
	/// set progress.
	/// </summary>
	public class PackedSpriteInfo{
		protected float							__progress;
		protected List<int>				__ids = new List<int>();

		public	volatile bool					isFinish;

		public PackedSpriteInfo(){
			isFinish	=	false;
			__progress	=	0.0f;
		}

		public float progress{
			get{
				return isFinish ? 1.0f : __progress;
			}
		}

		public void Add(int nID){
			if(!__ids.Exists(delegate(int x){return x == nID;})){
				__ids.Add(nID);
			}
		}

		public IEnumerator WaitFinish(){
			while(!isFinish)
				yield return null;
		}
	}

	class __PackedSpriteInfo : PackedSpriteInfo{
		public __PackedSpriteInfo(){}

		public List<int> ids { get{ return __ids; } }
		public void SetProgress(float fProgress){
			__progress = fProgress;
		}
	}

	public PackedSpriteInfo CreatePackedSpriteInfo(){
		return new __PackedSpriteInfo();
	}

	/// <summary>
	/// This is the ticket number allowed to run next; it starts at 1 to match the first ticket
	/// PackedSpriteCreate hands out.
	/// </summary>
	volatile int nCreatePackedImageCountFinish = 1;
	object lockObjectCreatePackedImageCount = new object();

	public void PackedSpriteCreate(PackedSpriteInfo info){
		lock(lockObjectCreatePackedImageCount){
			nCreatePackedImageCount++;
			// The ticket is taken and the coroutine started under the lock, so each coroutine gets
			// a distinct number.
			StartCoroutine(PackedSpriteCreateFinishInside(nCreatePackedImageCount,info as __PackedSpriteInfo));
		}
	}

	IEnumerator PackedSpriteCreateFinishInside(int nCount,__PackedSpriteInfo info){

		// A waiting ticket gives up as soon as a newer one is queued, but still bumps the finish
		// counter. For example, if tickets 2 and 3 queue while ticket 1 runs, ticket 2 ends
		// unbuilt and ticket 3 builds after ticket 1.
		while(nCreatePackedImageCountFinish != nCount){
			if(nCreatePackedImageCount != nCount){
				nCreatePackedImageCountFinish++;
				info.isFinish = true;
				yield break;
			}

			yield return null;
		}

		// If every requested ID is already in the current atlas, nothing is rebuilt.
		bool isNeedCreate = false;
		for(int i = 0;i < info.ids.Count;++i){
			if(!packedSpriteList.ContainsKey(info.ids[i])){
				isNeedCreate = true;
				break;
			}
		}

		if(!isNeedCreate){
			nCreatePackedImageCountFinish++;
			info.isFinish = true;
			yield break;
		}


		List<Texture2D>	texs = new List<Texture2D>();
		List<int>		idsResult = new List<int>();

		// Progress weights are 1 per image plus 5 for packing, and the extra 0.3 keeps the value
		// below 1 until isFinish. With 4 IDs the total is 9.3, so progress is about 0.43 after
		// loading and 0.97 after packing.
		float fTotalRate = 1.0f * info.ids.Count + 5.0f + 0.3f;
		float fProgress = 0.0f;

		// Only one atlas is kept, so sprites from the previous pack are dropped here.
		texAll = null;
		packedSpriteList.Clear();

		for(int i = 0;i < info.ids.Count;++i){
			// GetInside is used because the overridden Get would return an empty handle while this
			// pack is running.
			ResourceReadAsync a = GetInside(info.ids[i]);

			yield return StartCoroutine(WaitForReadEnd(a));

			Texture2D tex = a.resource != null ? a.resource.texture : null;
			if(tex != null){
				texs.Add(tex);
				idsResult.Add(info.ids[i]);
			}

			fProgress++;
			info.SetProgress(fProgress / fTotalRate);
		}

		if(texs.Count > 0){
			texAll = CreatePackedTexture();
			// PackTextures places the images with 2 pixels of padding and returns normalized 0–1
			// rects, which is why the rects are multiplied by the atlas size below.
			Rect[] rects = texAll.PackTextures(texs.ToArray(),2);
			// Uploads the texture without updating mipmaps and makes it no longer readable from
			// script.
			texAll.Apply(false,true);

			fProgress += 5.0f;
			info.SetProgress(fProgress / fTotalRate);

			// idsResult holds only the IDs whose texture loaded, so its indices line up with texs
			// and rects.
			for(int i = 0;i < idsResult.Count;++i){
				Sprite t = Sprite.Create(texAll,new Rect(texAll.width * rects[i].xMin,texAll.height * rects[i].yMin,texAll.width * rects[i].width,texAll.height * rects[i].height),GetPivot(idsResult[i]));
				packedSpriteList.Add(idsResult[i],t);
			}
			texs.Clear();
		}
		Resources.UnloadUnusedAssets();

		info.isFinish = true;
		nCreatePackedImageCountFinish++;
	}

	/// <summary>
	/// A packed sprite is returned as an already finished handle. During packing, a new handle not
	/// linked to any load is returned, and otherwise the normal cached load runs.
	/// </summary>
	public override ResourceReadAsync Get(int nID){
		ResourceReadAsync a;
		if(packedSpriteList.ContainsKey(nID)){
			a = new ResourceReadAsync();
			a.resource = packedSpriteList[nID];
			a.isFinish = true;
			return a;
		}else if(isCreatingPackedImage){
			return new ResourceReadAsync();
		}

		a = base.Get(nID);
		return a;
	}


}
