/*
 * Static registry of resource managers. ClearUseFlag and ReleaseRequest each walk every registered
 * manager in the order added and skip null entries. ReleaseRequest then calls
 * Resources.UnloadUnusedAssets so that Unity frees assets nothing references any more.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ResourceManagerのインスタンスを集めて、同時に
/// 誤動作を起こさせないようにするクラス.
/// </summary>
public class ResourceManagerList
{
    /// <summary>
    /// Untyped list shared process-wide; entries are cast back to ResourceManager_Base when walked.
    /// </summary>
    private static System.Collections.ArrayList classList = new System.Collections.ArrayList();

    // ※ResourceManager.Start()でインスタンス化を行う前提なのでまだ作ってないかも.
    public static void Add(ResourceManager_Base manager)
    {
        // There is no duplicate check: a manager added twice is called twice per sweep.
        classList.Add(manager);
    }


    // 使用フラグクリア.
    public static void ClearUseFlag()
    {
        int nCount = classList.Count;
        for (int i = 0; i < nCount; i++)
        {
            ResourceManager_Base _class = (ResourceManager_Base)classList[i];
            if(_class != null)
            {
                _class.sysClearUseFlag();
            }
        }
    }

    // リクエスト仕分け.
    public static void ReleaseRequest()
    {
        int nCount = classList.Count;
        for (int i = 0; i < nCount; i++)
        {
            ResourceManager_Base _class = (ResourceManager_Base)classList[i];
            if(_class != null)
            {
                _class.sysReleaseRequest();
            }
        }

        // ほしくないリソースのリリース.
        Resources.UnloadUnusedAssets();
    }
}
