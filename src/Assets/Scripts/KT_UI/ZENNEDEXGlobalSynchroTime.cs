/*
 * Instance creates a GameObject that is kept across scene loads on first access. OnDestroy clears
 * the static reference, so the next access builds a new one. Each LateUpdate calls ResetProcess on
 * the shared buttonAnime list.
 */
using UnityEngine;

// シーンをまたいで同期するアニメーション時間(ボタンの点滅など)
public class ZENNEDEXGlobalSynchroTime : MonoBehaviour
{
	private static ZENNEDEXGlobalSynchroTime __instance = null;

	public static ZENNEDEXGlobalSynchroTime Instance
	{
		get
		{
			if (__instance == null)
			{
				GameObject obj = new GameObject("GlobalSynchroTime");
				DontDestroyOnLoad(obj);
				__instance = obj.AddComponent<ZENNEDEXGlobalSynchroTime>();
			}
			return __instance;
		}
	}

	public ZENNEDEXSynchroTimeList buttonAnime = new ZENNEDEXSynchroTimeList();

	// 1フレームに1回だけ時間を進める
	void LateUpdate()
	{
		buttonAnime.ResetProcess();
	}

	void OnDestroy()
	{
		if (__instance == this)
		{
			__instance = null;
		}
	}
}
