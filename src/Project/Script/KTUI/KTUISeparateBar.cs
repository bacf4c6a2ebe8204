/*
 * Spreads its rate over several bars, filling them in order, and passes visibility to each.
 */
using UnityEngine;

/// <summary>
/// gameObjを分割して表示するバー　ex:デフォルトだとgameObj一つに対し値が一個しか入らないバーだが、このスクリプトは値の範囲が整数10だと gameObj10個に10まで値が入る
/// </summary>
public class KTUISeparateBar : KTUIBar
{
	public KTUIBar[] bars;

	protected override void OnUpdateRate(){
		int i;
		float unitRateBase = 1.0f / this.bars.Length;
		for (i=0; i < this.bars.Length; i++){
			// Each bar takes its own slice; with 4 bars and rate 0.6, the bars get 1, 1, 0.4 and
			// 0.
			this.bars[i].rate = GameMath.MinMax((this.rate - unitRateBase * i) / unitRateBase, 0f, 1f);
		}			
	}
	
	protected override void OnChangeVisible(){
		foreach(KTUIBar bar in this.bars){
			bar.isVisible = this.isVisible;
		}
	}
}
