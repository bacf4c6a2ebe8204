/*
 * Holds one five-slot party. Each slot pairs a card unique id (cid1–cid5) with a joint skill id
 * (jsid1–jsid5), and a card id of 0 marks an empty slot. NetworkData mirrors the fields for server
 * exchange, and Clone and Equals copy and compare all 13 fields. The static coroutines gather a
 * deck's card ids from GameData, send a lock or release action to the server, and apply the
 * returned game data.
 */
using System.Collections;

public class DeckData : SavedBaseData {	// 編成を持つデータ
	[System.Serializable]
	public class NetworkData : NetworkData_Base {	// 編成を持つデータ
		public byte				did;	// デッキid
		public byte				ldr;	// リーダーか
		public byte				fid;	// フレンドid？
		public uint				cid1;	// カードの識別番号
		public uint				cid2;	// カードの識別番号
		public uint				cid3;	// カードの識別番号
		public uint				cid4;	// カードの識別番号
		public uint				cid5;	// カードの識別番号
		public int				jsid1;	// 奥義ID
		public int				jsid2;	// 奥義ID
		public int				jsid3;	// 奥義ID
		public int				jsid4;	// 奥義ID
		public int				jsid5;	// 奥義ID

		public NetworkData() {
			did = 0;
			ldr = 0;
			fid = 0;
			cid1 = 0;
			cid2 = 0;
			cid3 = 0;
			cid4 = 0;
			cid5 = 0;
			jsid1 = 0;
			jsid2 = 0;
			jsid3 = 0;
			jsid4 = 0;
			jsid5 = 0;
		}
	}

	// 編成を持つデータ
	public byte		did;	// デッキid
	public byte		ldr;	// リーダーか
	public byte		fid;	// フレンドid？
	public uint		cid1;	// カードの識別番号
	public uint		cid2;	// カードの識別番号
	public uint		cid3;	// カードの識別番号
	public uint		cid4;	// カードの識別番号
	public uint		cid5;	// カードの識別番号
	public int		jsid1;	// 奥義ID
	public int		jsid2;	// 奥義ID
	public int		jsid3;	// 奥義ID
	public int		jsid4;	// 奥義ID
	public int		jsid5;	// 奥義ID

	public DeckData() {
		did = 0;
		ldr = 0;
		fid = 0;
		cid1 = 0;
		cid2 = 0;
		cid3 = 0;
		cid4 = 0;
		cid5 = 0;
		jsid1 = 0;
		jsid2 = 0;
		jsid3 = 0;
		jsid4 = 0;
		jsid5 = 0;
	}
	/// <summary>
	/// Copies every field from the received record; the argument must be a DeckData.NetworkData.
	/// </summary>
	public override SavedBaseData RecieveData ( NetworkData_Base _data ) {
		var data = _data as NetworkData;
		this.did	= data.did;
		this.ldr	= data.ldr;
		this.fid	= data.fid;
		this.cid1	= data.cid1;
		this.cid2	= data.cid2;
		this.cid3	= data.cid3;
		this.cid4	= data.cid4;
		this.cid5	= data.cid5;
		this.jsid1	= data.jsid1;
		this.jsid2	= data.jsid2;
		this.jsid3	= data.jsid3;
		this.jsid4	= data.jsid4;
		this.jsid5	= data.jsid5;

		return this;
	}

	public override NetworkData_Base CreateSendData () {
		var data = new NetworkData();

		data.did	= this.did;
		data.ldr	= this.ldr;
		data.fid	= this.fid;
		data.cid1	= this.cid1;
		data.cid2	= this.cid2;
		data.cid3	= this.cid3;
		data.cid4	= this.cid4;
		data.cid5	= this.cid5;
		data.jsid1	= this.jsid1;
		data.jsid2	= this.jsid2;
		data.jsid3	= this.jsid3;
		data.jsid4	= this.jsid4;
		data.jsid5	= this.jsid5;

		return data;
	}

	public DeckData Clone () {
		var data = new DeckData();

		data.did	= this.did;
		data.ldr	= this.ldr;
		data.fid	= this.fid;
		data.cid1	= this.cid1;
		data.cid2	= this.cid2;
		data.cid3	= this.cid3;
		data.cid4	= this.cid4;
		data.cid5	= this.cid5;
		data.jsid1	= this.jsid1;
		data.jsid2	= this.jsid2;
		data.jsid3	= this.jsid3;
		data.jsid4	= this.jsid4;
		data.jsid5	= this.jsid5;

		return data;
	}

	/// <summary>
	/// Field-by-field comparison of all 13 values; this is an overload and does not override
	/// object.Equals.
	/// </summary>
	public bool Equals( DeckData other )
	{
		return this.did == other.did
			&& this.ldr == other.ldr
			&& this.fid == other.fid
			&& this.cid1 == other.cid1
			&& this.cid2 == other.cid2
			&& this.cid3 == other.cid3
			&& this.cid4 == other.cid4
			&& this.cid5 == other.cid5
			&& this.jsid1 == other.jsid1
			&& this.jsid2 == other.jsid2
			&& this.jsid3 == other.jsid3
			&& this.jsid4 == other.jsid4
			&& this.jsid5 == other.jsid5;
	}

	/// <summary>
	/// Slots 0 to 4 map to cid1 to cid5; any other slot returns 0, the same as an empty slot.
	/// </summary>
	public uint GetCardUniqueID( int slotID)
	{
		switch( slotID)
		{
		case	0:	return	cid1;
		case	1:	return	cid2;
		case	2:	return	cid3;
		case	3:	return	cid4;
		case	4:	return	cid5;
		}
		return	0;
	}

