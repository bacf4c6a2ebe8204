/*
 * Forwards each dialog request to KTUIRoot with its arguments unchanged, so callers can use this
 * name in place of KTUIRoot. Instance likewise returns KTUIRoot.Instance.
 */
using UnityEngine;

// KTUIRootのZENNEDEX名:ダイアログはKTUIRootのテンプレートから作る
public static class ZENNEDEXRoot
{
	public static KTUIRoot Instance
	{
		get { return KTUIRoot.Instance; }
	}

	// はい/いいえ ダイアログ
	public static ZENNEDEXYesNo YesNo( string title, string message, GameObject reciever = null,
		string yesMethod = null, string noMethod = null, SE_ID se = SE_ID.Default, ZENNEDEXYesNo.ButtonID activeButton = ZENNEDEXYesNo.ButtonID.Yes )
	{
		// The defaults are passed through as they are: no receiver, no method names, the
		// SE_ID.Default sound and Yes as the active button.
		return KTUIRoot.YesNo( title, message, reciever, yesMethod, noMethod, se, activeButton );
	}

	// メッセージダイアログ
	public static ZENNEDEXYesNo Message( string message, GameObject reciever = null, string method = null, SE_ID se = SE_ID.Default )
	{
		return KTUIRoot.Message( message, reciever, method, se );
	}

	// 選択肢ダイアログ(gameObject.SimpleSelect(items) でも呼べる)
	public static SimpleSelect SimpleSelect( this GameObject reciever, params SimpleSelect.Item[] items )
	{
		// Because this is an extension on GameObject, the object it is called on becomes the
		// receiver.
		return KTUIRoot.SimpleSelect( reciever, items );
	}

	// 不変情報カード詳細
	public static CardDetail CardDetail( ConstCardData cardData )
	{
		return KTUIRoot.CardDetail( cardData );
	}
}
