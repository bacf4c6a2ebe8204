/*
 * Serializes game data through one call path that both reads and writes. Each RW-style method
 * checks type and either takes the next value from a string array or BinaryReader, or writes the
 * given value to a BinaryWriter. It returns the value in every case, so the same `x = d.RW(x)`
 * line serves both load and save. Counts and lengths use a compact variable-length integer format
 * (RW_MS), while plain RW uses BinaryWriter's fixed widths. CreateSub and FinishSub nest a child
 * DataRW whose bytes, optionally zip-compressed, are stored in the parent as a length-prefixed
 * block. Reads that run out of data return the value passed in instead of throwing, and reader and
 * writer must make the same calls in the same order for the data to line up.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// The constructor that is used fixes the mode for the object's lifetime; a child made by CreateSub
/// keeps a link to its creator until FinishSub.
/// </summary>
public class DataRW
{
    /// <summary>
    /// 文字列読み込みのみ対応
    /// </summary>
    /// <param name="s"></param>
    public DataRW(string []s)
    {
        parent = null;
        isError = false;
        strings = s;
        // nIndex advances by one for every value read in string mode, so the order of the array
        // must match the order of the RW calls.
        nIndex = 0;
        type = RWType.ReadString;
    }

    public DataRW(System.IO.BinaryReader b)
    {
        parent = null;
        isError = false;
        br = b;
        memoryStream = b.BaseStream as MemoryStream;
        type = RWType.ReadBinary;
    }
    public DataRW(System.IO.BinaryWriter b)
    {
        parent = null;
        isError = false;
        bw = b;
        // Kept so GetBinary and FinishSub can take the written bytes; when the writer's stream is
        // not a MemoryStream this is null and a top-level GetBinary returns null.
        memoryStream = b.BaseStream as MemoryStream;
        type = RWType.WriteBinary;
    }
    // Destructor
    ~DataRW()
    {
        // Calls FinishSub for a child that still has a parent; an explicit FinishSub clears
        // parent, which makes this call do nothing.
        FinishSub();
    }

    /// <summary>
    /// Top-level writer over a growable MemoryStream with no parent; collect the result with
    /// GetBinary.
    /// </summary>
    static public DataRW CreateWriter() 
    {
        var ms = new System.IO.MemoryStream();
        var bw = new System.IO.BinaryWriter(ms);
        return new DataRW(bw);
    }
    /// <summary>
    /// Top-level reader whose stream length bounds every CheckReadSize test, so reads past the end
    /// of buffer return their fallbacks.
    /// </summary>
    static public DataRW CreateReader(byte []buffer) 
    {
        var ms = new System.IO.MemoryStream(buffer);
        var br = new System.IO.BinaryReader(ms);
        return new DataRW(br);
    }
    /// <summary>
    /// The length is discarded here, so the returned array can carry unused bytes after the data.
    /// </summary>
    public byte[] GetBinary() { int dmy; return GetBinary(out dmy); }
    public byte[] GetBinary(out int nLength)
    {
        nLength = 0;
        if (type == RWType.WriteBinary)
        {
            // Called on a child, it first finishes the child, which appends the child's block to
            // the parent, and then returns the parent's buffer; after this the child no longer has
            // a parent.
            if(parent != null)
            {
                var old = parent;
                FinishSub();
                return old.GetBinary(out nLength);
            }
            else
            if(memoryStream != null)
            {
                // GetBuffer returns the stream's whole internal array, which can be longer than
                // what was written, so nLength is the count of valid bytes.
                nLength = (int)memoryStream.Length;
                return memoryStream.GetBuffer();
            }
        }
        return null;
    }

    DataRW CreateSub_ReadBinary(int nLength, bool isCompress)
    {
        // A block length of 0 gives no child, so a block the writer left empty comes back as null
        // and the caller must check before using it.
        if (nLength > 0)
        {
            var aComp = new byte[nLength];
            br.Read(aComp, 0, nLength);
            var memoryCompress = new MemoryStream(aComp);
            System.IO.Stream s = memoryCompress;
            if (isCompress)
            {
                var zipStream = new ZipInputStream(memoryCompress);
                var ze = zipStream.GetNextEntry();
                // If there is no first entry or it is not named "data", s stays the raw block and
                // the bytes are read as uncompressed.
                if(ze != null && ze.Name == "data") {
                    s = zipStream;
                }
            }
            var brEx = new BinaryReader(s);
            // The child reads only from this copied block, so whatever it leaves unread has
            // already been consumed from the parent.
            return new DataRW(brEx) { parent = this };
        }
        return null;
    }
    /// <summary>
    /// DataRWでReadとWriteを入れ子にする場合、サイズ不定のデータが含まれていると辛いので再帰的に処理できる用にしておく
    /// </summary>
    /// <param name="isCompress">trueなら圧縮する. DataRWは一旦parent->this->parentとアクセスが数珠つなぎになり、終わるときは逆方向にFinishSubを実施</param>
    /// <returns></returns>
    public DataRW CreateSub(bool isCompress = false)
    {
        // Writer and reader must pass the same isCompress, and the writer must not write to this
        // parent between CreateSub and FinishSub. The child's block lands in the parent only at
        // FinishSub, while the reader consumes it at CreateSub.
        switch (type)
        {
            case RWType.WriteBinary:
                var ms = new System.IO.MemoryStream();
                Stream s = ms;
                if (isCompress)
                {
                    var zipStream = new ZipOutputStream(ms);
                    // Maximum deflate level into a single entry named "data", the name
                    // CreateSub_ReadBinary looks for on the read side.
                    zipStream.SetLevel(9);
                    var ze = new ZipEntry("data");
                    zipStream.PutNextEntry(ze);
                    s = zipStream;
                }
                var bw = new System.IO.BinaryWriter(s);
                // memoryStream is set to the raw ms rather than the zip stream, so FinishSub
                // measures and copies the compressed bytes.
                return new DataRW(bw) { parent = this, memoryStream = ms };
            case RWType.ReadBinary:
                // Reads the block length written by FinishSub; if the stream is exhausted the
                // fallback 0 comes back and no child is made.
                var nLength = RW_MS(0u);
                return CreateSub_ReadBinary((int)nLength, isCompress);
            case RWType.ReadString:
                // String input has no nested blocks, so the same instance is returned; its
                // FinishSub does nothing because parent is null.
                return this;
        }
        return null;
    }
    /// <summary>
    /// CreateSubしたDataRWを終える
    /// </summary>
    public void FinishSub()
    {
        // Only a child created by CreateSub has a parent, so calling this on a top-level instance
        // or a second time does nothing.
        if (parent != null)
        {
            switch (type)
            {
                case RWType.WriteBinary:
                    // The zip stream has to be finished first so that all compressed bytes reach
                    // memoryStream before its length is taken.
                    if (bw.BaseStream is ZipOutputStream)
                    {
                        ((ICSharpCode.SharpZipLib.Zip.Compression.Streams.DeflaterOutputStream)(bw.BaseStream as ZipOutputStream)).Finish();
                    }
                    var nLength = (int)memoryStream.Length;
                    // The block is a varint length followed by the bytes. Example: a child that
                    // wrote 300 uncompressed bytes adds AC 02 to the parent, then the 300 bytes.
                    parent.RW_MS((uint)nLength);
                    if (nLength > 0)
                    {
                        parent.bw.Write(memoryStream.GetBuffer(), 0, nLength);
                    }
                    break;
                case RWType.ReadBinary:
                    break;
                case RWType.ReadString:
                    break;
            }
            // Clearing parent makes any later FinishSub, including the finalizer's, a no-op.
            parent = null;
        }
    }

    /// <summary>
    /// Shared count prefix for the fixed-size RWArray family: it writes nLen as an unsigned varint
    /// or reads the stored count. In ReadString mode it returns 0, so those arrays are left
    /// unchanged.
    /// </summary>
    int RWArrayNumInside(int nLen)
    {
        switch (type)
        {
            case RWType.ReadBinary:
                return (int)RW_MS(0u);
            case RWType.WriteBinary:
                RW_MS((uint)nLen);
                return nLen;
            default:
                return 0;
        }
    }
    public RWType type { get; set; }
    /// <summary>
    /// RW_Indexが返すArrayを作るためのサイズを読み込む
    /// </summary>
    public int RWArrayNum<Type>(Type[] value) where Type : GameDataBase
    {
        // Moves only the count, not the elements, so a reader can size an array before calling
        // RWArray_Index.
        return RWArrayNumInside(value.Length);
    }

    //object type, value or ConstBaseData
    public bool RWArray_Index<Type>(Type[] dataList, Type []value) where Type : GameDataBase
    {
        // Each element is stored as its index in dataList through RW_Index, not by its contents.
        // In read mode the loop runs to the stored count without comparing it with value.Length,
        // so value must already be long enough.
        int num = RWArrayNumInside(value.Length);

        for (int i = 0; i < num; ++i)
        {
            value[i] = RW_Index(dataList, value[i]);
        }
        return true;
    }
    //object type, value or ConstBaseData
    public bool RWArray_Index<Type>(ConstBaseDataArray<Type> dataList, Type[] value) where Type : ConstBaseData, new()
    {
        // Same layout as the array overload above, with indices looked up in a ConstBaseDataArray.
        int num = RWArrayNumInside(value.Length);

        for (int i = 0; i < num; ++i)
        {
            value[i] = RW_Index(dataList, value[i]);
        }
        return true;
    }
    public bool RWArray(bool[] value)
    {
        // Count as a varint, then each element at the fixed width of RW (one byte per bool).
        int num = RWArrayNumInside(value.Length);

        for (int i = 0; i < num; ++i)
        {
            value[i] = RW(value[i]);
        }
        return true;
    }
    public bool RWArray(byte[] value)
    {
        int num = RWArrayNumInside(value.Length);

        for (int i = 0; i < num; ++i)
        {
            value[i] = RW(value[i]);
        }
        return true;
    }

    public bool RWArray(char[] value)
    {
        int num = RWArrayNumInside(value.Length);

        for (int i = 0; i < num; ++i)
        {
            value[i] = RW(value[i]);
        }
        return true;
    }
    public bool RWArray(ushort[] value)
    {
        // Elements use two fixed bytes each here; RWArray_MS(ushort[]) uses the varint format
        // instead.
        int num = RWArrayNumInside(value.Length);
        for (int i = 0; i < num; ++i)
        {
            value[i] = RW(value[i]);
        }
        return true;
    }

    public bool RWArray(short[] value)
    {
        var num = RWArrayNumInside(value.Length);

        for (int i = 0; i < num; ++i)
        {
            value[i] = RW(value[i]);
        }
        return true;
    }
    public bool RWArray(uint[] value)
    {
        int num = RWArrayNumInside(value.Length);

        for (int i = 0; i < num; ++i)
        {
            value[i] = RW(value[i]);
        }
        return true;
    }
    public bool RWArray(int[] value)
    {
        var num = RWArrayNumInside(value.Length);

        for (int i = 0; i < num; ++i)
        {
            // RW(int, null) stores four fixed bytes per element, unlike RWArray_MS(int[]), which
            // uses the signed varint.
            value[i] = RW(value[i], null);
        }
        return true;
    }

    public bool RWArray(ulong[] value)
    {
        var num = RWArrayNumInside(value.Length);

        for (int i = 0; i < num; ++i)
        {
            value[i] = RW(value[i]);
        }
        return true;
    }
    public bool RWArray(long[] value)
    {
        var num = RWArrayNumInside(value.Length);

        for (int i = 0; i < num; ++i)
        {
            value[i] = RW(value[i]);
        }
        return true;
    }
    public bool RWArray_MS(bool[] value)
    {
        // Same layout as RWArray but through RW_MS; for bool, byte and char the bytes match
        // RWArray exactly, since RW_MS forwards to RW for those types.
        int num = RWArrayNumInside(value.Length);

        for (int i = 0; i < num; ++i)
        {
            value[i] = RW_MS(value[i], null);
        }
        return true;
    }
    public bool RWArray_MS(byte[] value)
    {
        int num = RWArrayNumInside(value.Length);

        for (int i = 0; i < num; ++i)
        {
            value[i] = RW_MS(value[i], null);
        }
        return true;
    }

    public bool RWArray_MS(char[] value)
    {
        int num = RWArrayNumInside(value.Length);

        for (int i = 0; i < num; ++i)
        {
            value[i] = RW_MS(value[i], null);
        }
        return true;
    }
    public bool RWArray_MS(ushort[] value)
    {
        // Elements go through the unsigned varint, so values under 0x80 take one byte instead of
        // two.
        int num = RWArrayNumInside(value.Length);
        for (int i = 0; i < num; ++i)
        {
            value[i] = RW_MS(value[i], null);
        }
        return true;
    }

    public bool RWArray_MS(short[] value)
    {
        // Elements go through the signed varint, which keeps the sign in bit 0x40 of the first
        // byte.
        var num = RWArrayNumInside(value.Length);

        for (int i = 0; i < num; ++i)
        {
            value[i] = RW_MS(value[i], null);
        }
        return true;
    }
    public bool RWArray_MS(uint[] value)
    {
        int num = RWArrayNumInside(value.Length);

        for (int i = 0; i < num; ++i)
        {
            value[i] = RW_MS(value[i], null);
        }
        return true;
    }
    public bool RWArray_MS(int[] value)
    {
        var num = RWArrayNumInside(value.Length);

        for (int i = 0; i < num; ++i)
        {
            value[i] = RW_MS(value[i], null);
        }
        return true;
    }
    public int[] RWArray_MS2(int[] value)
    {
        // Unlike RWArray, this allocates its own array on read, so the caller must assign the
        // result. Null and empty arrays are both written as count 0 and both read back as null.
        if (isRead)
        {
            int iNum = (int)RW_MS(0u);
            if (iNum > 0)
            {
                value = new int[iNum];
                for (int i = 0; i < value.Length; ++i)
                {
                    // Elements use the signed varint, so negative values are allowed down to an
                    // absolute value below 0x1fffffff.
                    value[i] = RW_MS(value[i]);
                }
            }
            else
            {
                value = null;
            }
        }
        else
        {
            if(value != null)
            {
                RW_MS((uint)value.Length);
                for (int i = 0; i < value.Length; ++i)
                {
                    RW_MS(value[i]);
                }
            }
            else
            {
                // RW_MS(0) picks the signed int overload; 0 encodes as the single byte 00 in both
                // varint formats, so the unsigned count read matches.
                RW_MS(0);
            }
        }
        return value;
    }
    public int[] RWArray_MSU2(int[] value)
    {
        if (isRead)
        {
            int iNum = (int)RW_MS(0u);
            if (iNum > 0)
            {
                // The caller's array is reused only when its length already equals the stored
                // count; otherwise a new one is made.
                if(value == null || value.Length != iNum)
                {
                    value = new int[iNum];
                }
                for (int i = 0; i < value.Length; ++i)
                {
                    // Elements use the unsigned varint: a negative int such as -1 becomes
                    // 0xFFFFFFFF, which exceeds the limit and makes the write throw
                    // NotSupportedException.
                    value[i] = (int)RW_MS((uint)value[i]);
                }
            }
            else
            {
                value = null;
            }
        }
        else
        {
            if (value != null)
            {
                RW_MS((uint)value.Length);
                for (int i = 0; i < value.Length; ++i)
                {
                    RW_MS((uint)value[i]);
                }
            }
            else
            {
                RW_MS(0);
            }
        }
        return value;
    }

    public ulong[] RWArray_MSU2(ulong[] value)
    {
        if (isRead)
        {
            // The count is a varint, but each ulong takes eight fixed bytes through RW; on read a
            // new array is always allocated.
            int iNum = (int)RW_MS(0u);
            if (iNum > 0)
            {
                value = new ulong[iNum];
                for (int i = 0; i < value.Length; ++i)
                {
                    value[i] = RW(value[i]);
                }
            }
            else
            {
                value = null;
            }
        }
        else
        {
            if (value != null)
            {
                RW_MS((uint)value.Length);
                for (int i = 0; i < value.Length; ++i)
                {
                    RW(value[i]);
                }
            }
            else
            {
                RW_MS(0);
            }
        }
        return value;
    }
    public float[] RWArray2(float[] value)
    {
        if (isRead)
        {
            int iNum = (int)RW_MS(0u);
            if (iNum > 0)
            {
                // The caller's array is reused when its length matches the stored count; each
                // float takes four fixed bytes.
                if (value == null || value.Length != iNum)
                {
                    value = new float[iNum];
                }
                for (int i = 0; i < value.Length; ++i)
                {
                    value[i] = RW(value[i]);
                }
            }
            else
            {
                value = null;
            }
        }
        else
        {
            if (value != null)
            {
                RW_MS((uint)value.Length);
                for (int i = 0; i < value.Length; ++i)
                {
                    RW(value[i]);
                }
            }
            else
            {
                RW_MS(0);
            }
        }
        return value;
    }
    public bool RWArray(float[] value)
    {
        var num = RWArrayNumInside(value.Length);

        for (int i = 0; i < num; ++i)
        {
            value[i] = RW(value[i]);
        }
        return true;
    }
    /// <summary>
    /// Fixed-width count, one byte here and two or four in the overloads below. In string mode nMax
    /// is returned without consuming a string.
    /// </summary>
    public byte RWArrayNum(byte value, uint nMax)
    {
        switch (type)
        {
            case RWType.ReadString:
            case RWType.ReadBinary:
                return ReadArrayNumByte(value, nMax);
            case RWType.WriteBinary:
                WriteArrayNumByte(value);
                return value;
        }
        return value;
    }
    public ushort RWArrayNum(ushort value, uint nMax)
    {
        switch (type)
        {
            case RWType.ReadString:
            case RWType.ReadBinary:
                return ReadArrayNumUInt16(value, nMax);
            case RWType.WriteBinary:
                WriteArrayNumUInt16(value);
                return value;
        }
        return value;
    }
    public uint RWArrayNum(uint value, uint nMax)
    {
        switch (type)
        {
            case RWType.ReadString:
            case RWType.ReadBinary:
                return ReadArrayNumUInt32(value, nMax);
            case RWType.WriteBinary:
                WriteArrayNumUInt32(value);
                return value;
        }
        return value;
    }
    /// <summary>
    /// プリミティブな型は書き込める
    /// </summary>
    public string RW(string value)
    {
        switch (type)
        {
            case RWType.ReadString:
            case RWType.ReadBinary:
                return ReadString(value);
            case RWType.WriteBinary:
                Write(value);
                return value;
        }
        return value;
    }

    public bool RW(bool value)
    {
        return RW(value, null);
    }
    public bool RW(bool value, DataConv conv)
    {
        var ret = value;
        switch (type)
        {
            case RWType.ReadString:
            case RWType.ReadBinary:
                // The fallback is the incoming bool mapped to 1 or 0, so an exhausted stream
                // returns the caller's value. Any nonzero byte reads as true.
                ret = ReadByte((byte)((value) ? 1 : 0), conv) != 0;
                break;
            case RWType.WriteBinary:
                Write((byte)((value) ? 1 : 0));
                ret = value;
                break;
        }
        return ret;
    }
    public byte RW(byte value)
    {
        return RW(value, null);
    }
    public byte RW(byte value, DataConv conv)
    {
        switch (type)
        {
            case RWType.ReadString:
            case RWType.ReadBinary:
                return ReadByte(value, conv);
            case RWType.WriteBinary:
                Write(value);
                return value;
        }
        return value;
    }
    public char RW(char value)
    {
        return RW(value, null);
    }
    public char RW(char value, DataConv conv)
    {
        switch (type)
        {
            case RWType.ReadString:
            case RWType.ReadBinary:
                return ReadChar(value, conv);
            case RWType.WriteBinary:
                Write(value);
                return value;
        }
        return value;
    }
    public ushort RW(ushort value)
    {
        return RW(value, null);
    }
    public ushort RW(ushort value, DataConv conv)
    {
        switch (type)
        {
            case RWType.ReadString:
            case RWType.ReadBinary:
                return ReadUInt16(value, conv);
            case RWType.WriteBinary:
                Write(value);
                return value;
        }
        return value;
    }
    public short RW(short value)
    {
        return RW(value, null);
    }
    public short RW(short value, DataConv conv)
    {
        switch (type)
        {
            case RWType.ReadString:
            case RWType.ReadBinary:
                return ReadInt16(value, conv);
            case RWType.WriteBinary:
                Write(value);
                return value;
        }
        return value;
    }
    public uint RW(uint value)
    {
        return RW(value, null);
    }
    public uint RW(uint value, DataConv conv)
    {
        switch (type)
        {
            case RWType.ReadString:
            case RWType.ReadBinary:
                return ReadUInt32(value, conv);
            case RWType.WriteBinary:
                Write(value);
                return value;
        }
        return value;
    }
    public int RW(int value)
    {
        return RW(value, null);
    }
    public int RW(int value, DataConv conv)
    {
        switch (type)
        {
            case RWType.ReadString:
            case RWType.ReadBinary:
                return ReadInt32(value, conv);
            case RWType.WriteBinary:
                Write(value);
                return value;
        }
        return value;
    }
    /// <summary>
    /// Float, long and ulong take no DataConv; in string mode they use the type's own Parse.
    /// </summary>
    public float RW(float value)
    {
        switch (type)
        {
            case RWType.ReadString:
            case RWType.ReadBinary:
                return ReadSingle(value);
            case RWType.WriteBinary:
                Write(value);
                return value;
        }
        return value;
    }
    public long RW(long value)
    {
        switch (type)
        {
            case RWType.ReadString:
            case RWType.ReadBinary:
                return ReadInt64(value);
            case RWType.WriteBinary:
                Write(value);
                return value;
        }
        return value;
    }
    public ulong RW(ulong value)
    {
        switch (type)
        {
            case RWType.ReadString:
            case RWType.ReadBinary:
                return ReadUInt64(value);
            case RWType.WriteBinary:
                Write(value);
                return value;
        }
        return value;
    }
    public System.Collections.BitArray RW(System.Collections.BitArray value)
    {
        // An empty BitArray writes and reads nothing. In read mode the existing value's size
        // decides bbuf, so the reader's BitArray must be at least as large as the writer's.
        if(value.Count > 0)
        {
            var bbuf = new byte[(int)Mathf.CeilToInt(value.Count / 8f)];
            value.CopyTo(bbuf, 0);
            if(RWArray(bbuf))
            {
                // The rebuilt BitArray has bbuf.Length times 8 bits: a 10-bit array is stored as 2
                // bytes and comes back with 16 bits.
                value = new System.Collections.BitArray(bbuf);
            }
        }

        return value;
    }
    public bool RW_S<Type>(Type obj) where Type : SavedBaseStructInterface
    {
        // The object is serialized into its own stream first, so its byte count is known and can
        // be written as a varint before the bytes.
        if (isWrite)
        {
            var inMemoryStream = new MemoryStream();
            var binaryWriter = new BinaryWriter(inMemoryStream);
            var d = new DataRW(binaryWriter);
            obj.RWInside(d);
            RW_MS((uint)inMemoryStream.Length);
            if (inMemoryStream.Length > 0)
            {
                bw.Write(inMemoryStream.GetBuffer(), 0, (int)inMemoryStream.Length);
            }
        }
        else//isRead
        {
            // Reading the whole stored block before RWInside runs means the outer reader advances
            // by exactly that length, however much RWInside consumes or whether it fails.
            uint nMemoryLen = (uint)RW_MS(0u);
            if(nMemoryLen > 0)
            {
                var buffer = new byte[nMemoryLen];
                br.Read(buffer, 0, (int)nMemoryLen);
                var inMemoryStream = new MemoryStream(buffer);
                var binaryReader = new BinaryReader(inMemoryStream);
                var d = new DataRW(binaryReader);
                //bSuccessはローカルファイルの変更とかで失敗する可能性はある
                return obj.RWInside(d);
            }
        }
        // Reached after a write, or when the stored length is 0, in which case obj is left
        // unchanged.
        return true;
    }
    //obj receives value in when RW, use slow for read
    public Type[] RW_S<Type>(Type[] obj) where Type : SavedBaseStructInterface, new()
    {
        // Stores the element count as a varint, then all elements together in one CreateSub block.
        // Null and empty arrays are written as 0 and read back as null; in ReadString mode obj is
        // returned untouched.
        switch (type)
        {
            case RWType.ReadBinary:
                {
                    int nLen = (int)RW_MS(0u);
                    if (nLen == 0) return null;
                    Type[] values;
                    if (obj != null)
                    {
                        // When an array is passed in it is reused whatever its length, with every
                        // element cleared first, so the result keeps obj's length rather than the
                        // stored count.
                        values = obj;
                        for (int i = 0; i < values.Length; ++i) { values[i].Clear(); }
                    }
                    else
                    {
                        values = new Type[nLen];
                    }
                    var dInner = CreateSub();
                    for (int i = 0; i < nLen; ++i)
                    {
                        // Stored elements beyond values.Length are still read into a throwaway
                        // object so the following ones stay aligned; they are then dropped.
                        if (i < values.Length)
                        {
                            bool bSuccess = false;
                            values[i] = (Type)RW_S2(values[i], dInner, out bSuccess);
                            // An element whose RWInside reports failure is cleared rather than
                            // left half-filled.
                            if (!bSuccess) values[i].Clear();
                        }
                        else
                        {
                            var newObj = new Type();
                            newObj.RWInside(dInner);
                        }
                    }
                    // The block was already consumed in full when CreateSub ran, so bytes left
                    // unread by the elements do not shift later reads in this reader.
                    dInner.FinishSub();
                    return values;
                }
            case RWType.WriteBinary:
                if (obj == null || obj.Length == 0)
                {
                    RW_MS(0);
                }
                else
                {
                    RW_MS((uint)obj.Length);
                    var rwInner = CreateSub();
                    for (int i = 0; i < obj.Length; ++i)
                    {
                        obj[i].RWInside(rwInner);
                    }
                    rwInner.FinishSub();
                }
                break;
        }
        return obj;
    }

    public SavedBaseStructInterface RW_S2(SavedBaseStructInterface s, DataRW data, out bool bSuccess)
    {
        // Returns the object together with the RWInside result, so the array loop can assign the
        // element and test the outcome in one call.
        bSuccess = s.RWInside(data);
        return s;
    }
    public Type RW_Index<Type>(Type []objList, Type obj) where Type : GameDataBase
    {
        switch (type)
        {
            case RWType.ReadBinary:
                {
                    // The object is stored as its position in objList as a signed varint. The -1
                    // passed in comes back if the stream is exhausted and falls outside the range,
                    // so the result is null.
                    int nIndex = RW_MS(-1);
                    if (nIndex >= 0 && nIndex < objList.Length)
                    {
                        return objList[nIndex];
                    }
                    else
                    {
                        return null;
                    }
                }
            case RWType.WriteBinary:
                {
                    // Whatever Find returns is written as is; on read, only an index inside
                    // objList maps back to an element.
                    int nIndex = objList.Find(obj);
                    RW_MS(nIndex);
                }
                break;
        }
        return obj;
    }

    public Type RW_Index<Type>(ConstBaseDataArray<Type> objList, Type obj) where Type : ConstBaseData, new()
    {
        switch (type)
        {
            case RWType.ReadBinary:
                {
                    int nIndex = RW_MS(-1);
                    if (nIndex >= 0 && nIndex < objList.Length)
                    {
                        return objList[nIndex];
                    }
                    else
                    {
                        return null;
                    }
                }
            case RWType.WriteBinary:
                {
                    int nIndex = objList.Find(obj);
                    RW_MS(nIndex);
                }
                break;
        }
        return obj;
    }
    /// <summary>
    /// For bool, byte and char the varint form adds nothing, so RW_MS uses the plain one-byte RW.
    /// </summary>
    public bool RW_MS(bool value){return RW(value);}
    public bool RW_MS(bool value, DataConv conv) { return RW(value, conv); }
    public byte RW_MS(byte value) { return RW(value); }
    public byte RW_MS(byte value, DataConv conv) { return RW(value, conv); }
    public char RW_MS(char value) { return RW(value); }
    public char RW_MS(char value, DataConv conv) { return RW(value, conv); }
    /// <summary>
    /// Widened to the 32-bit varint and cast back on return; a ushort of 0xFFFF takes the four-byte
    /// form.
    /// </summary>
    public ushort RW_MS(ushort value) { return (ushort)RW_MS((uint)value); }
    public ushort RW_MS(ushort value, DataConv conv) { return (ushort)RW_MS((uint)value, conv); }
    public short RW_MS(short value) { return (short)RW_MS((int)value); }
    public short RW_MS(short value, DataConv conv) { return (short)RW_MS((int)value, conv); }
    public uint RW_MS(uint value) 
    { 
        return RW_MS(value, null); 
    }
    public int RW_MSU(int value) 
    {
        // A negative value is logged, then cast to uint, where it exceeds the varint limit and the
        // write throws.
        if (value < 0) Debug.LogError("RW_MSU can write plus value only. write value is " + value ); 
        return (int)RW_MS((uint)value, null); 
    }

    /// <summary>
    /// Unsigned varint: values below 0x80 take one byte, below 0x4000 two bytes, and otherwise four
    /// bytes. Those are two bytes of 7 bits with continuation flag 0x80, then a ushort holding bits
    /// 14 to 29. Example: 300 is written AC 02, since 300 &amp; 0x7f is 0x2C plus the flag, and 300
    /// &gt;&gt; 7 is 2.
    /// </summary>
    public uint RW_MS(uint value, DataConv conv) 
    {
        switch (type)
        {
            case RWType.ReadString:
                // String input has no varint form, so the value is parsed from the next entry like
                // any uint.
                return ReadUInt32(value, conv);
            case RWType.ReadBinary:
                {
                    var code = ReadByte(0xFF);
                    var result = code & 0x7fu;
                    if ((code & 0x80) != 0)
                    {
                        var code2 = ReadByte(0xFF);
                        result |= ((code2 & 0x7fu) << 7);
                        if ((code2 & 0x80) != 0)
                        {
                            result |= (uint)ReadUInt16(0xFFFF) << 14;
                            // An exhausted stream makes every ReadByte and ReadUInt16 return its
                            // 0xFF or 0xFFFF fallback, which assembles to exactly 0x3fffffff. That
                            // is why this value is treated as missing data and the caller's value
                            // is returned.
                            if (result == 0x3fffffff)
                            {
                                return value;//概ねエラー
                            }
                        }
                    }
                    return result;
                }
            case RWType.WriteBinary:
                {
                    // The four-byte form holds 30 bits, and 0x3fffffff itself is kept as the
                    // missing-data marker, so only values below it are written.
                    if (value >= 0x3fffffff) throw new System.NotSupportedException();
                    if (value < 0x80u)
                    {
                        Write((byte)value);
                    }
                    else
                    {
                        Write((byte)((value & 0x7fu) | 0x80u));
                        if (value < 0x4000)
                        {
                            Write((byte)((value & 0x3f80) >> 7));
                        }
                        else
                        {
                            Write((byte)((value & 0x3f80) >> 7 | 0x80));
                            Write((ushort)((value & 0x3fffc000) >> 14));
                        }
                    }
                }
                return value;
        }
        return value;
    }

    public int RW_MS(int value) { return RW_MS(value, null); }
    /// <summary>
    /// Signed varint: the first byte holds 6 bits of the absolute value, the sign in 0x40 and
    /// continuation in 0x80. The second byte adds 7 bits, and a ushort adds bits 13 to 28. Example:
    /// -5 is the single byte 0x45 and 100 is E4 01.
    /// </summary>
    public int RW_MS(int value, DataConv conv) 
    {
        switch (type)
        {
            case RWType.ReadString:
                return ReadInt32(value, conv);
            case RWType.ReadBinary:
                {
                    var code = ReadByte(0xFF);
                    var result = code & 0x3f;
                    bool isNegative = ((code & 0x40) != 0);
                    if ((code & 0x80) != 0)
                    {
                        var code2 = ReadByte(0xFF);
                        result |= ((code2 & 0x7f)) << 6;
                        if ((code2 & 0x80) != 0)
                        {
                            result |= ReadUInt16(0xFFFF) << 13;
                            // Exhausted input assembles to 0x1fffffff with the sign bit set, the
                            // same way 0x3fffffff does for the unsigned form, so that combination
                            // returns the caller's value.
                            if (result == 0x1fffffff && isNegative)
                            {
                                return value;//概ねエラー
                            }
                        }
                    }
                    return result * ((isNegative) ? -1 : 1);
                }
            case RWType.WriteBinary:
                {
                    bool isNegative = (value < 0);
                    // int.MinValue makes Math.Abs throw OverflowException before the range check
                    // is reached.
                    var absvalue = (uint)Math.Abs(value);
                    // The four-byte form holds 29 bits of magnitude, and 0x1fffffff is reserved as
                    // the missing-data marker.
                    if (absvalue >= 0x1fffffff) throw new System.NotSupportedException();

                    if (absvalue < 0x40u)
                    {
                        Write((byte)((byte)absvalue | ((isNegative) ? 0x40 : 0)));
                    }
                    else
                    {
                        Write((byte)(((absvalue & 0x3fu) | ((isNegative) ? 0x40 : 0) | 0x80)));
                        if (absvalue < 0x2000)
                        {
                            Write((byte)((absvalue & 0x1fc0) >> 6));
                        }
                        else
                        {
                            Write((byte)((absvalue & 0x1fc0) >> 6 | 0x80));
                            Write((ushort)((absvalue & 0x1fffe000) >> 13));//0b 0001 1111 1111 1111 1110 0000 0000 0000
                        }
                    }
                }
                return value;
        }
        return value;
    }
    public bool WriteArrayNumByte(byte value)
    {
        // Each Write overload writes only in WriteBinary mode and returns false in any other mode,
        // so calling it on a reader is a no-op.
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }
    public bool WriteArrayNumUInt16(ushort value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }
    public bool WriteArrayNumUInt32(uint value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }
    public bool Write(string value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                // BinaryWriter prefixes the UTF-8 bytes with their length, which is the format
                // br.ReadString reads back.
                bw.Write(value);
                return true;
        }
        return false;
    }

    public bool Write(byte value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }
    public bool Write(char value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }
    public bool Write(ushort value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }
    public bool Write(short value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }
    public bool Write(uint value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }
    public bool Write(int value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }
    public bool Write(float value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }
    public bool Write(long value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }
    public bool Write(ulong value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }
    public enum RWType
    {
        /// <summary>
        /// The constructors assign only ReadString, ReadBinary and WriteBinary; None and Max fall
        /// through every switch to the fallback paths.
        /// </summary>
        None,
        ReadString,
        ReadBinary,
        WriteBinary,
        Max,
    };
    public byte ReadArrayNumByte(byte value, uint nMax)
    {
        // In string mode a count is not stored in the text, so nMax stands in as the count and no
        // string is consumed.
        switch (type)
        {
            case RWType.ReadString:
                return (byte)nMax;
            case RWType.ReadBinary:
                return ReadByte(value);
        }
        return value;
    }
    public ushort ReadArrayNumUInt16(ushort value, uint nMax)
    {
        switch (type)
        {
            case RWType.ReadString:
                return (ushort)nMax;
            case RWType.ReadBinary:
                return ReadUInt16(value);
        }
        return value;
    }
    public uint ReadArrayNumUInt32(uint value, uint nMax)
    {
        switch (type)
        {
            case RWType.ReadString:
                return nMax;
            case RWType.ReadBinary:
                return ReadUInt32(value);
        }
        return value;
    }
    public string ReadString(string value)
    {
        switch (type)
        {
            case RWType.ReadString:
                // Past the end of strings, and when fewer bytes remain than needed in binary, the
                // fallback value is returned.
                if (nIndex < strings.Length)
                {
                    return strings[nIndex++].Replace("\\n", "\n");
                }
                break;
            case RWType.ReadBinary:
                {
                    if (CheckReadSize(br, 1))
                    {
                        return br.ReadString();
                    }
                    break;
                }
        }
        return value;
    }
    public bool CheckReadSize(System.IO.BinaryReader br, int nSize)
    {
        // Reports whether nSize more bytes remain. Every binary read checks this first and returns
        // its fallback on false, so truncated data gives defaults instead of EndOfStreamException.
        if (br.BaseStream.Length >= br.BaseStream.Position + nSize) return true;
        return false;
    }

    public byte ReadByte(byte value, DataConv conv = null)
    {
        switch (type)
        {
            case RWType.ReadString:
                if (nIndex < strings.Length)
                {
                    // A DataConv lets the caller turn text such as names into numbers; without
                    // one, the text must be a plain number.
                    if (conv != null) return conv.ConvByte(strings[nIndex++]);
                    var s = strings[nIndex++];
                    // Parse throws for text that is not a number in range; only running past the
                    // end of the array counts as missing data.
                    return byte.Parse(s);
                }
                break;
            case RWType.ReadBinary:
                {
                    if (CheckReadSize(br, 1))
                    {
                        return br.ReadByte();
                    }
                    break;
                }
        }
        return value;
    }
    public char ReadChar(char value, DataConv conv = null)
    {
        switch (type)
        {
            case RWType.ReadString:
                if (nIndex < strings.Length)
                {
                    if (conv != null) return conv.ConvChar(strings[nIndex++]);
                    var s = strings[nIndex++];
                    return char.Parse(s);
                }
                break;
            case RWType.ReadBinary:
                {
                    if (CheckReadSize(br, 1))
                    {
                        return br.ReadChar();
                    }
                    break;
                }
        }
        return value;
    }
    public ushort ReadUInt16(ushort value, DataConv conv = null)
    {
        switch (type)
        {
            case RWType.ReadString:
                if (nIndex < strings.Length)
                {
                    if (conv != null) return conv.ConvUInt16(strings[nIndex++]);
                    var s = strings[nIndex++];
                    return ushort.Parse(s);
                }
                break;
            case RWType.ReadBinary:
                {
                    if (CheckReadSize(br, 2))
                    {
                        return br.ReadUInt16();
                    }
                    break;
                }
        }
        return value;
    }
    public short ReadInt16(short value, DataConv conv = null)
    {
        switch (type)
        {
            case RWType.ReadString:
                if (nIndex < strings.Length)
                {
                    if (conv != null) return conv.ConvInt16(strings[nIndex++]);
                    var s = strings[nIndex++];
                    return short.Parse(s);
                }
                break;
            case RWType.ReadBinary:
                {
                    if (CheckReadSize(br, 2))
                    {
                        var nValue = br.ReadInt16();
                        return nValue;
                    }
                    break;
                }
        }
        return value;
    }
    public uint ReadUInt32(uint value, DataConv conv = null)
    {
        switch (type)
        {
            case RWType.ReadString:
                if (nIndex < strings.Length)
                {
                    // The entry is consumed whether the conv or uint.Parse converts it, so nIndex
                    // advances by one either way.
                    if (conv != null) return conv.ConvUInt32(strings[nIndex++]);
                    var s = strings[nIndex++];
                    var nValue = uint.Parse(s);
                    return nValue;
                }
                break;
            case RWType.ReadBinary:
                {
                    if (CheckReadSize(br, 4))
                    {
                        var nValue = br.ReadUInt32();
                        return nValue;
                    }
                    break;
                }
        }
        return value;
    }
    public int ReadInt32(int value, DataConv conv = null)
    {
        switch (type)
        {
            case RWType.ReadString:
                if (nIndex < strings.Length)
                {
                    if (conv != null) return conv.ConvInt32(strings[nIndex++]);
                    var s = strings[nIndex++];
                    return int.Parse(s);
                }
                break;
            case RWType.ReadBinary:
                {
                    if (CheckReadSize(br, 4))
                    {
                        return br.ReadInt32();
                    }
                    break;
                }
        }
        return value;
    }
    public float ReadSingle(float value)
    {
        switch (type)
        {
            case RWType.ReadString:
                if (nIndex < strings.Length)
                {
                    var s = strings[nIndex++];
                    return float.Parse(s);
                }
                break;
            case RWType.ReadBinary:
                {
                    if (CheckReadSize(br, 4))
                    {
                        return br.ReadSingle();
                    }
                    break;
                }
        }
        return value;
    }
    public long ReadInt64(long value)
    {
        switch (type)
        {
            case RWType.ReadString:
                if (nIndex < strings.Length)
                {
                    var s = strings[nIndex++];
                    return long.Parse(s);
                }
                break;
            case RWType.ReadBinary:
                {
                    if (CheckReadSize(br, 8))
                    {
                        return br.ReadInt64();
                    }
                    break;
                }
        }
        return value;
    }
    public ulong ReadUInt64(ulong value)
    {
        switch (type)
        {
            case RWType.ReadString:
                if (nIndex < strings.Length)
                {
                    var s = strings[nIndex++];
                    return ulong.Parse(s);
                }
                break;
            case RWType.ReadBinary:
                {
                    if (CheckReadSize(br, 8))
                    {
                        return br.ReadUInt64();
                    }
                    break;
                }
        }
        return value;
    }
    /// <summary>
    /// Input for ReadString mode, one value per entry, read in order from nIndex.
    /// </summary>
    public string[] strings { get; set; }
    /// <summary>
    /// Index of the next entry to read; each string-mode read that finds an entry advances it by
    /// one.
    /// </summary>
    public int nIndex { get; set; }//strings.Lengthを超えない
    public System.IO.BinaryReader br { get; set; }
    public System.IO.BinaryWriter bw { get; set; }

    private MemoryStream memoryStream;

    /// <summary>
    /// Hook for string mode: override a method to turn text into a number. By default every integer
    /// type goes through ConvNumber's int.Parse and a narrowing cast.
    /// </summary>
    public class DataConv 
    {
        public virtual byte ConvByte(string t) { return (byte)ConvNumber(t); }
        public virtual char ConvChar(string t) { return (char)ConvNumber(t); }
        public virtual ushort ConvUInt16(string t) { return (ushort)ConvNumber(t); }
        public virtual short ConvInt16(string t) { return (short)ConvNumber(t); }
        public virtual uint ConvUInt32(string t) { return (uint)ConvNumber(t); }
        public virtual int ConvInt32(string t) { return (int)ConvNumber(t); }
        public virtual int ConvNumber(string t) { return int.Parse(t); }
        public virtual float ConvSingle(string t) { return float.Parse(t); }
    }
    public bool isError { get; set; }
    /// <summary>
    /// True only for the two binary modes.
    /// </summary>
    public bool isBinary
    {
        get
        {
            switch (type)
            {
                case RWType.WriteBinary:
                case RWType.ReadBinary:
                    return true;
            }
            return false;
        }
    }
    /// <summary>
    /// True for ReadString and also for None and Max.
    /// </summary>
    public bool isString
    {
        get
        {
            return !isBinary;
        }
    }
    public bool isWrite
    {
        get
        {
            switch (type)
            {
                case RWType.WriteBinary:
                    return true;
            }
            return false;
        }
    }
    public bool isRead
    {
        // True for every mode except WriteBinary, so code that branches on isRead treats string
        // input as a read.
        get { return !isWrite; }
    }
    /// <summary>
    /// Set only on children made by CreateSub; FinishSub uses it to append the child's block and
    /// then clears it.
    /// </summary>
    private DataRW parent
    {
        get;
        set;
    }
}
