// プレミアムサービスの種類（GetPremiumServiceName の nType）。UnityEngine.Purchasing.ProductType と名前が重なるので GameFuncs の中に置く
public partial class GameFuncs
{
	public enum ProductType
	{
		SUB_TYPE_1 = 1,		// ＜天＞
		SUB_TYPE_2,			// ＜地＞
		SUB_TYPE_3,			// ＜人＞
	}
}
