/*
 * Search node that ties a map tile to a path: its parent node, cost from the start, estimated cost
 * to the goal and number of steps taken. ShrineContourSystem stores one node per grid cell, and
 * ShrineFieldPriorityList orders nodes with CompareTo, first by cost plus estimate and then by
 * fewer steps. Equality and hashing go by tile alone, so two nodes for the same tile count as the
 * same entry in list and set lookups. getNeighbors makes fresh nodes for up to four adjacent
 * tiles, each with this node as its parent.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ShrineFieldNode : IComparable,ICloneable{
	/// <summary>
	/// Shallow copy: the clone shares the tile, parent and neighbor list objects with this node.
	/// </summary>
	public object Clone(){
		return	this.MemberwiseClone();
	}

	private ShrineMapTile shrineMapTile;
	private ShrineFieldNode parentNode;
	private int costFromStart;
	private int heuristicCostToGoal;
	/// <summary>
	/// Reused by getNeighbors, so a list it returned is emptied and refilled on the next call on
	/// the same node.
	/// </summary>
	private List<ShrineFieldNode> neighbors ;
	private int spaceFromStart;

	public ShrineFieldNode(){

	}

	/**
	 * コピー用コンストラクタ
	 */
	public ShrineFieldNode(ShrineFieldNode node) {
		setShrineMapTile(node.shrineMapTile);
	}

	/// <summary>
	/// Sets costs and steps to int.MaxValue so any real path cost compares lower; parent and tile
	/// stay as they were.
	/// </summary>
	public void initNode() {
		costFromStart = int.MaxValue;
		heuristicCostToGoal = int.MaxValue;
		spaceFromStart = int.MaxValue;
	}

	/**
	 * 新規ノードの生成
	 * @param shrineMapTile
	 */
	public ShrineFieldNode(ShrineMapTile shrineMapTile) {
		setShrineMapTile(shrineMapTile);
	}


	/**
	 * ShrineMapTile の設定
	 * @param shrineMapTile
	 */
	public void setShrineMapTile(ShrineMapTile tile) {
		this.shrineMapTile = tile;
	}

	/**
	 * ShrineMapTile の取得
	 * @return
	 */
	public ShrineMapTile getShrineMapTile() {
		return shrineMapTile;
	}

	/**
	 * スタートからの移動コストを設定
	 * @param costFromStart
	 */
	public void setCostFromStart(int costFromStart) {
		this.costFromStart = costFromStart;
	}

	/**
	 * スタートからの移動コストを取得
	 * @return
	 */
	public int getCostFromStart() {
		return costFromStart;
	}

	/**
	 * ゴールまでの推定コストを設定
	 * @param heuristicCostToGoal
	 */
	public void setHeuristicCostToGoal(int heuristicCostToGoal) {
		this.heuristicCostToGoal = heuristicCostToGoal;
	}

	/**
	 * ゴールまでの推定コストを取得
	 * @return
	 */
	public int getHeuristicCostToGoal() {
		return heuristicCostToGoal;
	}

	public void setSpaceFromStart(int spaceFromStart) {
		this.spaceFromStart = spaceFromStart;
	}
	public int getSpaceFromStart() {
		return spaceFromStart;
	}


	/**
	 * 親ノードの設定
	 * @param parentNode
	 */
	public void setParentNode(ShrineFieldNode parentNode) {
		this.parentNode = parentNode;
	}

	/**
	 * 親ノードの取得
	 * @return
	 */
	public ShrineFieldNode getParentNode() {
		return parentNode;
	}

	/**
	 * このノードから引数で渡されたノードへの推定コストを計算して返す
	 * 
	 * @param node 目標ノード
	 * @return 推定コスト(ユークリッド距離)
	 */
	public double getHeuristicCost(ShrineFieldNode node) {
		// Straight-line grid distance; for example, from (1,1) to (4,5) gives sqrt(9 + 16) = 5.
		int xDiff = node.getShrineMapTile().gridX - shrineMapTile.gridX;
		int yDiff = node.getShrineMapTile().gridY - shrineMapTile.gridY;
		return Math.Sqrt (xDiff * xDiff + yDiff * yDiff);
	}

	public	override	bool	Equals(System.Object node) {
		if (node is ShrineFieldNode) {
			// Delegates to the tile's Equals, so nodes for the same tile are equal even when their
			// costs differ.
			return shrineMapTile.Equals(((ShrineFieldNode) node).shrineMapTile);
		}
		return false;
	}
	public	override	int		GetHashCode() {
       return shrineMapTile.GetHashCode();
	}

	/**
	 * resolveの推定コスト + 実コストで比較する
	 */
	public int CompareTo(System.Object node) {
		// For example, 7 + 0 against 7 + 0 is a tie, and then a node 2 steps from the start sorts
		// before one 3 steps away.
		int selfCost = costFromStart + heuristicCostToGoal;
		int targetCost = ((ShrineFieldNode)node).costFromStart + ((ShrineFieldNode)node).heuristicCostToGoal;
		if (selfCost < targetCost) {
			return -1;
		} else if (selfCost == targetCost) {
			if (spaceFromStart < ((ShrineFieldNode)node).spaceFromStart) {
				return -1;
			} else if (spaceFromStart > ((ShrineFieldNode)node).spaceFromStart) {
				return 1;
			} else {
				return 0;
			}
		} else {
			return 1;
		}
	}

	/**
	 * 周辺ノードを探す
	 * @return
	 */
	public List<ShrineFieldNode> getNeighbors(ShrineMapController map) {
		// The list is cleared rather than replaced, so callers must be done with the previous
		// result before calling again.
		if (neighbors == null) {
			neighbors = new List<ShrineFieldNode>();
		} else {
			neighbors.Clear();
		}

		int x = shrineMapTile.gridX;
		int y = shrineMapTile.gridY;
		// Neighbors are added in the order +x, -x, +y, -y; a null tile from the map, such as one
		// past an edge, is left out.
		ShrineMapTile plusX = map.getShrineMapTileByGrid(x + 1, y);
		if (plusX != null) {
			ShrineFieldNode node = new ShrineFieldNode(plusX);
			node.setParentNode(this);
			neighbors.Add(node);
		}
		ShrineMapTile minusX = map.getShrineMapTileByGrid(x - 1, y);
		if (minusX != null) {
			ShrineFieldNode node = new ShrineFieldNode(minusX);
			node.setParentNode(this);
			neighbors.Add(node);
		}
		ShrineMapTile plusY = map.getShrineMapTileByGrid(x, y + 1);
		if (plusY != null) {
			ShrineFieldNode node = new ShrineFieldNode(plusY);
			node.setParentNode(this);
			neighbors.Add(node);
		}
		ShrineMapTile minusY = map.getShrineMapTileByGrid(x, y - 1);
		if (minusY != null) {
			ShrineFieldNode node = new ShrineFieldNode(minusY);
			node.setParentNode(this);
			neighbors.Add(node);
		}

		return neighbors;
	}
}
