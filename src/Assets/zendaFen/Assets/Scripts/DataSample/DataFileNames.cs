/*
 * Keeps a list of file names with sort IDs, read from and written to a DataRW binary. Init fills
 * files directly from bytes. Changes go through StartEdit, then Edit_AddFile calls, then
 * FinishEdit, which copies the working list back and sorts it by sortID. GetBinary writes the
 * count and then each sortID and name in the same order Init reads them, and GetString produces a
 * readable dump.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;

/////////////////////////////////////////////////////////////////
//		ファイル単体管理

public class DataFileNames
{
	public const string assetName		= "filenames";
	public const string filename		= "filenames.bytes";
	public const string filenameReadable= "filenames.txt";

	public struct Files
	{
		public int			sortID;
		public string		name;

		public Files( int p_sortID , string p_name )
		{
			sortID = p_sortID;
			name   = p_name;
		}
	}

	public Files[] files = null;

	/// <summary>
	/// Exists only between StartEdit and FinishEdit; Edit_AddFile does nothing while it is null.
	/// </summary>
	List<Files> editFiles = null;

	// ファイルリスト
	static DataFileNames __Instance = null;
	public static DataFileNames Instance
	{
		get{ return __Instance; }
	}

	// コンストラクタ
	public DataFileNames()
	{
	}

	// 初期化
	public void Init( byte[] bytes )
	{
		DataRW reader = DataRW.CreateReader( bytes );

		// ファイル数取得.
		int nCnt = (int)reader.RW_MS(0);
		// A count of zero or less leaves files as it was.
		if ( nCnt > 0 )
		{
			files = new Files[nCnt];
			for ( int i = 0 ; i < nCnt ; i++ )
			{
				// Each entry is sortID first, then name; GetBinary writes them in the same order.
				files[i].sortID = reader.RW_MSU(0);
				files[i].name = reader.RW( string.Empty );
			}
		}
	}

	// 編集開始.
	public void StartEdit()
	{
		this.editFiles = new List<Files>();

		if ( files != null )
		{
			for ( int i = 0 ; i < files.Length ; i++ )
			{
				this.editFiles.Add( files[i] );
			}
		}
	}

	// 編集終了.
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
					this.files[i] = this.editFiles[i];
				}
				// Exchange sort by ascending sortID. It is not stable: for 2a, 2b, 1 the first
				// pass gives 1, 2b, 2a.
				for ( i = 0 ; i < nEditFileCount-1 ; i++ )
				{
					for ( int j = i + 1 ; j < nEditFileCount ; j++ )
					{
						if ( files[i].sortID > files[j].sortID )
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
				// An empty edit list sets files to null, and GetBinary then returns null with
				// length 0.
				this.files = null;
			}
			this.editFiles = null;
		}
	}

	// ファイルを追加する.
	public void Edit_AddFile( int sortID , string name )
	{
		if ( this.editFiles != null )
		{
			// Names are lowercased, and an entry with the same name gets the new sortID instead of
			// a second entry.
			name = name.ToLower();
			int nEditFileCount = this.editFiles.Count;
			for ( int i = 0 ; i < nEditFileCount ; i++ )
			{
				if ( string.Compare( this.editFiles[i].name , name , false ) == 0 )
				{
					this.editFiles[i] = new Files( sortID , name );
					return;
				}
			}
			this.editFiles.Add( new Files( sortID , name ) );
		}
	}

	// バイナリ作成
	public byte[] GetBinary( out int nLength )
	{
		if ( this.files != null )
		{
			var writer = DataRW.CreateWriter();

			// ファイル数.
			writer.RW_MS( (uint)this.files.Length );
			for ( int i = 0 ; i < this.files.Length ; i++ )
			{
				writer.RW_MSU( this.files[i].sortID );
				writer.RW( this.files[i].name );
			}
			return writer.GetBinary( out nLength );
		}

		nLength = 0;
		return null;
	}

	//	文字列作成
	public string GetString()
	{
		if ( this.files != null )
		{
			StringBuilder sb = new StringBuilder();
	
			sb.AppendFormat( "File Count: {0}" , this.files.Length );
			sb.AppendLine();
			for ( int i = 0 ; i < this.files.Length ; i++ )
			{
				sb.AppendFormat( "{0}, {1}" ,
					this.files[i].sortID, this.files[i].name);
				sb.AppendLine();
			}
			return sb.ToString();
		}
		return string.Empty;
	}
};
