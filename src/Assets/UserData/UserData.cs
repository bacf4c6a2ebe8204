/// <summary>
/// Provides the base that the data classes share, plus array helpers. SavedBaseData subclasses
/// override RecieveData to copy from their nested NetworkData and CreateSendData to build one. They
/// override RWInside for local saving, and RW wraps that call in a sub-block of a DataRW stream.
/// SavedBaseDataExtension applies the same operations to whole arrays: RW stores an element count
/// before the elements, RecieveData builds one object per received entry, and CreateSendData maps
/// each element to its send form.
/// </summary>
public abstract class GameDataBase
{
}

/// <summary>
/// 各パーツの親
/// </summary>
public abstract class SavedBaseData : GameDataBase
{
    /// <summary>
    /// Empty root of every nested NetworkData class, so the shared virtual methods can accept any
    /// of them.
    /// </summary>
    public class NetworkData_Base
    { }
    
    /// <summary>
    /// Returns true unless a subclass overrides it with its own rule.
    /// </summary>
    public virtual bool isValid()
    {
        return (this != null);
    }

    #region Wrapper
    /// <summary>
    /// Writing opens a sub-block, fills it through RWInsideWrite and closes it with FinishSub.
    /// Reading opens a sub-block and returns what RWInsideRead gives, or null when CreateSub
    /// returns null. A read can therefore hand back a different object than this.
    /// </summary>
    public SavedBaseData RW(DataRW data, object param = null)
    {
        SavedBaseData retData = this;
        if (data.isWrite)
        {
            DataRW subData = data.CreateSub(false);
            if (this != null)
            {
                RWInsideWrite(subData, param);
            }
            subData.FinishSub();
        }
        else
        {
            DataRW subData = data.CreateSub(false);
            if (subData != null)
            {
                retData = RWInsideRead(subData, param);
            }
            else
            {
                retData = null;
            }
        }
        return retData;
    }
    #endregion

    /// <summary>
    /// The base RecieveData returns this unchanged, and the base CreateSendData returns null. A
    /// class that does not override CreateSendData therefore sends null.
    /// </summary>
    public virtual SavedBaseData RecieveData(NetworkData_Base data)
    {
        return this;
    }

    public virtual NetworkData_Base CreateSendData()
    {
        return null;
    }    

    #region Private
    /// <summary>
    /// By default both directions go to RWInside, so one method handles save and load unless a
    /// class overrides them separately.
    /// </summary>
    protected virtual SavedBaseData RWInsideWrite(DataRW data, object param)
    {
        return RWInside(data, param);
    }

    protected virtual SavedBaseData RWInsideRead(DataRW data, object param)
    {
        return RWInside(data, param);
    }

    protected virtual SavedBaseData RWInside(DataRW data, object param)
    {
        return this;
    }
    #endregion
}

