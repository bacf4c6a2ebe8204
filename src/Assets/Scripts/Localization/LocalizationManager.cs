/*
 * Keeps one persistent manager that picks the current language, loads a key-to-text table for it
 * and serves lookups through static helpers. Awake takes the language from the saved setting or,
 * when that is -1, from the device language, then fills the table from a comma-separated text
 * resource. changeLanguage saves the choice, reloads the table, raises the static LanguageChanged
 * event that listeners such as LocalizationImage handle, and may return to the title scene. A
 * separate coroutine wires cached fallback font assets into the six TextMeshPro fonts.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zalnobex;
using KTUT3;
using ExitGames.Client.Photon;

public class LocalizationManager : MonoBehaviour 
{
	public delegate void LanguageMgrHandler();
   	/// <summary>
   	/// Static, so each subscriber must unsubscribe, as LocalizationImage does in OnDisable, or the
   	/// event keeps it referenced across scenes.
   	/// </summary>
   	public static event LanguageMgrHandler LanguageChanged;

	/// <summary>
	/// Set by the first Awake. The static helpers below dereference it directly, so they need that
	/// Awake to have run first.
	/// </summary>
	public static LocalizationManager instance;
	/// <summary>
	/// Maps a message label to its text in the current language. Both loaders clear and refill it.
	/// </summary>
	private Dictionary<string, string> localizedText;
	
	[SerializeField]public TMPro.TMP_FontAsset newRodin;
	[SerializeField]public TMPro.TMP_FontAsset skipStd;
	[SerializeField]public TMPro.TMP_FontAsset ksoFugen;
	[SerializeField]public TMPro.TMP_FontAsset yingHei;
	[SerializeField]public TMPro.TMP_FontAsset razor;
	[SerializeField]public TMPro.TMP_FontAsset kai2;
	
	private string missingTextString = " not found";

	public Language language { get; set; }

	void Awake ()
	{
		if ( instance == null )
		{
			instance = this;
		}
		else if ( instance != this )
		{
			Destroy( gameObject );
		}

		DontDestroyOnLoad( gameObject );

		// -1 means no saved choice. In that case a Traditional Chinese device gets ZH_TW and any
		// other device gets JP.
		if( ClientSettingData.Instance.language == -1 )
		{
			if(Application.systemLanguage == SystemLanguage.ChineseTraditional) 
			{
				language = Language.ZH_TW;
			}
			else
			{
			  	language = Language.JP; 
			}
		}
		else
		{
		  	// The saved value is cast straight back to Language, matching the byte that
		  	// changeLanguage writes.
		  	language = (Language)ClientSettingData.Instance.language; 
		}

		LoadLocalizedTextFromResource();
	}

	//--------------------------------------------
	// 言語の切り替え
	//--------------------------------------------
	public void changeLanguage( Language lang, bool isReload = true ) 
	{
		// Saved and tagged before the equality check, so picking the current language still stores
		// it and sends the "lang" tag, but it neither reloads nor notifies.
		ClientSettingData.Instance.language = (byte)lang;
		ClientSettingData.Instance.Save();
		if( lang == Language.ZH_TW)
		{
			OneSignal.SendTag("lang", "zh_TW");
		}
		else
		{
			OneSignal.SendTag("lang", "ja");
		}

		if(lang == language)
		{
			return;
		}
		language = lang;

		// The table is reloaded before the event is raised, so listeners that read text in their
		// handlers get the new language.
		LoadLocalizedTextFromResource();
		LanguageChangeHasOccurred();
		// With isReload false, the current scene stays and only the event listeners update.
		if(isReload)
		{
			CationGameController.Instance.ChangeScene( CationGameController.GameScene.Title, true );
		}
	}
	
	// 言語の切り替え通知
	static void LanguageChangeHasOccurred() 
	{
	  // The null check covers the case of no subscribers.
	  if ( LanguageChanged != null )
	  { 
	  	LanguageChanged();
	  }
	}


	// ConstDataからテキストを読み込みます
	public void LoadLocalizedTextFromConstData()
	{
		if( localizedText == null )
		{
			localizedText = new Dictionary<string,string>();
		}
		else
		{
			localizedText.Clear();
		}

		// データ登録
		for (int i = 1; i < ConstData.Instance.sysMesData.Length; i++)
		{
			if(ConstData.Instance.sysMesData[i] == null)
			{
				break;
			}

			ConstSysMesData msgData = ConstData.Instance.sysMesData[i];
			if(localizedText.ContainsKey( msgData.label ) == true )
			{
				Debug.LogErrorFormat("DuplicateMsgKey KEY:{0}", msgData.label);
				continue;
			}

			string value = msgData.text_JP;
			if ( this.language == Language.ZH_TW )
			{
				// 言語が台湾だったら
				value = msgData.text_TW;
			}

			//**********************************
			// テキスト内のメタ文字を変換(変換前:変換後)
			//**********************************
			string value2 = value;
			// Turns the two-character sequence backslash-n stored in the data into a real newline.
			value2 = value2.Replace("\\n", "\n");
			
			localizedText.Add(msgData.label, value2);
		}

		// 左メニューのボタンを更新
		CationGameController.Instance.commonMenu_TopBar.GetComponent<LeftBar>().OnLanguageChanged();
	}

	// Resourceフォルダからテキストファイルを読み込みます
	public void LoadLocalizedTextFromResource()
	{
		// Each line of the resource is one message: field 0 is the key and field 1 + (int)language
		// is the text, split on plain commas with no quoting.
		string resourcePath = string.Format( "Message/InitMes" );
		var tAsset = Resources.Load<TextAsset>( resourcePath );
		if (resourcePath != string.Empty && tAsset == null) //----ファイルが存在しません
		{
		    Debug.LogErrorFormat("NO_MSG_FILE PATH:{0}", resourcePath);
		}
		
		if( localizedText == null )
		{
			localizedText = new Dictionary<string,string>();
		}
		else
		{
			localizedText.Clear();
		}
		
		List<string> lines = new List<string>();
		StringReader stringReader = new StringReader(tAsset.text);
		
		string line = string.Empty;
		while ( (line = stringReader.ReadLine()) != null)
		{
			lines.Add(line);
		}
		stringReader.Close();
		
		var count = lines.Count;
		for(int i = 0; i < count; ++i)
		{
			string[] splitted_OneLineData = lines[i].Split(new char[]{','});
			
			// Example: for a language whose enum value is 1, a line needs at least three fields
			// and field 2 is used. Shorter lines are logged with their zero-based index and
			// skipped.
			if (splitted_OneLineData.Length <= 1  + ((int)language) )
			{
			    Debug.LogErrorFormat("InvalidMsgFormat LINE:{0}", i);
			    continue;
			}

			// For a repeated key the first line wins; later ones are logged and skipped.
			if(localizedText.ContainsKey( splitted_OneLineData[0] ) == true )
			{
				Debug.LogErrorFormat("DuplicateMsgKey KEY:{0}", splitted_OneLineData[0]);
				continue;
			}

			string value = splitted_OneLineData[ 1 + ((int)language) ];

			//**********************************
			// テキスト内のメタ文字を変換(変換前:変換後)
			//**********************************
			value = value.Replace("\\n", "\n");
			
			localizedText.Add(splitted_OneLineData[0], value);
		}
	}
	
	// 指定したkeyからテキストを返します
	public string GetLocalizedValue(string key)
	{
		// An unknown key yields an empty string rather than an error.
		string result = string.Empty;
		
		// 存在するとき
		if (localizedText.ContainsKey(key))
		{
			result = localizedText[key];
		}

		return result;
	}

	// 指定したkeyからテキストを返します
	public static string GetValue( string key )
	{
		return instance.GetLocalizedValue(key);
	}
	
	// 選択している言語を返します
	public static Language GetLanguage()
	{
		return instance.language;
	}

	// ローカライズされたアセットフォルダ名のサフィックスを返します
	public static string GetFolderSuffix()
	{
		string suffix = string.Empty;
		Language lang = instance.language;
		// Any language other than JP and ZH_TW also gets the empty suffix.
		if(lang == Language.JP )
		{
			suffix = string.Empty;
		}
		else if(lang == Language.ZH_TW )
		{
			suffix = "_TW";
		}
		return suffix;
	}

	public string getLocale()
	{
		switch(language)
		{
			case Language.JP:
				return "jp";
			case Language.ZH_TW:
				return "tw"; 
			default:
				return "jp";
		}
	}

	public void LoadAssetBundleFont()
	{
		StartCoroutine( LoadAssetBundleFontCoroutine() );
	}

	/// <summary>
	/// Only fonts whose "&lt;name&gt; Fallback" asset exists in the cache under "font/" are
	/// requested. The others keep their current fallback list.
	/// </summary>
	public IEnumerator LoadAssetBundleFontCoroutine()
	{
		string newRodinName = newRodin.name + " Fallback";
		string skipStdName = skipStd.name + " Fallback";
		string ksoFugenName = ksoFugen.name + " Fallback";
		string yingHeiName = yingHei.name + " Fallback";
		string razorName = razor.name + " Fallback";
		string kai2Name = kai2.name + " Fallback";

		var multiAsync = new ResourceReadAsyncMulti();
		if(CachedData.IsExistCache("font/" + newRodinName) )
		{
			multiAsync.Add( newRodinName, 	FontReader.Instance.Get( newRodinName )	 );
		}
		if(CachedData.IsExistCache("font/" + skipStdName) )
		{
			multiAsync.Add( skipStdName, 	FontReader.Instance.Get( skipStdName )	 );
		}
		if(CachedData.IsExistCache("font/" + ksoFugenName) )
		{
			multiAsync.Add( ksoFugenName, 	FontReader.Instance.Get( ksoFugenName )	 );
		}
		if(CachedData.IsExistCache("font/" + yingHeiName) )
		{
			multiAsync.Add( yingHeiName, 	FontReader.Instance.Get( yingHeiName )	 );
		}
		if(CachedData.IsExistCache("font/" + razorName) )
		{
			multiAsync.Add( razorName, 	FontReader.Instance.Get( razorName )	 );
		}
		if(CachedData.IsExistCache("font/" + kai2Name) )
		{
			multiAsync.Add( kai2Name, 	FontReader.Instance.Get( kai2Name )	 );
		}

		// Waits only while the multi-read reports it has not finished.
		if(multiAsync.isFinish == false )
		{
			yield return StartCoroutine( multiAsync.WaitForReadEnd() );
		}
		
		// Each found font's fallback list is replaced by its loaded fallback asset followed by one
		// or two of the other primary fonts. For example, kai2 then falls back to its own asset,
		// then ksoFugen, then razor.
		if(multiAsync.isContain( newRodinName ))
		{
			newRodin.fallbackFontAssets.Clear();
			newRodin.fallbackFontAssets.Add(multiAsync.GetResource(newRodinName ) as TMPro.TMP_FontAsset );
			newRodin.fallbackFontAssets.Add(yingHei);
		}
		if(multiAsync.isContain( skipStdName ))
		{
			skipStd.fallbackFontAssets.Clear();
			skipStd.fallbackFontAssets.Add(multiAsync.GetResource( skipStdName ) as TMPro.TMP_FontAsset );
			skipStd.fallbackFontAssets.Add(newRodin);
		}
		if(multiAsync.isContain( ksoFugenName ))
		{
			ksoFugen.fallbackFontAssets.Clear();
			ksoFugen.fallbackFontAssets.Add(multiAsync.GetResource( ksoFugenName ) as TMPro.TMP_FontAsset );
			ksoFugen.fallbackFontAssets.Add(skipStd);
		}
		if(multiAsync.isContain( yingHeiName ))
		{
			yingHei.fallbackFontAssets.Clear();
			yingHei.fallbackFontAssets.Add(multiAsync.GetResource(yingHeiName) as TMPro.TMP_FontAsset );
			yingHei.fallbackFontAssets.Add(newRodin);
		}
		if(multiAsync.isContain( razorName ))
		{
			razor.fallbackFontAssets.Clear();
			razor.fallbackFontAssets.Add(multiAsync.GetResource( razorName ) as TMPro.TMP_FontAsset );
			razor.fallbackFontAssets.Add(skipStd);
			razor.fallbackFontAssets.Add(yingHei);
		}
		if(multiAsync.isContain( kai2Name ))
		{
			kai2.fallbackFontAssets.Clear();
			kai2.fallbackFontAssets.Add(multiAsync.GetResource( kai2Name ) as TMPro.TMP_FontAsset );
			kai2.fallbackFontAssets.Add(ksoFugen);
			kai2.fallbackFontAssets.Add(razor);
		}
	}
}
