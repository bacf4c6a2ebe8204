/*
 * Declares only signatures for a shrine-map unit: its GameObject, unit data, controllers, display
 * and selection, tap markers, per-turn move and action flags, death, leader state, card data, HP
 * and sort layer. Implementing classes supply all behaviour.
 */
using UnityEngine;

/// <summary>
/// 神社マップ上のユニット（ShrineUnitPlayerCard: 味方, ShrineUnitNpc: 敵）
/// </summary>
public interface ShrineUnitInterface {

	GameObject thisGameObject { get; }
	ShrineUnitData shrineUnitData { get; set; }
	FaceController faceCon { get; set; }
	DumController dumCon { get; set; }

	// 表示・選択
	void changeInfoDisplay(ShrineBattle.UnitInfoDisplay displayType);
	void selectUnit();
	void unselectUnit();

	// タップ時のマーカー
	void showTapAction(bool show, int type = 0);
	bool dragOverTapAction();
	bool resetTapAction();
	bool isTapActionShowing();

	// ターン中の状態
	void setUnitMoveFinish();
	void unsetUnitMoveFinish();
	void setUnitActionFinish(bool end = true);
	void unsetUnitActionFinish();
	void setUnitDead();

	void setUnitLeader(bool leader);
	void checkSetUnitLeader();
	CardData getCardData();
	void UpdateHp(int hp, bool updateFace = true);
	void SetSortLayer(int layer);
}