/// <summary>
/// SavedBaseDataを配列系変換する
/// </summary>
public static class SavedBaseDataExtension
{
    #region SaveLocal
    /// <summary>
    /// The binary layout is a uint count followed by each element's sub-block, and a null element
    /// is written as a single 0u.
    /// </summary>
    public static Type[] RW<Type>(this Type[] obj, DataRW data, object param = null, int nLength = -1, bool isClearArray = true, bool isExpandArray = true) where Type : SavedBaseData, new()
    {
        switch (data.type)
        {
            case DataRW.RWType.ReadBinary:
                {
                    // 書き込み時と同様。
                    // 先頭に要素数を置いてある。
                    int nArrayLength = (int)data.RW_MS(0u);
                    // A zero count clears the given array and returns it, or returns null when no
                    // array was given.
                    if (nArrayLength == 0)
                    {
                        if (obj != null)
                        {
                            obj.Clear();
                        }
                        return obj;
                    }
                    Type[] retObj;
                    if (obj != null)
                    {
                        // 新しく確保するか、アクセス可能な範囲をずらすか、
                        // ほとんどの場合いらないのだけど、安全のため
                        if (obj.Length < nArrayLength && isExpandArray)
                        {
                            retObj = new Type[nArrayLength];
                            retObj.Clear();
                            if (!isClearArray)
                            {
                                for (int n = 0; n < obj.Length; ++n)
                                {
                                    retObj[n] = obj[n];
                                }
                            }
                        }
                        else
                        {
                            // When growth is not needed or not allowed, the given array is reused.
                            // With isClearArray false, only the slots past the stored count are
                            // set to null.
                            retObj = obj;
                            if (isClearArray)
                            {
                                retObj.Clear();
                            }
                            else
                            {
                                // オーバーしている分をクリアしておく。
                                for (int n = nArrayLength; n < retObj.Length; ++n)
                                {
                                    retObj[n] = null;
                                }
                            }
                        }
                    }
                    else
                    {
                        retObj = new Type[nArrayLength];
                    }
                    // Elements past the array's length are still read into throwaway objects, so
                    // the stream position stays aligned for the data that follows.
                    for (int n = 0; n < nArrayLength; ++n)
                    {
                        if (n < retObj.Length)
                        {
                            if (retObj[n] == null)
                            {
                                retObj[n] = new Type();
                            }
                            // RW can return a different object or null from the read, so the slot
                            // takes its result.
                            retObj[n] = retObj[n].RW(data, param) as Type;
                        }
                        else
                        {
                            // 存在していない分は処理を受け流し
                            new Type().RW(data, param);
                        }
                    }
                    return retObj;
                }
            case DataRW.RWType.WriteBinary:
                {
                    // A negative nLength means the array's length is used, or 0 when the array is
                    // null.
                    if (nLength < 0)
                    {
                        if (obj == null)
                        {
                            nLength = 0;
                        }
                        else
                        {
                            nLength = obj.Length;
                        }
                    }
                    // 知っていれば長さを指定して渡す。
                    data.RW_MS((uint)(nLength));        // 書き込み要素数
                    for (int n = 0; n < nLength; ++n)
                    {
                        if (obj[n] != null)
                        {
                            obj[n].RW(data, param);
                        }
                        else
                        {
                            // 終端の位置を伝える
                            data.RW_MS(0u);
                        }
                    }
                    break;
                }
        }
        return obj;
    }
    #endregion
    #region 配列変換
    /// <summary>
    /// obj must not be null because its Length is read. Results go into obj in place when it is
    /// long enough, while a longer message gets a new array whose first obj.Length slots are shared
    /// with obj. Slots of obj past the received count are set to default, and a null recieveData
    /// returns obj unchanged.
    /// </summary>
    public static DataType[] RecieveData<DataType, RecieveDataType>(this DataType[] obj, RecieveDataType[] recieveData)
    where DataType : SavedBaseData, new()
    where RecieveDataType : SavedBaseData.NetworkData_Base
    {
        DataType[] retData = obj;
        if (recieveData != null)
        {
            if (recieveData.Length > obj.Length)
            {
                retData = new DataType[recieveData.Length];
            }
            for (int index = 0; index < recieveData.Length; index++)
            {
                if( index < obj.Length )
                {
					if( recieveData[index] == null ){
						obj[index] = default(DataType);
					}else{
	                    obj[index] = new DataType();
	                    obj[index] = obj[index].RecieveData(recieveData[index]) as DataType;
					}
                    retData[index] = obj[index];
                }
                else
                {
                    retData[index] = new DataType();
                    retData[index] = retData[index].RecieveData(recieveData[index]) as DataType;
                }
            }
            for (int index = recieveData.Length; index < obj.Length; index++)
            {
                obj[index] = default(DataType);
            }
        }

        return retData;
    }

    /// <summary>
    /// Returns null for a null array and keeps null elements as null. Each other element's
    /// CreateSendData result is cast with as, so a mismatched type also gives null.
    /// </summary>
    public static SendDataType[] CreateSendData<DataType, SendDataType>(this DataType[] obj)
        where DataType : SavedBaseData
        where SendDataType : SavedBaseData.NetworkData_Base, new()
    {
        if (obj == null)
        {
            return null;
        }

        SendDataType[] sendData = new SendDataType[obj.Length];
        for (int index = 0; index < obj.Length; index++)
        {
            if (obj[index] == null)
            {
                sendData[index] = null;
            }
            else
            {
                sendData[index] = obj[index].CreateSendData() as SendDataType;
            }
        }
        return sendData;
    }
    #endregion
}
