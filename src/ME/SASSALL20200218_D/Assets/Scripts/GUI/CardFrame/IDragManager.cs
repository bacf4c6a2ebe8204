/*
 * Lets a dragged card frame ask its owner which formation slot lies under a position, then select
 * or clear slots.
 */
using UnityEngine;

// 編成枠へのカードドラッグを管理する側(CardFrameSN_Draggableから呼ばれる)
public interface IDragManager
{
	CardFrameSN_Draggable activeDrag { get; set; }		// ドラッグ中のカード

	int getFormationSlot(Vector3 position, int fmtSlot);	// 位置にある編成枠(fmtSlot:入れ替え元、-1なら新規)
	void selectFormationSlot(int fmtSlot);
	void clearFormationSlot(uint uniqueID);
}
