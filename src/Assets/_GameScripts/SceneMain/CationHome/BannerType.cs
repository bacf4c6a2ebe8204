// ホームのバナーの種類 ("Banner_<種類>_<ID>")
public enum BannerType
{
	/// <summary>
	/// Values run 1 to 8 with no gaps, and 0 matches none of them.
	/// </summary>
	LOTTERY = 1,
	REQUEST = 2,
	ANNOUNCEMENT = 3,
	RANKING = 4,
	BUSHOU = 5,
	SHOP = 6,
	WRESTLE = 7,
	WAR = 8,
}
