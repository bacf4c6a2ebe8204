//ネットワーク切断時の処理を管理する

public class ProgressManager {

	// +++++++++++++++++++++ 列挙体宣言 start +++++++++++++++++++

	// 各項目の状態を格納する列挙型
	public enum Condition{

		None,	// 管理外
		OverwriteWebData,	// Webデータの上書きをして良いか
		End,

	};
	// --------------------- 列挙体宣言 end -------------------


	// ==================== static メソッド start =============================

	public static bool IsEnabled(Condition condition, int param = 0){

		switch (condition) {

			case Condition.OverwriteWebData:
				return IsOverwriteWebData ();

			default:
				break;
		}

		return true;
	}

	/*****************************
		[ WebDataの上書きをして良いか ]

			WebDataの上書きをして良いかを判断し、該当する場合true
			そうでなければfalseを返却する。
	*****************************/
	public static bool IsOverwriteWebData(){

		return true;

	}
	// -------------------- static メソッド _ end ----------------------	

}
