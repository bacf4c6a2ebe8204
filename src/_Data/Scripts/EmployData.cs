/*
 * Converts an employee-card record between in-memory properties, saved data and a short-named
 * network object. RWInside reads or writes the saved form, and RecieveData and CreateSendData map
 * the network fields one to one. nType is not part of either form.
 */
using System;
using Network;
using Http;

/// <summary>
/// 社員証
/// </summary>
public class EmployData : SavedBaseData {
	public class NetworkData : NetworkData_Base {
		public int id;
		public int cid;
		public string ex;
		public int[] prop;
		public int en;
		public int men;

		public NetworkData() {
			id = 0;
			cid = 0;
			ex = string.Empty;
			prop = null;
			en = 0;
			men = 0;
		}
	}

	public EmployData () {
		nID = 0;
		nCardID = 0;
		expiry = String.Empty;
		// RWArray and CopyArray are called on this existing array rather than replacing it, so it
		// must be created here before any load or receive.
		property = new int[ 5 ];
		nEmployableNum = 0;
		nMaxEmployableNum = 0;
		nType = 0;
	}

	public int						nID {
		get;
		set;
	}
	public int						nCardID {
		get;
		set;
	}
	public string					expiry {
		get;
		set;
	}
	public int[]					property {
		get;
		set;
	}
	public int						nEmployableNum {
		get;
		set;
	}
	public int						nMaxEmployableNum {
		get;
		set;
	}
	public int						nType {
		get;
		set;
	}

	//=============================================
	// 読み込み書き込み
	//=============================================
	protected override SavedBaseData RWInside ( DataRW data, System.Object param ) {
		// One method serves both reading and writing, so this field order is the stored layout and
		// must stay fixed.
		nID = data.RW_MS ( nID );
		nCardID = data.RW_MS ( nCardID );
		expiry = data.RW ( expiry );
		data.RWArray ( property );
		nEmployableNum = data.RW_MS ( nEmployableNum );
		nMaxEmployableNum = data.RW_MS ( nMaxEmployableNum );
		return this;
	}

	public override SavedBaseData RecieveData ( NetworkData_Base _data ) {
		// The as-cast gives null for any other NetworkData_Base subtype, and the next line would
		// then throw.
		var data = _data as NetworkData;
		nID = data.id;
		nCardID = data.cid;
		expiry = data.ex;
		property.CopyArray ( data.prop );
		nEmployableNum = data.en;
		nMaxEmployableNum = data.men;
		return this;
	}

	public override NetworkData_Base CreateSendData () {
		var data = new NetworkData ();
		data.id = nID;
		data.cid = nCardID;
		data.ex = expiry;
		// The outgoing array is sized from property, normally 5, so the sent object keeps its own
		// copy.
		data.prop = new int[ property.Length ];
		data.prop.CopyArray ( property );
		data.en = nEmployableNum;
		data.men = nMaxEmployableNum;
		return data;
	}
}
