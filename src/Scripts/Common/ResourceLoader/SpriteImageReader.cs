/*
 * Turns a loaded Texture2D into a Sprite that covers the whole texture. Pixels-per-unit is scaled
 * when the loaded width differs from the original width reported for the ID. On release, only the
 * Sprite objects of bundle-loaded entries are destroyed.
 */
using UnityEngine;
using System.Collections;

public abstract class SpriteImageReader : ResourceManager<Texture2D,Sprite>
{
	protected SpriteImageReader() : base(){
	}

	protected virtual Vector2 GetPivot(int nID){
		return new Vector2(0.5f,0.5f);
	}


	protected virtual int GetOriginalTextureWX(Texture2D tex,int nID){
		return tex.width;
	}

	protected virtual Rect GetSpriteRect(Texture2D tex,int nID){
		int nOriginalWX = GetOriginalTextureWX(tex,nID);
		float fRateWX = (float)nOriginalWX / tex.width;
		return new Rect(0,0,tex.width * fRateWX,tex.height * fRateWX);
	}

	protected override IEnumerator CreateResource(Texture2D tex, int nID,CreateResourceResult result,bool isAssetBundle)
	{
		if(tex != null){
			Rect rect = GetSpriteRect(tex,nID);
			int nOriginalWX = GetOriginalTextureWX(tex,nID);
			// With an original width of 512 and a loaded width of 256, GetSpriteRect doubles the
			// rect and this halves it back. The sprite gets pixels-per-unit 50, so it keeps its
			// world size.
			float fRateWX = (float)tex.width / (float)nOriginalWX;
			if(nOriginalWX != tex.width){
				rect = new Rect(rect.xMin*fRateWX,rect.yMin*fRateWX,rect.width*fRateWX,rect.height*fRateWX);
			}

			result.resource = Sprite.Create(tex,rect,GetPivot(nID),100.0f * fRateWX);
		}

		result.isAssetBundle = isAssetBundle;
		yield break;
	}

	protected override bool ReleaseRequest(int nID,Sprite resource,bool isAssetBundle){
		if(resource != null){
			// Entries loaded through Resources are left alone.
			if(resource.texture != null && isAssetBundle){
				Destroy(resource);	// Don't destroy resource texture!
			}
		}

		return true;
	}
}