	/// <summary>
	/// Slot numbers outside 0 to 4 are ignored.
	/// </summary>
	public void SetCardUniqueID( int slotID, uint cardUID )
	{
		switch( slotID)
		{
		case	0:	cid1 = cardUID;		break;
		case	1:	cid2 = cardUID;		break;
		case	2:	cid3 = cardUID;		break;
		case	3:	cid4 = cardUID;		break;
		case	4:	cid5 = cardUID;		break;
		}
	}

	/// <summary>
	/// Same slot mapping as the card ids; an out-of-range slot returns 0.
	/// </summary>
	public int GetJointSkillID( int slotID)
	{
		switch( slotID)
		{
		case	0:	return	jsid1;
		case	1:	return	jsid2;
		case	2:	return	jsid3;
		case	3:	return	jsid4;
		case	4:	return	jsid5;
		}
		return	0;
	}

	public void SetJointSkillID( int slotID, int jointSkillID )
	{
		switch( slotID)
		{
		case	0:	jsid1 = jointSkillID;	break;
		case	1:	jsid2 = jointSkillID;	break;
		case	2:	jsid3 = jointSkillID;	break;
		case	3:	jsid4 = jointSkillID;	break;
		case	4:	jsid5 = jointSkillID;	break;
		}
	}

	public int GetCardCount()
	{
		// Counts slots whose card id is non-zero.
		int     count   = 0;
		for( int index=0 ; index<5 ; index++ )
		{
			if( GetCardUniqueID( index ) != 0 )
			{
				count   ++;
			}
		}
		
		return   count;
	}
	
	public bool CheckRepeatCard()
	{
		// Compares the base ids of every pair of occupied slots. It returns true when two
		// different slots hold cards with the same base id, even if their unique ids differ.
		for (int i=0 ; i<5 ; i++ )
		{
			if( GetCardUniqueID( i ) != 0 )
			{
				for (int j=0 ; j<5 ; j++ )
				{
					if( i == j || GetCardUniqueID( j ) == 0 )
					{
						continue;
					}
					// Each occupied id must resolve to a card in GameData.
					if( GameData.Instance.cardData.GetCardFromUniqueID( GetCardUniqueID( i ) ).nCardBaseId == GameData.Instance.cardData.GetCardFromUniqueID( GetCardUniqueID( j ) ).nCardBaseId )
					{
						return true;
					}
				}
			}
		}
		return false;
	}
	
	public byte GetCost()
	{
		byte cost = 0;
		for( int index=0 ; index<5 ; index++ )
		{
			// Empty slots add nothing to the cost.
			if( this.GetCardUniqueID( index ) > 0 )
			{
				CardData card   = GameData.Instance.cardData.GetCardFromUniqueID( this.GetCardUniqueID( index ) );
				// The total is kept in a byte, so a sum past 255 wraps around.
				cost   += card.nCost;
			}
		}
		return   cost;
	}

	static public IEnumerator LockDeckForDungeon ( int deckId ) {
		uint[] cardId	= new uint[ 5 ];
		// Copies a slot's id only when a card with that unique id exists in cardData; other slots
		// stay 0 in the array sent.
		for ( int i=0; i<5; ++i ) {
			foreach ( var card in GameData.Instance.cardData ) {
				if ( card != null && card.uniqueID != 0 && GameData.Instance.deckData[ deckId ].GetCardUniqueID( i ) == card.uniqueID ) {
					cardId[i]	= card.uniqueID;
				}
			}
		}
		// Action flag 1 locks the listed cards.
		yield return SendDeckCardData ( cardId, 1 );
	}

	static public IEnumerator ReleaseDeck ( int deckId ) {
		uint[] cardId	= new uint[ 5 ];
		for ( int i=0; i<5; ++i ) {
			foreach ( var card in GameData.Instance.cardData ) {
				if ( card != null && card.uniqueID != 0 && GameData.Instance.deckData[ deckId ].GetCardUniqueID( i ) == card.uniqueID ) {
					// Releasing also restores each card's HP to its maximum before the server is
					// told.
					card.nHp	= card.nMaxHp;
					cardId[i]	= card.uniqueID;
				}
			}
		}
		// Action flag 0 releases the listed cards.
		yield return SendDeckCardData ( cardId, 0 );
	}

	static public IEnumerator SendDeckCardData ( uint[] cardId, int actionFlag )
	{
		AsyncProcess asyncProcess = new AsyncProcess (new AsyncProcess_Network<NetworkSendData_SetDeckCardAction, NetworkRecieveData_SetDeckCardAction>
		                                              (new NetworkSendData_SetDeckCardAction(cardId, actionFlag)));
		yield return asyncProcess.WaitEnd ();
		
		// On failure, shows the error and returns to the title; on success, merges the returned
		// game data into GameData.
		if (!asyncProcess.isSuccess) {
			CationGameController.Instance.SceneReply_Error_GotoTitle (asyncProcess.m_nErrorCode,
			                                                          true);
		} else {
			AsyncProcess_ResultData_Network<NetworkRecieveData_SetDeckCardAction> result = asyncProcess.GetResult (0) as AsyncProcess_ResultData_Network<NetworkRecieveData_SetDeckCardAction>;
			GameData.Instance.RecieveData (result.recieveData.gd);
		}
	}
}
