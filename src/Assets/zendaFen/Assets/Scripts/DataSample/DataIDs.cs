/*
 * Keeps a table of pairs, each a 32-bit id hashed from a name plus a uint value, reads and writes
 * it as binary through DataRW, and formats it as text. Outside edit mode the pairs sit in an array
 * that GetData binary-searches. StartEdit copies them into an ArrayList, Edit_AddFile inserts or
 * replaces entries there, and FinishEdit sorts them back into the array. Subclasses add header
 * data through the virtual hooks, which run right after the count.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// IDリストクラス.
/// </summary>
public class DataIDs : IEnumerable
{
	public struct Files
	{
		public uint		id;
		public uint		u_data;

		public Files( uint p_id , uint _data )
		{
			id = p_id;
			u_data = _data;
		}
	}

	/// <summary>
	/// Lookup array, which GetData requires to be sorted ascending by id; it is null when nothing
	/// is loaded or the last edit ended empty.
	/// </summary>
	Files[] files = null;

	/// <summary>
	/// Non-null only between StartEdit and FinishEdit; while set, GetData scans this list instead
	/// of files.
	/// </summary>
	ArrayList editFiles = null;

	// コンストラクタ
	public DataIDs()
	{
	}

	// DataIDsの列挙
	public IEnumerator GetEnumerator()
	{
		if ( files == null )
		{
			yield break;
		}
		foreach ( Files f in files )
		{
			yield return f;
		}
	}

	// 初期化
	public void Init( byte[] bytes )
	{
		DataRW reader = DataRW.CreateReader( bytes );

		// ファイル数取得.
		int nCnt = (int)reader.RW_MS(0);
		// The subclass header is read between the count and the pairs, in the same order that
		// GetBinary writes it.
		InitPreRead( reader );
		this.files = new Files[nCnt];
		for ( int i = 0 ; i < nCnt ; i++ )
		{
			files[i].id     = reader.RW(0u);
			files[i].u_data = reader.RW(0u);
		}
	}
	protected virtual void InitPreRead( DataRW data )
	{
	}

	public uint GetData( string name )
	{
		return GetData( Name2ID( name ) );
	}

	public uint GetData( uint id )
	{
		// The edit list is unsorted, so it is scanned linearly; a miss here returns 0 without
		// consulting files.
		if ( this.editFiles != null )
		{
			int nDataCnt = this.editFiles.Count;
			for ( int i = 0 ; i < nDataCnt ; i++ )
			{
				if ( ((DataIDs.Files)this.editFiles[i]).id == id )
				{
					return ((DataIDs.Files)this.editFiles[i]).u_data;
				}
			}
		}
		else if ( this.files != null )
		{
			// ２分探索.
			int nMin=0,nMax=files.Length;	// 最大長はExclusive
			// Example with ids 3, 7, 9, 12 and a search for 9: nMid = (0+4)>>1 = 2, which is a hit
			// on the first probe.
			while ( nMin < nMax )	// この形では等号が付かない。
			{
				int nMid = ( nMin + nMax ) >> 1;
				if ( files[nMid].id < id )
				{
					nMin = nMid + 1;
				}
				else if ( files[nMid].id > id )
				{
					nMax = nMid;
				}
				else
				{
					return files[nMid].u_data;
				}
			}
		}

		// A missing id and a stored value of 0 both return 0.
		return 0;
	}

	//	--------------
	//	エディット開始
	public void StartEdit()
	{
		this.editFiles = new ArrayList();

		if ( this.files != null )
		{
			int nFileCount = this.files.Length;
			for ( int i = 0 ; i < nFileCount ; i++ )
			{
				this.editFiles.Add( this.files[i] );
			}
		}
	}

	// ファイルリスト作成の終了
	public void FinishEdit()
	{
		if ( this.editFiles != null )
		{
			int nEditFileCount = this.editFiles.Count;
			if ( nEditFileCount > 0 )
			{
				this.files = new Files[editFiles.Count];
				int i;
				for ( i = 0 ; i < nEditFileCount ; i++ )
				{
					this.files[i] = (DataIDs.Files)this.editFiles[i];
				}
				// Exchange sort into ascending id order, which the binary search in GetData
				// depends on; it is O(n²) in the entry count.
				for ( i = 0 ; i < nEditFileCount-1 ; i++ )
				{
					for ( int j = i + 1 ; j < nEditFileCount ; j++ )
					{
						if ( files[i].id > files[j].id )
						{
							Files work = files[i];
							files[i] = files[j];
							files[j] = work;
						}
					}
				}
			}
			else
			{
				// An empty edit leaves files null, so GetBinary then returns null and GetString
				// returns an empty string.
				this.files = null;
			}
			this.editFiles = null;
		}
	}

	// ファイルを追加する.
	public void Edit_AddFile( string name , uint _data )
	{
		// Calls made outside StartEdit/FinishEdit are silently ignored.
		if ( this.editFiles != null )
		{
			uint id = Name2ID( name );
			Edit_AddFile_PreProcess( id , _data );
			int nEditFileCount = this.editFiles.Count;
			for ( int i = 0 ; i < nEditFileCount ; i++ )
			{
				if ( ((DataIDs.Files)this.editFiles[i]).id == id )
				{
					if ( Edit_AddFile_IsNeedUpdate( ((DataIDs.Files)this.editFiles[i]).u_data , _data ) )
					{
						// The list holds boxed structs, so the whole element is replaced rather
						// than mutated in place.
						this.editFiles[i] = new Files( id , _data );
					}
					return;
				}
			}
			this.editFiles.Add( new Files( id , _data ) );
		}
	}
	protected virtual void Edit_AddFile_PreProcess( uint id , uint _data )
	{
	}
	protected virtual bool Edit_AddFile_IsNeedUpdate( uint uSrc , uint uDst )
	{
		if ( uSrc != uDst )
		{
			return true;
		}
		return false;
	}

	//	--------------
	//	バイナリ作成
	public byte[] GetBinary( out int nLength )
	{
		if (this.files != null)
		{
			var writer = DataRW.CreateWriter();

			// ファイル数.
			writer.RW_MS( (uint)this.files.Length );

			GetBinaryPreWrite( writer );

			for ( int i = 0 ; i < this.files.Length ; i++ )
			{
				writer.RW( this.files[i].id );
				writer.RW( this.files[i].u_data );
			}
			return writer.GetBinary( out nLength );
		}

		nLength = 0;
		return null;
	}

	//	--------------
	//	文字列作成
	public string GetString()
	{
		if ( this.files != null )
		{
			// nameを一度IDにしてDataFileNamesに中のfilenames.bytesを開いてnameをIDにしてから比較する
			string path = Application.dataPath + "/AssetBundleData/" + CachedData.GetPlatformFolder( Application.platform ) + "_" + DataFileNames.filename;
			DataFileNames dataFileNames = new DataFileNames();
			if(File.Exists(path)) {				
				byte[] bytes = File.ReadAllBytes(path);
				if( bytes != null )
				{
					dataFileNames.Init(bytes);
				}			
			}

			// 先にディクショナリに入れてIDを検索する方が高速
			Dictionary<uint,string> dicNames = new Dictionary<uint,string>();
			if ( dataFileNames.files != null )
			{
				for ( int i = 0 ; i < dataFileNames.files.Length ; i++ ) 
				{
					// Dictionary.Add throws if two names in the table hash to the same id.
					dicNames.Add(Name2ID(dataFileNames.files[i].name),dataFileNames.files[i].name);
				}
			}

			StringBuilder sb = new StringBuilder();
			sb.AppendFormat( "File Count: {0}" , this.files.Length );
			sb.AppendLine();

			GetStringPreWrite( sb );

			for ( int i = 0 ; i < this.files.Length ; i++ )
			{
				string name = this.files[i].id.ToString();
				if ( dicNames.ContainsKey( this.files[i].id ) ) 
				{
					name = dicNames[this.files[i].id];
				}

				// For DataTimeStamp the value is printed through Unit2DateTime instead of as a
				// number.
				if ( !(this is DataTimeStamp) )
				{
					sb.AppendFormat( "{0}, {1}",
						name,this.files[i].u_data );
				}
				else
				{
					sb.AppendFormat( "{0}, {1}",
						name,
						DataTimeStamp.Unit2DateTime( this.files[i].u_data ) );
				}
				sb.AppendLine();
			}
			return sb.ToString();
		}
		return string.Empty;
	}

	protected virtual void GetBinaryPreWrite( DataRW data )
	{
	}
	protected virtual void GetStringPreWrite( StringBuilder sb )
	{
	}

	//	--------------
	//	Nameからの情報についてユーティリティ
	public static uint Name2ID( string name )
	{
		// Upper-casing and mapping '\\' to '/' make "a\\b" and "A/b" hash to the same id.
		string szCapital = name.ToUpper();
		uint ret		= 0x36BF504C;
		for (int i = 0, n = szCapital.Length; i < n; ++i)
		{
			char c = szCapital[i];
			// Each step multiplies by 0x4D and adds the character code; uint arithmetic wraps
			// modulo 2^32 unless the code is compiled as checked.
			ret *= 0x4D;
			if (c == '\\' )
			{
                c='/';
			}
			ret += (uint)c;
		}
		return ret;
	}
};
