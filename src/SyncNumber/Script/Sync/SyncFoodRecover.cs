/*
 * Shows a countdown to the next automatic recovery of one food resource, chosen by foodType, with
 * the amount recovered. Once per second Update compares the current count with its cap. At or
 * above the cap it hides the icon and both labels. Below it, it fills the labels and calls the
 * matching update method, which derives the remaining seconds from a start count, a client base
 * count and the current second.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// FoodRecover UI 
/// </summary>
public class SyncFoodRecover : MonoBehaviour {


	/// <summary>
	/// 食糧UI
	/// </summary>
	public TMP_Text foodRecText;

	/// <summary>
	/// 自動回復時間表示UI
	/// </summary>
	public TMP_Text recoverTimeText;

	/// <summary>
	/// Atoアイコン
	/// </summary>
	public GameObject atoGameObject;

	//秒単位の変数
	private int nSecond;

	/// <summary>
	/// Picks which Update case runs; a value matching none of them leaves the UI untouched.
	/// </summary>
	public FoodType foodType;


	// Use this for initialization
	void Start () {
		
		//現在秒数を取得する
		nSecond = (int)Time.time;
		
	}

	// Update is called once per frame
	void Update () {

		// Each case acts only when the whole-second value of Time.time has passed nSecond, so the
		// UI refreshes at most once per second; nSecond also serves as the current time in the
		// countdown methods.
		switch (foodType){

			
			//***********おにぎり***********
			case FoodType.RICEBALL:
				//現在秒数を超えた時からチェック開始
				if(nSecond < (int)Time.time)
				{

					//一秒ごとにチェック
					nSecond = (int)Time.time;

					//現在のおにぎり数から判定する
					if(GameWorkData.Instance.warPlayer.riceball < 8){

						//最大数未満なら残り時間を計算して表示する
						atoGameObject.SetActive(true);
						foodRecText.gameObject.SetActive(true);
						recoverTimeText.gameObject.SetActive(true);

						// Riceball and stew always show one unit per recovery, while food shows
						// nAutoRecoverFood.
						foodRecText.text =  string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_PLUS_AMOUNT"),1);

						//時間を更新する
						updateRiceballRecover();		

					}
					else {
						//最大値以上ならPlus自動回復表示を非表示に
						atoGameObject.SetActive(false);
						foodRecText.gameObject.SetActive(false);
						recoverTimeText.gameObject.SetActive(false);
					}
				}

				break;

			//***********シチュー***********
			case FoodType.STEW:
				//現在秒数を超えた時からチェック開始
				if(nSecond < (int)Time.time)
				{

					//一秒ごとにチェック
					nSecond = (int)Time.time;

					//現在のシチュー数から判定する
					if(GameWorkData.Instance.wrestlePlayer.stew < 20){

						//最大数未満なら残り時間を計算して表示する
						atoGameObject.SetActive(true);
						foodRecText.gameObject.SetActive(true);
						recoverTimeText.gameObject.SetActive(true);

						foodRecText.text =  string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_PLUS_AMOUNT"),1);

						//時間を更新する
						updateStewRecover();		

					}
					else {
						//最大値以上ならPlus自動回復表示を非表示に
						atoGameObject.SetActive(false);
						foodRecText.gameObject.SetActive(false);
						recoverTimeText.gameObject.SetActive(false);
					}
				}

				break;

			//***********食糧***********
			case FoodType.FOOD:

				//食糧が取得できていない場合は検出を抜ける
				if(recoverTimeText == null) {break;}
				// Only the food case checks for a missing label or player data before reading
				// them.
				if(GameData.Instance.playerData ==null ) break;

				//現在秒数を超えた時からチェック開始
				if(nSecond < (int)Time.time)
				{

					//一秒ごとにチェック
					nSecond = (int)Time.time;

					//現在の食糧数から判定する
					if(GameData.Instance.playerData.nFood < GameData.Instance.playerData.nMaxFood){

						//最大食糧未満なら残り時間を計算して表示する
						atoGameObject.SetActive(true);
						foodRecText.gameObject.SetActive(true);
						recoverTimeText.gameObject.SetActive(true);

						foodRecText.text =  string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_PLUS_AMOUNT"),GameData.Instance.playerData.nAutoRecoverFood);

						//時間を更新する
						updateFoodRecover();		

					}
					else {
						//最大値以上ならPlus自動回復表示を非表示に
						atoGameObject.SetActive(false);
						foodRecText.gameObject.SetActive(false);
						recoverTimeText.gameObject.SetActive(false);
					}
				}

				break;




		}

	}

	/// <summary>
	/// 食糧の自動回復時間を更新する
	/// </summary>
	public void updateFoodRecover()
	{
		
		//食糧回復開始カウントを取得
		int nStartCount = GameData.Instance.playerData.nFoodRecoverStarted;
		int nRecoverCount = 360;

		//ベース時間
		int nBaseTime = GameWorkData.Instance.nClientCountStarted;   

		// Example: start count 100, nSecond 50 and base 20 give 130 % 360 = 130, so 359 - 130 =
		// 229 seconds, shown as 3:49; the result stays within 0 to 359 only while the summed count
		// is not negative, since C# % keeps the sign.
		int recoverTime = 0;
		//差分を計算
		recoverTime = (nRecoverCount - 1)  - (nStartCount + nSecond - nBaseTime)%nRecoverCount;

		//分の取得
		int nMinute = recoverTime/60;

		//秒の取得
		int nRestSecond = recoverTime%60;

		// Seconds are split into tens and ones digits, so 65 seconds prints as 1:05 rather than
		// 1:5; minutes are not padded.
		recoverTimeText.text = string.Format("{0}:{1}{2}",nMinute,nRestSecond/10,nRestSecond%10);


	}

	/// <summary>
	/// シチューの自動回復時間を更新する
	/// </summary>
	public void updateStewRecover()
	{
		//シチュー回復開始カウントを取得
		int nStartCount = GameWorkData.Instance.wrestlePlayer.stewRecStart;
		// Stew uses a 600-second period and its own base count, so the display runs from 9:59 down
		// to 0:00.
		int nRecoverCount = 600;			//10分に設定

		//ベース時間
		int nBaseTime = GameWorkData.Instance.nClientCountStartedWrestle;

		int recoverTime = 0;
		//差分を計算
		recoverTime = (nRecoverCount - 1)  - (nStartCount + nSecond-nBaseTime)%nRecoverCount;

		//分の取得
		int nMinute = recoverTime/60;

		//秒の取得
		int nRestSecond = recoverTime%60;

		//時間を更新する
		recoverTimeText.text = string.Format("{0}:{1}{2}",nMinute,nRestSecond/10,nRestSecond%10);
	
	}

	/// <summary>
	/// おにぎりの自動回復時間を更新する
	/// </summary>
	public void updateRiceballRecover()
	{
		//おにぎり回復開始カウントを取得
		int nStartCount = GameWorkData.Instance.warPlayer.riceballRecStart;
		// Riceball repeats the same formula with an 1800-second period, counting down from 29:59.
		int nRecoverCount = 1800;			//30分に設定
		int nBaseTime = GameWorkData.Instance.nClientCountStartedWar;


		int recoverTime = 0;
		//差分を計算
		recoverTime = (nRecoverCount - 1)  - (nStartCount + nSecond-nBaseTime)%nRecoverCount;

		//分の取得
		int nMinute = recoverTime/60;

		//秒の取得
		int nRestSecond = recoverTime%60;


		//時間を更新する
		recoverTimeText.text = string.Format("{0}:{1}{2}",nMinute,nRestSecond/10,nRestSecond%10);


	}



	



}
