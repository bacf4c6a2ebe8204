using UnityEngine;
using System.Collections;

/// <summary>
/// リプレイ開始の演出（CationBattleReplayController が生成し、表示し終えたら自分で消える）
/// </summary>
public class CationBattleReplayStart : MonoBehaviour
{
	// 表示時間（CationBattleReplayController は生成後 2.2秒 待ってから再生を始める）
	public float displayTime = 2.0f;

	IEnumerator Start()
	{
		yield return new WaitForSeconds(displayTime);
		Destroy(gameObject);
	}
}
