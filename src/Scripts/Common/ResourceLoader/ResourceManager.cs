/*
 * Caches resources loaded asynchronously by integer ID in dataList. GetInside returns the cached
 * handle or starts CreateResourceAsync, which runs ReadResource and then CreateResource.
 * ReadResource tries local Resources first when enabled, then an asset bundle or a custom reader.
 * CreateResource converts the read type into the created type. Progress covers 0 to 0.95 for
 * reading and 0.95 to 1 for creating. Releasing takes two steps: sysClearUseFlag clears all usage
 * marks, Get and Touch re-mark live entries, and sysReleaseRequest hands finished, unmarked
 * entries to the subclass ReleaseRequest. Names can also be registered as IDs starting at
 * autoIDAdd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class ResourceManager<ReadType,CreateType> : ResourceManager_Base
	where ReadType	: class
	where CreateType : class
{
	/// <summary>
	/// Gives a typed view of the resourceObj stored in the base handle.
	/// </summary>
	public class ResourceReadAsync : ResourceReadAsync_Base
	{
		public CreateType resource
		{
			get{return resourceObj as CreateType;}
			set{resourceObj = value;}
		}
	}

	public class ResourceData
	{
		/// <summary>
		/// Records the creation time, which GetInside uses to throttle retries of a load that
		/// finished with no resource.
		/// </summary>
		public ResourceData(CreateType r,bool isAssetBundle){
			asyncObj = new ResourceReadAsync();
			asyncObj.resource = r;
			isUse = true;
			time = Time.realtimeSinceStartup;
		}

		public CreateType resource { get{ return asyncObj.resource; } }
		public bool isFinish { get{ return asyncObj.isFinish; } }

		public bool isUse;
		public float time;
		public bool isAssetBundle;

		public ResourceReadAsync	asyncObj;

		/// <summary>
		/// After Release the entry has no handle, so it must not be read again.
		/// </summary>
		public void Release(){
			asyncObj.resource = null;
			asyncObj = null;
		}
	}

	protected class ReadResourceResult
	{
		public	ReadType	resource;
		public	float		progress;
		public	bool		isAssetBundle;
	}

	protected class CreateResourceResult
	{
		public CreateType	resource;
		public float		progress;
		public bool			isAssetBundle;
	}

	protected class PreReadResourceData{
		public PreReadResourceData(int id , ReadResourceResult r){
			nID = id;
			result = r;
			isRead = false;
		}
		public int nID;
		public ReadResourceResult result;
		public bool isRead;
	}

	protected enum AssetBandleType{
		None,
		Single,
		Custom,
	}

	AssetBandleType	__assetBandleType;

	public ResourceManager(){
		assetBandleType = AssetBandleType.None;
	}

	protected bool					isReadingAssetBandle = false;
	protected AssetBundle			assetBandle = null;

	protected AssetBandleType assetBandleType { get; set; }

	/// <summary>
	/// Values are stored as object and cast back to ResourceData at each use.
	/// </summary>
	Dictionary<int,object>	dataList = new Dictionary<int, object>();


	public int GetDataListNum(){
		return dataList.Count;
	}


	protected abstract string GetResourceName(int nID);

	protected virtual string GetResourceNameS(string szID){
		return szID;
	}

	// This method only called in main thread...
	protected virtual Coroutine ReadCommonAssetBandle(int nID){
		return null;
	}

	/// <summary>
	/// Clearing every flag first means all finished entries are offered to ReleaseRequest.
	/// </summary>
	public void ReleaseAll(){
		sysClearUseFlag();
		sysReleaseRequest();
	}

	public sealed override void sysClearUseFlag(){
		// The values are copied into a list before looping.
		IList<object> list = new List<object>(dataList.Values);
		foreach(object o in list){
			ResourceData r = o as ResourceData;
			if(r != null){
				r.isUse = false;
			}
		}
	}

	public sealed override void sysReleaseRequest(){
		// The keys are copied so that dataList.Remove inside the loop is allowed.
		IList<int> list = new List<int>(dataList.Keys);
		foreach(int nID in list){
			ResourceData r = dataList[nID] as ResourceData;
			if(r != null){
				// Unfinished loads are kept because their coroutine still writes into this entry.
				// An entry also stays if ReleaseRequest returns false.
				if(r.isFinish && !r.isUse){
					if(ReleaseRequest(nID,r.resource,r.isAssetBundle)){
						r.Release();
						dataList.Remove(nID);
					}
				}
			}
		}
	}

	protected abstract bool ReleaseRequest(int nID,CreateType resource,bool isAssetBundle);

	const int	autoIDAdd = 1879048192;	// 0x70000000

	/// <summary>
	/// A registered name is stored at index (ID - autoIDAdd).
	/// </summary>
	ArrayList autoIDList = new ArrayList();

	protected bool isAutoID(int nID){
		return nID >= autoIDAdd;
	}

	/// <summary>
	/// Matching ignores case. Registering "a", then "B", then "b" returns autoIDAdd, autoIDAdd+1
	/// and autoIDAdd+1 again.
	/// </summary>
	protected int RegistAutoID(string name){
		for(int i = 0;i < autoIDList.Count;i++){
			if(string.Compare(autoIDList[i] as string,name,true) == 0){
				return i + autoIDAdd;
			}
		}
		autoIDList.Add(name);
		return autoIDList.Count + autoIDAdd-1;
	}

	string GetResourceNameA(int nID){
		if(nID >= autoIDAdd){
			return GetResourceNameS(autoIDList[nID-autoIDAdd] as string);
		}
		return GetResourceName(nID);
	}

	/// <summary>
	/// Unity calls this method. It registers the manager in ResourceManagerList and then calls
	/// OnAwake, which subclasses override instead of Awake.
	/// </summary>
	void Awake(){
		ResourceManagerList.Add(this);
		OnAwake();
	}

	protected virtual void OnAwake(){
	}

	// CreateResource非同期処理メンバー
	public static IEnumerator	WaitForReadEnd(ResourceReadAsync a){
		while(!a.isFinish)
			yield return null;
	}

	private IEnumerator	CreateResourceAsync(int nID,uint uPriority,ResourceData dataProgress){

		ReadResourceResult	readResult		= new ReadResourceResult();
		CreateResourceResult	createResult	= new CreateResourceResult();

		// Read
		{
			IEnumerator	enumerator = ReadResource(nID,readResult);

			while(enumerator.MoveNext()){
				// Read progress is scaled into 0–0.95, so a read half done shows 0.475.
				dataProgress.asyncObj.progress = readResult.progress * 0.95f;
				yield return null;
			}
		}

		dataProgress.asyncObj.progress = 0.95f;

		// Createing
		if(readResult.resource != null){
			IEnumerator enumerator = CreateResource(readResult.resource,nID,createResult,readResult.isAssetBundle);

			while(enumerator.MoveNext()){
				dataProgress.asyncObj.progress = 0.95f + createResult.progress * 0.05f;
				yield return null;
			}
		}else{
			Debug.LogError(string.Format("readResult.resource == null!! '{0}' '{1}'",GetResourceNameA(nID),CachedAssetBundle.GetHashedPath(GetResourceNameA(nID))));
		}

		dataProgress.asyncObj.progress = 1.0f;

		// Regist
		if(dataList.ContainsKey(nID)){
			ResourceData data = (ResourceData)(dataList[nID] as ResourceData);
			data.asyncObj.resource = createResult.resource;
			data.asyncObj.isFinish = true;
			dataList[nID] = data;
		}else{
			ResourceData	data = new ResourceData(createResult.resource,createResult.isAssetBundle);
			data.asyncObj.isFinish = true;
			dataList.Add(nID,data);
		}
	}

	public virtual ResourceReadAsync Get(int nID){
		return GetInside(nID);
	}

	protected ResourceReadAsync GetInside(int nID){

		ResourceData	dataProgress;

		// 既に読んだ
		if(dataList.ContainsKey(nID)){
			dataProgress = (ResourceData)(dataList[nID] as ResourceData);
			// A load that finished with no resource keeps returning the same handle for 3 seconds
			// from when its entry was created, then is removed and reloaded. An entry made at
			// 10.0s is reused at 12s and reloaded at 13.5s.
			if(dataProgress.isFinish && dataProgress.resource == null){
				// 強制的に再度読み込み
				if(dataProgress.time + 3.0f < Time.realtimeSinceStartup){
					dataList.Remove(nID);
					// 読み込み開始処理へ
				}else{
					return dataProgress.asyncObj;
				}
			}else{
				// Finished or still loading entries are marked as in use, so the next
				// sysReleaseRequest keeps them.
				dataProgress.isUse = true;
				dataList[nID] = dataProgress;
				return dataProgress.asyncObj;
			}
		}

		// This resource manager is using on touch flag motion.Not allow readinf new resources.
		if(ResourceManager_Base.isTouchUseFlagOnly)
			return null;

			// 読み込み開始
		dataProgress = new ResourceData((CreateType)null,false);
		// The entry is added before the coroutine starts, so later Get calls for this ID share the
		// same handle.
		dataList.Add(nID,dataProgress);

		StartCoroutine(CreateResourceAsync(nID,0,dataProgress));

		return dataProgress.asyncObj;
	}

	/// <summary>
	/// Loads only the first asset name the bundle lists.
	/// </summary>
	protected virtual IEnumerator ReadAssetBandle_Single(int nID,AssetBundle bundle,ReadResourceResult result){
		result.resource = (ReadType)null;

		var names = bundle.GetAllAssetNames();
		if(names.Length > 0){
			AssetBundleRequest requestBundle = bundle.LoadAssetAsync(names[0],typeof(ReadType));
			while(!requestBundle.isDone)
				yield return null;
			result.resource = requestBundle.asset as ReadType;
		}
	}

	bool isReadingCommonAssetBundle = false;

	protected IEnumerator ReadAssetBandle (int nID,ReadResourceResult result) {

		// This flag makes reads of this manager take turns through the common-bundle step.
		while(isReadingCommonAssetBundle){
			yield return null;
		}

		// Read commonly shared bundle
		isReadingCommonAssetBundle = true;
		{
			Coroutine commonReader = ReadCommonAssetBandle(nID);
			if(commonReader != null){
				yield return commonReader;
			}
			isReadingCommonAssetBundle = false;
		}

		// Read asset bundle
		var reader = new CachedAssetBundle(this);
		var enumerator = reader.Read(GetResourceNameA(nID),VALVOLOR.Priority.Normal,false);
		while(enumerator.MoveNext()){
			// Bundle download progress is scaled into 0–0.95 of the read.
			result.progress = reader.progress * 0.95f;
			yield return null;
		}
		result.progress = 0.95f;

		if(reader.assetBundle != null){
			IEnumerator enumeratorAssetBundle = ReadAssetBandle_Single(nID,reader.assetBundle,result);
			if(enumeratorAssetBundle != null){
				while(enumeratorAssetBundle.MoveNext()){
					yield return null;
				}
			}

			// Unload(false) frees the bundle but keeps the assets already loaded from it.
			reader.assetBundle.Unload(false);
		}else{
			result.resource = (ReadType)null;
		}
		result.progress = 1.0f;
	}

	public string GetLocalResourceName(string name){
		return name;
	}

	protected virtual IEnumerator PreReadResource(PreReadResourceData data){
		string resourceName = GetResourceNameA(data.nID);

		ResourceRequest r = Resources.LoadAsync(GetLocalResourceName(resourceName));
		if(r != null){
			while(!r.isDone)
				yield return null;

			data.result.resource = r.asset as ReadType;

			// isRead is set only when the asset is found; otherwise ReadResource falls back to the
			// bundle path.
			if(data.result.resource != null){
				data.isRead = true;
			}
		}
	}

    protected virtual IEnumerator ReadResourceCustom(int nID,ReadResourceResult result)
    {
        Debug.LogWarning("Warning:ReadResource Don't Override ReadResourceCustom in " + this);
        yield break;
    }

	/// <summary>
	/// With AssetBandleType.None and no local asset, result.resource stays null, and
	/// CreateResourceAsync then logs an error.
	/// </summary>
	protected virtual IEnumerator ReadResource(int nID,ReadResourceResult result){

		string resourceName = GetResourceNameA(nID);

		// 開発用に生アセットを読み込む
		if(CachedData.IsEnableLocalResource(resourceName)){
			PreReadResourceData	preRead = new PreReadResourceData(nID,result);
			IEnumerator e = PreReadResource(preRead);
			while(e.MoveNext()){
				yield return null;
			}

			// 通常のアセットバンドルからの読み込みへ
			if(preRead.isRead){
				result.isAssetBundle = false;
				yield break;
			}
		}

		switch(assetBandleType){
		case AssetBandleType.Single:
			{
				IEnumerator enumeratorReadAssetBundle = ReadAssetBandle(nID,result);
				while(enumeratorReadAssetBundle.MoveNext()){
					yield return null;
				}
				// isAssetBundle is set even when the bundle could not be read. The Custom branch
				// leaves it to the custom reader.
				result.isAssetBundle = true;
				break;
			}
		case AssetBandleType.Custom:
			{
				IEnumerator enumeratorReadAssetBundle = ReadResourceCustom(nID,result);
				while(enumeratorReadAssetBundle.MoveNext()){
					yield return null;
				}
				break;
			}
		}
	}

    protected virtual IEnumerator CreateResource(ReadType readResource, int nID, CreateResourceResult result,bool isAssetBundle)
    {
        // The default conversion is a plain cast, which gives null if the read object is not a
        // CreateType.
        result.resource = readResource as CreateType;

        result.isAssetBundle = isAssetBundle;
        yield break;
    }

    /// <summary>
    /// Re-marks an already known entry as used, between sysClearUseFlag and sysReleaseRequest,
    /// without starting a load; unknown IDs are ignored.
    /// </summary>
    public void Touch(int nID) {
        if (dataList.ContainsKey(nID))
        {
            ResourceData data = (ResourceData)(dataList[nID] as ResourceData);
            data.isUse = true;
            dataList[nID] = data;
        }
    }
};
