/*
 * Serialisation layer for constant game tables: ConstBaseData is the row base class, whose single
 * RW method serves both reading and writing, and ConstBaseDataArray holds rows indexed by id. In
 * the Windows editor, rows can come from CSV files through ReadCsv and are then exported to a
 * binary root file. Otherwise they come from that binary through zip or asset-bundle data via
 * Read, and each row is decoded lazily on first indexer access using a per-id offset table.
 * ConstSubClassArray, RW_C and ConstStructArray serialise nested arrays inside a row as a length
 * prefix followed by elements, and ReadNormal ties the CSV and binary paths together.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Base for nested records stored inside a row; implementers supply RW for both directions and
/// isValid.
/// </summary>
public abstract class ConstSubClass
{
    // -------------------------------------------------------
    // 読み書き処理
    abstract public bool RW(DataRW DataRW);

    // 有効判定
    abstract public bool isValid();
}

/// <summary>
/// Array of nested records serialised as a count followed by one CreateSub/FinishSub pair per
/// element.
/// </summary>
public class ConstSubClassArray<Type> where Type : ConstSubClass, new()
{
    // 実体データ配列
    public Type[] arrayData { get; set; }

    // -------------------------------------------------------
    // 配列アクセスインデクサー
    public Type this[int nIndex]
    {
        get
        {
            return arrayData[nIndex];
        }
        set
        {
            arrayData[nIndex] = value;
        }
    }

    // 配列要素数
    public int Length
    {
        get
        {
            // Zero when nothing is allocated, which includes the case where a count of zero was
            // read.
            return (arrayData != null ? arrayData.Length : 0);
        }
    }

    // -------------------------------------------------------

    public ConstSubClassArray()
    {
    }

    public void Alloc(int nLength)
    {
        arrayData = new Type[nLength];
    }

    /// <summary>
    /// 読み書き処理
    /// </summary>
    /// <param name="data">読み書きデータ</param>
    public bool RW(DataRW data)
    {
        // On read, a count of zero or less leaves arrayData null rather than an empty array, so
        // callers must treat Length 0 and null data alike.
        if (data.isRead)
        {
            // 配列数を読む
            int nLength = data.RW_MSU(0);
            if (nLength > 0)
            {
                Alloc(nLength);
                for (int i = 0; i < nLength; ++i)
                {
                    // サブを開く
                    DataRW sub = data.CreateSub();
                    if (sub != null)
                    {
                        // Each element is constructed fresh and reads from its own sub, so any
                        // field its RW does not read keeps the constructor default.
                        arrayData[i] = new Type();
                        arrayData[i].RW(sub);
                    }
                    else
                    {
                        // ストリームが足りないので配列数不整合
                        arrayData[i] = null;
                    }
                    sub.FinishSub();
                }
            }
            else
            {
                arrayData = null;
            }
            return true;
        }
        else if (data.isWrite)
        {
            // Writes Length, which is 0 when arrayData is null, then one sub per slot; a null slot
            // still gets an empty sub, so the number of subs matches the count written.
            int nLength = Length;
            data.RW_MSU(nLength);
            for (int i = 0; i < nLength; ++i)
            {
                // サブを開く
                DataRW sub = data.CreateSub();
                if (arrayData[i] != null)
                {
                    arrayData[i].RW(sub);
                }
                sub.FinishSub();
            }
            return true;
        }
        // Returns false when data is neither reading nor writing.
        return false;
    }
}

public static class ConstSubClass_Extension
{
    /// <summary>
    /// Same stream layout as ConstSubClassArray.RW, as an extension on a plain array. On read it
    /// returns a newly built array, or null when the count is zero or less, and the caller must
    /// assign the result back. On write it returns the input unchanged and writes a count of 0 for
    /// a null array.
    /// </summary>
    public static DataType[] RW_C<DataType>(this DataType[] array, DataRW data) where DataType : ConstSubClass, new()
    {
        if (data.isRead)
        {
            // 配列数を読む
            int nLength = data.RW_MSU(0);
            if (nLength > 0)
            {
                DataType[] newArray = new DataType[nLength];
                for (int i = 0; i < nLength; ++i)
                {
                    // サブを開く
                    DataRW sub = data.CreateSub();
                    if (sub != null)
                    {
                        newArray[i] = new DataType();
                        newArray[i].RW(sub);
                    }
                    else
                    {
                        newArray[i] = null;
                    }
                    sub.FinishSub();
                }
                return newArray;
            }
        }
        else if (data.isWrite)
        {
            if (array == null)
            {
                data.RW_MSU(0);
            }
            else
            {
                data.RW_MSU(array.Length);
                for (int i = 0; i < array.Length; ++i)
                {
                    // サブを開く
                    DataRW sub = data.CreateSub();
                    if (array[i] != null)
                    {
                        array[i].RW(sub);
                    }
                    sub.FinishSub();
                }
            }
            return array;
        }
        return null;
    }
}
/// <summary>
/// Array of interface-typed records whose count prefix width depends on nMax, with elements written
/// inline rather than in sub-blocks.
/// </summary>
public class ConstStructArray<Type> where Type : ConstStructInterface
{
    // 実体データ配列
    public Type[] arrayData { get; set; }

    // -------------------------------------------------------
    // 配列アクセスインデクサー
    public Type this[int nIndex]
    {
        get
        {
            return arrayData[nIndex];
        }
        set
        {
            arrayData[nIndex] = value;
        }
    }

    // 配列要素数
    public int Length
    {
        get
        {
            return (arrayData != null ? arrayData.Length : 0);
        }
    }

    // -------------------------------------------------------

    public ConstStructArray()
    {
    }

    public void Alloc(int nLength)
    {
        arrayData = new Type[nLength];
    }

    /// <summary>
    /// 読み書き処理
    /// </summary>
    /// <param name="data">読み書きデータ</param>
    /// <param name="nMax">配列データのMax</param>
    public bool RW(DataRW data, uint nMax)
    {
        // 書き込み
        if (data.isWrite)
        {
            // 配列のデータは有効なデータの数にする
            int nLength = arrayData.ValidCountS<Type>();
            // The count width comes from nMax: up to 255 uses one byte, up to 65535 uses two, and
            // anything larger uses four, so nMax 300 writes a UInt16. The reader must pass the
            // same nMax, or the count is read at the wrong width.
            if (nMax <= 255)
            {
                data.WriteArrayNumByte((byte)nLength);
            }
            else
            if (nMax <= 65535)
            {
                data.WriteArrayNumUInt16((ushort)nLength);
            }
            else
            {
                data.WriteArrayNumUInt32((uint)nLength);
            }
            // 配列内の構造体から有効なデータを取得し、それを回す
            if (nLength > 0)
            {
                // Only entries yielded by ValidListS are written, so their number must match the
                // count already written. Stops with false on the first entry whose RW fails.
                foreach (Type s in arrayData.ValidListS<Type>())
                {
                    if (s.RW(data) == false)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        else
        {
            // 読み込み
            int nLength = 0;
            if (nMax <= 255)
            {
                nLength = data.ReadArrayNumByte(0, nMax);
            }
            else
            if (nMax <= 65535)
            {
                nLength = data.ReadArrayNumUInt16(0, nMax);
            }
            else
            {
                nLength = (int)data.ReadArrayNumUInt32(0, nMax);
            }

            
            // With a count of 0, the previous arrayData is kept and the loop below does nothing.
            if (nLength > 0)
            {
                // 確保する構造体の配列数分データをとって、先頭から構造体のデータを追加していく
                arrayData = new Type[nLength];
            }

            int i;

            for (i = 0; i < nLength; ++i)
            {
                bool bResult;
                // RW_2 returns the instance it read into. If Type is a struct, the value passed in
                // is a boxed copy, so the result must be cast back and stored for the read values
                // to reach the array.
                arrayData[i] = (Type)RW_2(arrayData[i],data, out bResult);
                if (bResult == false)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Reports success through bSuccess and returns the same object it read into.
    /// </summary>
    public ConstStructInterface RW_2(ConstStructInterface s, DataRW data, out bool bSuccess)
    {
        bSuccess = s.RW(data);
        return s;
    }
}

/// <summary>
/// Rows of one table indexed by id. When built from a binary root file, binaryBytes keeps the raw
/// file and dataOffset maps each id to its block position, and rows are decoded into arrayData only
/// when first read through the indexer.
/// </summary>
public class ConstBaseDataArray<Type> where Type : ConstBaseData, new()
{
    // -------------------------------------------------------
    // アーカイブキャッシュデータ

    byte[] binaryBytes = null;

    // -------------------------------------------------------

    // 実体データ配列
    Type[] arrayData { get; set; }

    uint[] dataOffset { get; set; }         // 存在していたらオフセット位置が入っている / 存在していなかったら0xffffffff

    // -------------------------------------------------------

    // 配列アクセスインデクサー
    public Type this[int nIndex]
    {
        get
        {
            // In-range access first decodes the row from binaryBytes if it has not been decoded
            // yet, so reading through the indexer can allocate and parse. Out-of-range indexes
            // return null instead of throwing.
            if (nIndex >= 0 && nIndex < arrayData.Length)
            {
                // 読み込みをしたことがあるかチェック
                ReadOne(nIndex);

                // 値を返す
                return arrayData[nIndex];
            }
            else
            {
                return null;
            }
        }
        set
        {
            // Stores directly, without a bounds check and without touching dataOffset.
            arrayData[nIndex] = value;
        }
    }

    // 配列要素数
    public int Length
    {
        get
        {
            return arrayData.Length;
        }
    }

    // -------------------------------------------------------

    public ConstBaseDataArray()
    {
    }

    /// <summary>
    /// Allocates empty slots for rows filled in memory, as CSV loading does, and drops any binary
    /// cache, so lazy loading and IsExist no longer apply.
    /// </summary>
    public void Alloc(int nLength)
    {
        arrayData = new Type[nLength];

        // キャッシュデータ
        dataOffset = null;
        binaryBytes = null;
    }

    public void AllocAsRootData(TextAsset ta, int nMax)
    {
        if (ta != null)
        {
            AllocAsRootData(ta.bytes, nMax);
        }
    }

    /// <summary>
    /// Parses only the header: a block count, then an id and offset pair per block. nMax is raised
    /// to the largest block id plus one so every id has a slot; for example, nMax 10 with a block
    /// id of 14 gives 15 slots.
    /// </summary>
    public void AllocAsRootData(byte[] bytes, int nMax)
    {
        // 生データは保持しておく
        binaryBytes = bytes;

        // A null byte array leaves arrayData and dataOffset as they were, although binaryBytes is
        // still replaced.
        if (bytes != null)
        {
            // ファイルデータ
            MemoryStream stream = new MemoryStream(bytes);
            BinaryReader br = new BinaryReader(stream);
            DataRW tmp = new DataRW(br);

            // 存在ブロック数
            int nBlockCount = (int)tmp.RW_MS(0u);

            // ブロック存在別のデータを
            int[] nBlockId = new int[nBlockCount];      // ブロック id
            uint[] nBlockSeek = new uint[nBlockCount];      // ブロック 位置

            // ブロック別の存在データを取得していく
            for (int i = 0; i < nBlockCount; ++i)
            {
                // ブロック ID
                nBlockId[i] = (int)tmp.RW_MS(0u);
                nBlockSeek[i] = tmp.RW_MS(0u);

                // 最大要素数がデータの最大ID数を申請できるようにする
                if (nMax < (nBlockId[i] + 1))
                {
                    nMax = nBlockId[i] + 1;
                }
            }

            arrayData = new Type[nMax];
            arrayData.Clear();

            // ブロックのデータオフセットを作る
            dataOffset = new uint[nMax];
            // Slots with no block keep uint.MaxValue, which ReadOne and IsExist treat as absent.
            dataOffset.Fill(uint.MaxValue, 0);
            // Header offsets are relative to the end of the header, so the stream position after
            // reading it is added. A header ending at byte 40 with a block offset of 12 gives an
            // absolute position of 52.
            uint nBlockTop = (uint)stream.Position;
            for (int i = 0; i < nBlockCount; ++i)
            {
                // If a block id appears twice, the later pair overwrites the earlier offset.
                dataOffset[nBlockId[i]] = nBlockTop + nBlockSeek[i];
            }
        }
    }

    // バイナリ化 (AllocAsRootData が読む形: ブロック数, (ID, ブロック位置)*, ブロック)
    public byte[] GetRootData()
    {
        // Header and body are built in separate writers and joined at the end, so each recorded
        // offset is relative to the body start, matching how AllocAsRootData adds the header end.
        DataRW head = DataRW.CreateWriter();
        DataRW body = DataRW.CreateWriter();
        int nBlockCount = 0;
        for (int i = 0; i < Length; ++i)
        {
            // Counting through the indexer decodes any rows not yet loaded, so a lazily loaded
            // table is fully decoded before it is written.
            if (this[i] != null)
            {
                ++nBlockCount;
            }
        }
        head.RW_MS((uint)nBlockCount);
        for (int i = 0; i < Length; ++i)
        {
            Type data = this[i];
            if (data != null)
            {
                int nSeek;
                // The out length is the body size so far and becomes this row's offset, so it must
                // be taken before __Write appends the row.
                body.GetBinary(out nSeek);
                head.RW_MS((uint)i);
                head.RW_MS((uint)nSeek);
                // A single row that fails to serialise aborts the whole export with null.
                if (data.__Write(body) == false)
                {
                    return null;
                }
            }
        }
        int nHead, nBody;
        byte[] aHead = head.GetBinary(out nHead);
        byte[] aBody = body.GetBinary(out nBody);
        byte[] bytes = new byte[nHead + nBody];
        Array.Copy(aHead, 0, bytes, 0, nHead);
        Array.Copy(aBody, 0, bytes, nHead, nBody);
        return bytes;
    }

    public void ReleaseCache()
    {
        // Only binary-backed arrays are cleared, since their rows can be decoded again from
        // binaryBytes on next access; arrays filled in memory are left alone.
        if (binaryBytes != null)
        {
            for (int i = 0; i < arrayData.Length; ++i)
            {
                if (arrayData[i] != null)
                {
                    arrayData[i].Release();
                    arrayData[i] = null;
                }
            }
        }
    }

    public int DebugAdd( Type data)
    {
        return 0;
    }

    public void Release()
    {
        // Releases every row and drops all storage; the array must be allocated again before
        // Length or the indexer are used.
        for (int i = 0; i < arrayData.Length; ++i)
        {
            if (arrayData[i] != null)
            {
                arrayData[i].Release();
                arrayData[i] = null;
            }
        }
        arrayData = null;

        dataOffset = null;
        if (binaryBytes != null)
        {
            binaryBytes = null;
        }
    }

    public int Find(Type obj)
    {
        // Returns the object's id, or 0 for null; it does not search the array.
        if (obj == null)
        {
            return 0;
        }

        return obj.id;
    }

    public bool IsExist(int nIndex)
    {
        // バイナリが存在している場合
        if (binaryBytes != null)
        {
            // リストのメモリ上のキャッシュがあるかどうか
            if (arrayData[nIndex] == null)
            {
                // データのIDの位置情報が存在している場合は読み込まれていないが存在する
                if (dataOffset != null && dataOffset[nIndex] != uint.MaxValue)
                {
                    return true;
                }
            }
            // 位置情報がなくともメモリ上に存在している場合はある
            else
            {
                return true;
            }
        }

        return false;
    }

    // -------------------------------------------------------

    // 要素を読み込む
    void ReadOne(int nIndex)
    {
        // バイナリが存在している場合
        if (binaryBytes != null)
        {
            // リストのメモリ上のキャッシュがなくて
            if (arrayData[nIndex] == null)
            {
                // A slot is decoded at most once: a new reader opens over binaryBytes at the
                // stored offset, and the row reads its own sub-block through __Read.
                if (dataOffset != null && dataOffset[nIndex] != uint.MaxValue)
                {
                    // データのIDの位置情報が存在している場合は読み込みを行う

                    // ファイルのドのストリームの位置情報を設定し
                    MemoryStream ms = new MemoryStream(binaryBytes);
                    ms.Position = dataOffset[nIndex];
                    BinaryReader br = new BinaryReader(ms);
                    DataRW tmp = new DataRW(br);

                    // 配列にクラス情報を設定して
                    arrayData[nIndex] = new Type();

                    // 読み込みを行う
                    arrayData[nIndex].__Read(tmp);
                }
            }
        }
    }

    /// <summary>
    /// 読み書き処理
    /// </summary>
    /// <param name="data">読み書きデータ</param>
    public bool RW(DataRW data, uint nMax = 65535)
    {
        // 書き込み
        if (data.isWrite)
        {
            // Writes a count from ValidCount, then only the entries from ValidList packed in
            // sequence; the count width follows nMax as in ConstStructArray.
            int nLength = arrayData.ValidCount();
            if (nMax <= 255)
            {
                data.WriteArrayNumByte((byte)nLength);
            }
            else
            if (nMax <= 65535)
            {
                data.WriteArrayNumUInt16((ushort)nLength);
            }
            else
            {
                data.WriteArrayNumUInt32((uint)nLength);
            }
            if (nLength > 0)
            {
                foreach (Type data2 in arrayData.ValidList())
                {
                    if (data2.__Write(data) == false)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        // 読み込み

        int length = 0;

        // Reading must use the same nMax as writing so the count is taken at the same width.
        if (nMax <= 255)
        {
            length = data.ReadArrayNumByte(0, nMax);
        }
        else
        if (nMax <= 65535)
        {
            length = data.ReadArrayNumUInt16(0, nMax);
        }
        else
        {
            length = (int)data.ReadArrayNumUInt32(0, nMax);
        }

        if (length > 0)
        {
            // Rows are stored by their position in the stream, not by id as in AllocAsRootData. A
            // count of 0 keeps any previous arrayData.
            arrayData = new Type[length];
        }
        for (int i = 0; i < length; ++i)
        {
            arrayData[i] = new Type();
            // CSV input goes through ReadCsv and binary input through __Read; any other data type
            // leaves default-constructed rows and still returns true.
            switch (data.type)
            {
                // CSV
                case DataRW.RWType.ReadString:
                    if (arrayData[i].ReadCsv(data) == false)
                    {
                        return false;
                    }
                    break;

                // BINARY
                case DataRW.RWType.ReadBinary:
                    if (arrayData[i].__Read(data) == false)
                    {
                        return false;
                    }
                    break;
                default:
                    break;
            }
        }
        return true;
    }

    // -------------------------------------------------------
    // CSV専用処理

    /// <summary>
    /// 全要素を読み込んでから関連付け処理
    /// </summary>
    public bool SetupCsv()
    {
        // Forces every row to be decoded, then calls SetupCsv on a throwaway instance with the
        // whole array so a subclass override can link rows to each other; the base version returns
        // true.
        int nLength = Length;
        for (int i = 0; i < nLength; ++i)
        {
            ReadOne(i);
        }
        return new Type().SetupCsv(arrayData);
    }
}

/// <summary>
/// Base for table rows identified by id. Subclasses override RW, whose call order defines both the
/// CSV field order and the binary layout.
/// </summary>
public abstract class ConstBaseData : GameDataBase
{
    // ID
    public int id { get; set; }

    public ConstBaseData()
    {
        id = 0;
    }

    // -------------------------------------------------------
    // 比較演算子（IDで比較）

    public static bool operator ==(ConstBaseData p1, ConstBaseData p2)
    {
        // == and != compare by id, with two nulls equal and null unequal to any row. Equals and
        // GetHashCode keep the base behaviour, so hashed collections do not follow this id
        // comparison.
        if (object.ReferenceEquals(p1, null))
        {
            return object.ReferenceEquals(p2, null);
        }
        if (object.ReferenceEquals(p2, null))
        {
            return false;
        }
        return p1.id == p2.id;
    }

    public static bool operator !=(ConstBaseData p1, ConstBaseData p2)
    {
        if (object.ReferenceEquals(p2, null))
        {
            return !object.ReferenceEquals(p1, null);
        }
        if (object.ReferenceEquals(p1, null))
        {
            return true;
        }
        return !(p1.id == p2.id);
    }

    public override bool Equals(object obj)
    {
        return base.Equals(obj);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    // -------------------------------------------------------
    // 読み書き処理

    public virtual bool ReadCsv(DataRW data)
    {
        // CSV rows go through the same sub-block wrapper as binary reads unless a subclass
        // overrides this.
        return __Read(data);
    }

    public bool __Read(DataRW data)
    {
        // Each row is read inside its own sub, and FinishSub runs whatever Read returns.
        DataRW sub = data.CreateSub();
        bool bResult = Read(sub);
        sub.FinishSub();
        return bResult;
    }

    public virtual bool Read(DataRW data)
    {
        return RW(data);
    }

    public bool __Write(DataRW data)
    {
        DataRW sub = data.CreateSub();
        bool bResult = Write(sub);
        sub.FinishSub();
        return bResult;
    }

    public virtual bool Write(DataRW data)
    {
        return RW(data);
    }

    /// <summary>
    /// The base version fails, so a subclass that overrides neither RW nor Read and Write cannot be
    /// loaded or saved.
    /// </summary>
    protected virtual bool RW(DataRW data)
    {
        return false;
    }

    public virtual void Release()
    {
    }

    protected virtual void StartReadCsv()
    {
    }

    // 有効なデータの判定
    public virtual bool isValid()
    {
        // this != null goes through the overloaded operator and is true for any instance, so the
        // check comes down to id > 0.
        return this != null && id > 0;
    }

    public virtual void Clear()
    {
        id = 0;
    }

    // 関連付け処理
    public virtual bool SetupCsv(ConstBaseData[] data)
    {
        return true;
    }

    /// <summary>
    /// ファイル読み込み
    /// </summary>
    static string[] ReadLine(StreamReader sr)
    {
        // 一行読み込み
        string readLine = sr.ReadLine();
        string[] values;

        // かんまで分ける
        values = SplitCsv_Extension.SplitCsv(readLine, ',');

        foreach (var v in values)
        {
            v.Trim();
        }

        return values;
    }

    /// <summary>
    /// CSVファイル読み込み
    /// </summary>
    static public ConstBaseDataArray<Type> ReadCsv<Type>(string path, int nMax, bool isCopy) where Type : ConstBaseData, new()
    {
        // Returns null on every platform except the Windows editor and whenever debug mode is off,
        // so ReadNormal falls back to binary there.
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            return null;
        }

        ConstBaseDataArray<Type> cls = null;

        if (CationGameController.isDebugMode == false) { return null; }

        string readFilePath;

        // Only the table named MapSetting, compared case-insensitively, is read from the map data
        // folder; every other table comes from the plan CSV folder.
        if (String.Compare(path, "MapSetting", true) == 0)
        {
            readFilePath = Application.dataPath + "/../WorkData/MapData/" + path + ".csv";
        }
        else
        {
            readFilePath = Application.dataPath + "/../PlanData/Data/Csv/" + path + ".csv";
        }

        // Used only as the copy destination when isCopy is set.
        string writeFilePath = Application.dataPath + "/../WorkData/DataCsv/" + path + ".csv";

        StreamReader reader = null;

        try
        {
            reader = new StreamReader(readFilePath);
        }
        catch (FileNotFoundException e)
        {
            Debug.LogError(string.Format("{0} FileNotFoundException.", e.ToString()));
            return null;
        }
        catch (DirectoryNotFoundException e)
        {
            Debug.LogError(string.Format("{0} DirectoryNotFoundException.", e.ToString()));
            return null;
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("{0} Exception caught.", e.ToString()));
            return null;
        }

        string[] values = null;

        // StartReadCsv is called once on a throwaway instance before any row is read, as a hook
        // for subclasses.
        new Type().StartReadCsv();

        try
        {

            cls = new ConstBaseDataArray<Type>();
            // The slot count stays fixed at nMax; unlike the binary path, it is not raised to fit
            // larger ids.
            cls.Alloc(nMax);

            while (reader.Peek() != (-1))
            {
                // 一行読み込み
                values = ReadLine(reader);

                DataRW data = new DataRW(values);

                Type c = new Type();
                // Each line becomes one row placed at its own id. Rows whose ReadCsv returns false
                // are dropped without a log, and a later row with the same id replaces an earlier
                // one. Ids of nMax or more are logged, so with nMax 100 an id of 100 reports
                // MAX=99.
                if (c.ReadCsv(data))
                {
                    if (!data.isError)
                    {
                        if (c.id < nMax)
                        {
                            cls[c.id] = c;
                        }
                        else
                        {
                            Debug.LogError(string.Format("{0}:ID Over (ID={1}, MAX={2})", c.GetType().ToString(), c.id, nMax - 1));
                        }
                    }
                    else
                    {
                        Debug.LogError(string.Format("{0}:Error!!", c.GetType().ToString()));
                    }
                }


            }

            reader.Close();
        }
        catch (FileNotFoundException)
        {
            return null;
        }
        catch (Exception e)
        {
            // Any exception while parsing discards the whole table and returns null; the log
            // includes the last line read.
            Debug.LogError(string.Format("{0} Exception caught. '{1}':{2}", e.ToString(), path, values.DumpArray()));
            return null;
        }




        // A setup failure is only logged; the table is still copied and returned.
        if (!cls.SetupCsv())
        {
            Debug.LogError("SetupCsv failer '" + path + "'");
        }

        // ファイルをコピー
        if (isCopy)
        {
            File.Copy(readFilePath, writeFilePath, true);
        }


        // csvクラスを渡す



        return cls;
    }

    static public bool Write<Type>(string filename, string path, ConstBaseDataArray<Type> data) where Type : ConstBaseData, new()
    {
        // Serialises with GetRootData and writes filename.bytes. A null path means the default
        // binary work folder, which is created if needed. Returns false when data is null or any
        // row fails to serialise.
        byte[] bytes = (data != null) ? data.GetRootData() : null;
        if (bytes != null)
        {
            // path が null の場合はゲーム内で使用するデータ (data/datas に入れる TextAsset)
            string writePath = (path != null) ? path : Application.dataPath + "/../WorkData/DataBin";
            Directory.CreateDirectory(writePath);
            File.WriteAllBytes(writePath + "/" + filename + ".bytes", bytes);
            return true;
        }
        return false;
    }

    /// <summary>
    /// バイナリファイル読み込み
    /// </summary>
    static public ConstBaseDataArray<Type> Read<Type>(string filename, string path, int nMax) where Type : ConstBaseData, new()
    {
        byte[] bytes = null;
        // Zip data takes priority over the asset bundle, and the result is null when neither
        // yields bytes. Only the header is parsed here; rows decode lazily later.
        if (ConstData.zipData != null)
        {
            bytes = ConstData.zipData.GetData(filename);
        }
        else if (ConstData.assetBundle != null)
        {
            TextAsset ta = ConstData.assetBundle.LoadAsset(filename) as TextAsset;
            if (ta != null) { bytes = ta.bytes; }
        }

        if (bytes != null)
        {
            ConstBaseDataArray<Type> data = new ConstBaseDataArray<Type>();
            data.AllocAsRootData(bytes, nMax);
            return data;
        }
        return null;
    }

    /// <summary>
    /// ファイル読み込み（通常版）
    /// </summary>
    static public ConstBaseDataArray<Type> ReadNormal<Type>(string filename, int nMax, string path, bool isReadCsv, bool isWriteBinary = true) where Type : ConstBaseData, new()
    {
        ConstBaseDataArray<Type> cls = null;

        // CSV is tried first when requested. On success it is exported to binary, copied only when
        // path is null, and returned. When it yields null, for example on other platforms, the
        // binary file is read instead.
        if (isReadCsv)
        {
            // path が null の場合はゲーム内で使用するデータとみなして保存する
            bool isCopy = path == null ? true : false;

            // CSVファイル読み込み
            cls = ReadCsv<Type>(filename, nMax, isCopy);

            if (cls != null)
            {
                if (isWriteBinary)
                {
                    // バイナリファイル書き出し
                    Write<Type>(filename, path, cls);
                }
                return cls;
            }
        }

        // バイナリファイル読み込み
        return Read<Type>(filename, path, nMax);
    }

    public virtual bool CompareData(ConstBaseData data)
    {
        // Logs and then throws NotSupportedException, so any caller comparing rows needs a
        // subclass override.
        Debug.LogError("Must override CompareData method : " + data.ToString());
        throw new System.NotSupportedException();
    }
}
