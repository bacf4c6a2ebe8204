/*
 * A DataIDs list that maps each file to a packed uint time, and keeps listTime at the newest time
 * added. listTime is read and written ahead of the DataIDs body through the pre-read and pre-write
 * hooks. DateTime2Uint and Unit2DateTime convert between DateTime and the packed value.
 */
using UnityEngine;
using System;
using System.Text;


/// <summary>
/// データファイルのタイムスタンプリスト.
/// </summary>
public class DataTimeStamp : DataIDs
{
	public const string filename	= "timestamps.dat";

	public uint listTime = 0;

	// コンストラクタ
	public DataTimeStamp()
	{
	}

	// DataTimeStampのインスタンスの取得
	static DataTimeStamp __Instance = null;
	public static DataTimeStamp Instance
	{
		get { return DataTimeStamp.__Instance; }
	}

	protected override void InitPreRead( DataRW data )
	{
		// listTime sits before the DataIDs data in the binary, and GetBinaryPreWrite writes it
		// back in that position.
		listTime = data.RW(0u);
	}
	protected override void GetBinaryPreWrite( DataRW data )
	{
		data.RW( listTime );
	}
	protected override void GetStringPreWrite( StringBuilder sb )
	{
		sb.AppendFormat( "Updated Time: {0}" , Unit2DateTime( listTime ) );
		sb.AppendLine();
	}

	// 更新時間を得る
	public uint GetTime( string name )
	{
		return GetData( name );
	}

	//	同上
	public uint GetTime( uint uID )
	{
		return GetData( uID );
	}

	public void Edit_AddFile(string name, System.DateTime time)
	{
		Edit_AddFile( name , DateTime2Uint(time) );
	}

	/// <summary>
	/// Packs ((((year-2010)*366 + dayOfYear)*24 + hour)*60 + minute)*15 + second/4, so seconds are
	/// kept in 4-second steps. Example: day 1 of the base year at 00:00:08 gives 1*24*60*15 + 2 =
	/// 21602. Years before the base give 1.
	/// </summary>
	public static uint DateTime2Uint( DateTime time )
	{
		if (time.Year < 2010)
		{
			return 1;
		}

		int nVlue = time.Year - 2010;
		nVlue *= 366;
		nVlue += time.DayOfYear;
		nVlue *= 24;
		nVlue += time.Hour;
		nVlue *= 60;
		nVlue += time.Minute;
		nVlue *= 15;
		nVlue += time.Second/4;
		return (uint)nVlue;
	}

	public static DateTime Unit2DateTime( uint nTimeValue )
	{
		DateTime ret = new DateTime(2010,1,1,0,0,0);
		if (nTimeValue == 1)
		{
			return ret;
		}
		// Reverses the packing: 21602 gives second 2*4 = 8, then 1440, minute 0, 24, hour 0, 1,
		// day 1, year 0.
		int nSecond = (int)(nTimeValue%15)*4;
		nTimeValue /= 15;
		int nMinute = (int)(nTimeValue%60);
		nTimeValue /= 60;
		int nHour = (int)(nTimeValue%24);
		nTimeValue /= 24;
		int nDayOfYear = (int)(nTimeValue%366);
		nTimeValue /= 366;
		int nYear = (int)nTimeValue;

		ret = ret.AddYears( nYear );
		ret = ret.AddDays( nDayOfYear-1 );
		ret = ret.AddHours( nHour );
		ret = ret.AddMinutes( nMinute );
		ret = ret.AddSeconds( nSecond );
		return ret;
	}

	// リスト全体の更新時間を最新に保つ
	protected override void Edit_AddFile_PreProcess(uint id, uint _data)
	{
        // listTime only ever moves forward, to the largest time added.
        if (listTime < _data) {
            listTime = _data;
        }
	}

	protected override bool Edit_AddFile_IsNeedUpdate(uint uSrc, uint uDst)
	{
		// Strictly less: equal times do not count as an update.
		if (uSrc < uDst) {
			return true;
		}
		return false;
	}

};
