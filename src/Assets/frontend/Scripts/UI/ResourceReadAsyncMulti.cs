/*
 * Groups several reads under names so that callers can wait on them as one, read a weighted
 * overall progress and check for failures. Each entry keeps its read, a weight and a flag for
 * ignoring a missing result. progress, isFinish and isError are recomputed from all entries on
 * every access, and WaitForReadEnd yields until isFinish is true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 複数のResourceReadAsyncをまとめて管理する.
/// </summary>
public class ResourceReadAsyncMulti
{
    /// <summary>
    /// まとめる際に使うデータ.
    /// </summary>
    private struct Data
    {
        public ResourceReadAsync_Base obj;
        /// <summary>
        /// Weight in progress: an entry with fRate 2 counts twice as much as one with 1.
        /// </summary>
        public float fRate;
        /// <summary>
        /// When true, finishing with a null resourceObj does not make isError true.
        /// </summary>
        public bool isIgnoreError;

        public Data(ResourceReadAsync_Base _obj, float _fRate, bool _isIgnoreError)
        {
            obj             = _obj;
            fRate           = _fRate;
            isIgnoreError   = _isIgnoreError;
        }
    }

    // 識別しないで使う場合の自動識別名につける番号.
    private int autoNumber;

    // Dictionary.
    private Dictionary<string, Data> list = new Dictionary<string, Data>();

    /// <summary>
    /// 要素を追加する.
    /// </summary>
    public void Add(string name, ResourceReadAsync_Base obj, float fRate = 1.0f, bool isIgnoreError = false)
    {
        // Dictionary.Add throws on a name that is already present, so each name can be added only
        // once.
        list.Add(name, new Data(obj, fRate, isIgnoreError));
    }

    /// <summary>
    /// 名前を識別せずに追加する.
    /// </summary>
    public void Add(ResourceReadAsync_Base obj, float fRate = 1.0f, bool isIgnoreError = false)
    {
        // Generates the names __AID__0, __AID__1 and so on; a caller-chosen name of that form
        // would collide.
        list.Add(string.Format("__AID__{0}", autoNumber++), new Data(obj, fRate, isIgnoreError));
    }

    /// <summary>
    /// 指定の要素が存在するかどうか.
    /// </summary>
    public bool isContain(string name)
    {
        return(list.ContainsKey(name));
    }

    /// <summary>
    /// 指定の要素を取得する.
    /// </summary>
    public ResourceReadAsync_Base Get(string name)
    {
        // An unknown name throws KeyNotFoundException; isContain checks first.
        return(list[name].obj);
    }

    /// <summary>
    /// 指定の要素の中の情報を取得する.
    /// </summary>
    public object GetResource(string name)
    {
        return(list[name].obj.resourceObj);
    }

    /// <summary>
    /// 登録された情報が出揃うのを待つ.
    /// </summary>
    public IEnumerator WaitForReadEnd()
    {
        // An empty group is finished at once, so this returns without yielding.
        while (isFinish == false)
        {
            yield return null;
        }
    }

    /// <summary>
    /// 進捗率(0.0 ～ 1.0).
    /// </summary>
    public float progress
    {
        get
        {
            float fValue = 0.0f;
            float fCnt   = 0.0f;

            // 登録されてる全てのResourceReadAsyncのうち完了した分の割合を0.0 ～ 1.0で返す.

            var itr = list.GetEnumerator();
            while (itr.MoveNext())
            {
                Data data = itr.Current.Value;

                // Example: weights 1 and 3 with only the second read finished give 3 / 4 = 0.75.
                fValue += data.fRate;

                // 途中集計.
                // 登録されてる分を全部集計すると、通信中で値を取得できないデータがあると値が進まなくなる.
                if (data.obj.isFinish == true)
                {
                    fCnt += data.fRate;
                }
            }

            // A total weight of 0.0001 or less, including an empty group, reports 1.0 rather than
            // dividing by it.
            return((0.0001f < fValue)?(fCnt / fValue):1.0f);
        }
    }

    /// <summary>
    /// 完了しているかどうか.
    /// </summary>
    public bool isFinish
    {
        get
        {
            var itr = list.GetEnumerator();
            while (itr.MoveNext())
            {
                if (itr.Current.Value.obj.isFinish == false)
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// エラーが発生しているか.
    /// </summary>
    public bool isError
    {
        get
        {
            var itr = list.GetEnumerator();
            while (itr.MoveNext())
            {
                Data data = itr.Current.Value;
                // Only finished reads are checked, so isError can become true while other reads
                // are still loading.
                if ((data.obj.isFinish == true) && ((data.obj.resourceObj==null) && data.isIgnoreError==false))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
