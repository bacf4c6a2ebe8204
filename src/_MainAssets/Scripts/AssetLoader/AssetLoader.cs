/*
 * Scans the shared file-name list and, for each asset category, passes every matching file to that
 * category's reader, keyed by its path. Each Load method builds its own ResourceReadAsyncMulti,
 * filters names by a path fragment, cuts an ID from a fixed character offset and adds the reader's
 * result. LoadAll runs the eight categories one after another. The Back button returns to the home
 * scene.
 */
using UnityEngine;

public class AssetLoader : SceneMainBase {
	/// <summary>
	/// Static, so it is shared by every instance; each Load method iterates its files collection.
	/// </summary>
	public static DataFileNames	files = new DataFileNames();

	public void OnPushButton(string name) {
		if(name == "Back") {
			CationGameController.Instance.SceneReply_CationHome();
		}
	}

	/// <summary>
	/// カードスチルを全部ロードする
	/// </summary>
	public void LoadCardStill() {
		ResourceReadAsyncMulti asyncMulti = new ResourceReadAsyncMulti();
		foreach(DataFileNames.Files file in files.files) {
			// Contains matches the fragment anywhere in the name, not only at the start.
			if(file.name.Contains("cardstill/")) {
				int id = 0;
				// The ID is the text from index 26 to the end; a name whose remainder is not a
				// whole number is skipped by TryParse.
				if(int.TryParse(file.name.Substring(26), out id)) {
					asyncMulti.Add(file.name, CardStillReader.Instance.Get(id));
				}
			}
		}
	}

	/// <summary>
	/// 立ち絵を全部ロードする
	/// </summary>
	public void LoadCardChara() {
		ResourceReadAsyncMulti asyncMulti = new ResourceReadAsyncMulti();
		foreach(DataFileNames.Files file in files.files) {
			if(file.name.Contains("cardchara/")) {
				int id = 0;
				// Same pattern with an offset of 21; only numeric remainders reach the reader.
				if(int.TryParse(file.name.Substring(21), out id)) {
					asyncMulti.Add(file.name, CardCharaReader.Instance.Get(id));
				}
			}
		}
	}

	/// <summary>
	/// 武将のSpineを全部ロードする
	/// </summary>
	public void LoadCardSpine() {
		ResourceReadAsyncMulti asyncMulti = new ResourceReadAsyncMulti();
		foreach(DataFileNames.Files file in files.files) {
			if(file.name.Contains("cardcharaspine/")) {
				// String IDs are passed on with no numeric check. Offset 15 is the length of
				// "cardcharaspine/", so the fragment is stripped only when the name starts with
				// it.
				string id = file.name.Substring(15);
				asyncMulti.Add(file.name, CardCharaSpineReader.Instance.Get(id));
			}
		}
	}

	/// <summary>
	/// 合戦BGを全部ロードする
	/// </summary>
	public void LoadBattleBG() {
		ResourceReadAsyncMulti asyncMulti = new ResourceReadAsyncMulti();
		foreach(DataFileNames.Files file in files.files) {
			if(file.name.Contains("battlebg/")) {
				// For example, "battlebg/abc" gives "abc".
				string id = file.name.Substring(9);
				asyncMulti.Add(file.name, BattleBGReader.Instance.Get(id));
			}
		}
	}

	/// <summary>
	///	施設マップを全部ロードする
	/// </summary>
	public void LoadVillage() {
		ResourceReadAsyncMulti asyncMulti = new ResourceReadAsyncMulti();
		foreach(DataFileNames.Files file in files.files) {
			if(file.name.Contains("village/")) {
				string id = file.name.Substring(8);
				asyncMulti.Add(file.name, VillageInstitutionReader.Instance.Get(id));
			}
		}
	}

	/// <summary>
	/// バナーを全部ロードする
	/// </summary>
	public void LoadBanner() {
		ResourceReadAsyncMulti asyncMulti = new ResourceReadAsyncMulti();
		foreach(DataFileNames.Files file in files.files) {
			if(file.name.Contains("banner/home/")) {
				string id = file.name.Substring(12);
				asyncMulti.Add(file.name, BannerImageReader.Instance.Get(id));
			} else if(file.name.Contains("banner/lottery/")) {
				string id = file.name.Substring(15);
				asyncMulti.Add(file.name, BannerLotteryReader.Instance.Get(id));
			}
		}
	}

	/// <summary>
	/// ボタンリクエストを全部ロードする
	/// </summary>
	public void LoadButton() {
		ResourceReadAsyncMulti asyncMulti = new ResourceReadAsyncMulti();
		foreach(DataFileNames.Files file in files.files) {
			if(file.name.Contains("button/request/")) {
				string id = file.name.Substring(15);
				asyncMulti.Add(file.name, ButtonRequestReader.Instance.Get(id));
			}
		}
	}

	/// <summary>
	/// Flashを全部ロードする
	/// </summary>
	public void LoadFlash() {
		ResourceReadAsyncMulti asyncMulti = new ResourceReadAsyncMulti();
		foreach(DataFileNames.Files file in files.files) {
			if(file.name.Contains("flash/")) {
				string id = file.name.Substring(6);
				asyncMulti.Add(file.name, FlashReader.Instance.Get(id));
			}
		}
	}

	public void LoadAll() {
		LoadCardStill();
		LoadCardChara();
		LoadCardSpine();
		LoadBattleBG();
		LoadVillage();
		LoadBanner();
		LoadButton();
		LoadFlash();
	}
}
