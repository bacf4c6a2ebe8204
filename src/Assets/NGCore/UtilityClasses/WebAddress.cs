/// <summary>
/// Builds the addresses of the game's web pages. Lottery and announcement pages start from NetConf
/// INFO_URL, and FAQ and license pages start from WEBVIEW_URL. Help and enquiry pages use fixed
/// absolute addresses. When the language is ZH_TW, help, license and enquiry switch to their
/// alternative path or host, while lottery, announcement and FAQ pass the current locale as a query
/// parameter instead. Nothing is cached, so each call reads the current configuration and language.
/// </summary>
public class WebAddress
{
	const string __lottery     = "/lottery_lineup.htm";
	const string __announcement= "/announcement.htm";
	const string __faq         = "/wv/faq.html";
	const string __help        = "https://www.publisher.example/manual/j9xVpUsa/jp/";
	const string __helpTW      = "https://www.publisher-tw.example/manual/nyap/";
	const string __license     = "/wv/license.html";
	const string __licenseTW   = "/wv/license_tw.html";
	const string __enquiry     = "https://www.publisher.example/contact/inquiry/?title-id=1509186";
	const string __enquiryTW   = "https://www.publisher.example/contact/inquiry/?title-id=1509193";
	
	public static string getLotteryUrl(int lotteryId, int isPaid)
	{
		// Example: lotteryId 12 and isPaid 1 give INFO_URL + "/lottery_lineup.htm?id=12&locale=" +
		// locale + "&kbp=1". isPaid is sent as the raw integer.
		return NetConf.Instance.INFO_URL + __lottery + "?id=" + lotteryId + "&locale=" + LocalizationManager.instance.getLocale() + "&kbp=" + isPaid;
		
	}

	public static string getAnnouncementUrl(int announceId, string publishSession = null)
	{
		// An announceId of zero or less leaves out the id parameter and opens the page without a
		// specific announcement; p_session is appended only when publishSession is non-null.
		if (announceId <= 0)
		{
			if (publishSession == null)
				return NetConf.Instance.INFO_URL + __announcement + "?locale=" + LocalizationManager.instance.getLocale();
			else
				return NetConf.Instance.INFO_URL + __announcement + "?locale=" + LocalizationManager.instance.getLocale() + "&p_session="+ publishSession;
		}

		if( publishSession == null )
			return NetConf.Instance.INFO_URL + __announcement + "?id=" + announceId + "&locale=" + LocalizationManager.instance.getLocale();
		else
			return NetConf.Instance.INFO_URL + __announcement + "?id=" + announceId + "&locale=" + LocalizationManager.instance.getLocale() + "&p_session="+ publishSession;
	}

	public static string getFaqUrl()
	{
		return NetConf.Instance.WEBVIEW_URL + __faq + "?locale=" + LocalizationManager.instance.getLocale();
	}

	public static string getHelpUrl()
	{
		return ( LocalizationManager.GetLanguage() == Language.ZH_TW ) ? __helpTW : __help;

	}

	public static string getHelpUrl(HelpPages page)
	{
		// The enum's integer value is the page file name under the help base, which ends in "/";
		// for example, Dungeon (5200) gives base + "5200.html".
		return getHelpUrl() + (int)page + ".html";
	}

	public static string getLicenseUrl()
	{
		return NetConf.Instance.WEBVIEW_URL + ( ( LocalizationManager.GetLanguage() == Language.ZH_TW ) ? __licenseTW : __license );
	}

	/// <summary>
	/// お問い合わせページのURLを取得
	/// </summary>
	/// <returns>URL</returns>
	/// <param name="userId">ユーザーID</param>
	/// <param name="name">ユーザー名</param>
	/// <param name="verInfo">バージョン情報</param>
	/// <param name="platformID">プラットフォームID</param>
	/// <param name="modelNumber">モデル番号</param>
	/// <param name="OSVersion">OSバージョン</param>
	/// <param name="api">レベル/バージョン</param>
	public static string getEnquiryUrl(string userId, string name, string verInfo, string platformID, string modelNumber, string OSVersion, string api)
	{
		// "(":半角括弧以降を削除
		if (OSVersion.Contains("(")) {
			// The cut also drops the character just before "(", which removes the separating
			// space: "12.4 (Build X)" becomes "12.4".
			OSVersion = OSVersion.Substring(0, OSVersion.IndexOf("(") - 1);
		}
		// Both enquiry constants already carry a query string, so every later parameter starts
		// with "&".
		var domain = (LocalizationManager.GetLanguage() == Language.ZH_TW )? __enquiryTW: __enquiry;
		// Each value is escaped with Uri.EscapeUriString, and os-version sends OSVersion and api
		// joined as "OSVersion, api".
		return domain + "&user-id=" + System.Uri.EscapeUriString(userId) + "&name=" + System.Uri.EscapeUriString(name) + "&ver-info=" + System.Uri.EscapeUriString(verInfo) + "&platform-id=" + System.Uri.EscapeUriString(platformID) + "&model-number=" + System.Uri.EscapeUriString(modelNumber) + "&os-version=" + System.Uri.EscapeUriString(OSVersion + ", " + api);
	}

	/// <summary>
	/// Each value is the help page number used by getHelpUrl(HelpPages). The declaration order does
	/// not follow the numbers, so only the assigned values matter.
	/// </summary>
	public enum HelpPages
	{
		Employment   = 1200,
		ManageDeck   = 2200,
		CardDetail   = 2100,
		TrainingMain = 2300,
		SkillUpMain  = 2500,
		SkillTransferMain = 2600, // 技能継承
		EventMain    = 4100,
		Request      = 4200,
		Prep         = 5100,
		Village      = 3100,
		Dungeon      = 5200,
		Wrestle      = 7200, // 野試合
		War          = 7300, // 臨災
	}

	/// <summary>
	/// This link and the two below are fixed and do not change with the language setting.
	/// </summary>
	public static string OfficialSite
	{
		get { return "http://www.publisher.example/nobunyaga/"; }
	}

	public static string OfficialTwitter
	{
		get { return "https://twitter.com/example_game_account"; }
	}

	public static string ApplicationDownloadPage
	{
		get { return "market://details?id=com.example.Nyapuri"; }
	}
}
