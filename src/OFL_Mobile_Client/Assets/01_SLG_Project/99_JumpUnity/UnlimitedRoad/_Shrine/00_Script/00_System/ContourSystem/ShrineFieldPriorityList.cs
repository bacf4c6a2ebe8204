/*
 * Keeps nodes sorted ascending by CompareTo, inserting each new node before the first entry it
 * does not exceed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShrineFieldPriorityList : List<ShrineFieldNode>{
	/**
	 * リストのコンストラクタ
	 */
	public ShrineFieldPriorityList() {}

	public bool AddSort(ShrineFieldNode node) {
		for (int i = 0; i < Count; i++) {
			if (node.CompareTo(this[i]) <= 0) {
				Insert(i, node);
				return true;
			}
		}
		Add(node);
		return true;

	}
};
