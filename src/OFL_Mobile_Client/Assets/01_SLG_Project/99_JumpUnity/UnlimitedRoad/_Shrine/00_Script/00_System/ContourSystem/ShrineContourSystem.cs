/*
 * Computes, for one unit, the cheapest movement cost from its tile to every tile of the battle map
 * using Dijkstra's method, and keeps the result as one ShrineFieldNode per grid cell. The
 * constructor builds that grid from the map and takes the list of alive units from the battle.
 * Init must then reset every cell to int.MaxValue before ExamineDijkstra runs, because freshly
 * built cells hold cost 0 and would never be improved. ExamineDijkstra takes nodes from a sorted
 * open list and prices each neighbor step by tile type, unit type, job and enemy occupation. It
 * writes each improved node back into the grid, which getContourNode then reads.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ShrineContourSystem : ICloneable {
    private List<ShrineUnitInterface> mapUnits;
    private ShrineMapController mapData = null;
    private ShrineFieldPriorityList openList;
    private ShrineFieldNode[,] ContourNode;
    private ShrineFieldNode startNode;
	private	HashSet<int>	ocuppiedSet;
	private	ShrineBattle	shrineBattle;

	/// <summary>
	/// Extra step cost for entering a tile an opposing unit stands on, so paths go around enemies
	/// unless that costs more than the detour.
	/// </summary>
	private	int	OPP_UNIT_MOVE_OCCUPIED_COST	=	30;

	/// <summary>
	/// MemberwiseClone is shallow, so the copy shares the grid array, open list and occupied set
	/// with the original, and a search run on either one changes both.
	/// </summary>
	public object Clone(){
        // ただのメモリコピー
        return this.MemberwiseClone();
	}

    /**
	 * コンストラクタ
	 * 
	 */
	public ShrineContourSystem(ShrineBattle shrineBattle) {
		this.shrineBattle	=	shrineBattle;
		// Keeps the list object returned by the battle; units that die or appear later are seen
		// only if that same list is changed.
		mapUnits = shrineBattle.getAllAliveUnits();
		mapData = shrineBattle.getMapData();
		openList = new ShrineFieldPriorityList();
		ContourNode = new ShrineFieldNode[ShrineBattle.mapTotalX,ShrineBattle.mapTotalY];
		for(int x=0; x<ShrineBattle.mapTotalX; x++){
			for(int y=0; y<ShrineBattle.mapTotalY; y++){
				ContourNode[x,y]=new ShrineFieldNode(mapData.getShrineMapTileByGrid(x,y));
			}
		}
		startNode = new ShrineFieldNode();
		ocuppiedSet	=	new HashSet<int>();
	}

	/**
	 * 
	 * 初期化実行
	 */
	public void Init() {
		for(int x=0; x<ShrineBattle.mapTotalX; x++)
		{
			for(int y=0; y<ShrineBattle.mapTotalY; y++)
			{
				ContourNode[x,y].initNode();
			}
		}
	}

	/// <summary>
	/// Returns null for coordinates outside the map instead of indexing the grid.
	/// </summary>
	public ShrineFieldNode	getContourNode(int x, int y)
	{
		if(!shrineBattle.isWithinMap(x, y))
		{
			return	null;
		}
		return	ContourNode[x,y];
	}
	public ShrineFieldNode	getContourNode(ShrineMapTile	tile)
	{
		if(!shrineBattle.isWithinMap(tile))
		{
			return	null;
		}
		return	ContourNode[tile.gridX,tile.gridY];
	}

	/// <summary>
	/// Clears the previous search's entries, then fills ocuppiedSet with the tile ids of every unit
	/// in mapUnits whose isFriendly differs from the given unit's.
	/// </summary>
	void	initOppOcuppiedMap(ShrineUnitInterface unit)
	{
        ocuppiedSet.Clear();
		foreach(ShrineUnitInterface oppUnit in mapUnits)
		{
			if(oppUnit.shrineUnitData.isFriendly != unit.shrineUnitData.isFriendly)
			{
				ocuppiedSet.Add(oppUnit.shrineUnitData.tileId);
			}
		}
	}

	/**
	 * ユニットの ShrineMapTile とターンを判定して、ダイクストラ法で計算する
	 * @param unit
	 */
	public void ExamineDijkstra(ShrineUnitInterface unit)
	{
		ShrineMapTile shrineMapTile = shrineBattle.getTile(unit.shrineUnitData.tileId);
		if(!shrineBattle.isWithinMap(shrineMapTile))
		{
			return;
		}
		/**
		 * 初期化
		 */
		startNode.setShrineMapTile(shrineMapTile);
		startNode.setCostFromStart(0);
		startNode.setHeuristicCostToGoal(0);
		startNode.setSpaceFromStart(0);
		startNode.setParentNode(null);
		openList.AddSort(startNode);

		initOppOcuppiedMap(unit);

		ShrineFieldNode currentNode;
		HashSet<int> closedList = new HashSet<int>();

		// The start cell is replaced by a node with cost 0, so it reads as reached at no cost.
		ShrineFieldNode node = new ShrineFieldNode(shrineMapTile);
		node.setCostFromStart(0);
		node.setHeuristicCostToGoal(0);
		node.setSpaceFromStart(0);
		node.setParentNode(null);
		int gridY = node.getShrineMapTile().gridY;
		int gridX = node.getShrineMapTile().gridX;
		ContourNode[gridX, gridY] = node;

		while(openList.Count > 0){
			currentNode = openList[0];
			openList.RemoveAt(0);
			// Once a tile id is here, later improvements to that tile still update the grid but no
			// longer put it back in the open list.
			closedList.Add(currentNode.getShrineMapTile().id);

			// getNeighbors returns fresh nodes whose parent is currentNode, so getParentNode below
			// is the node being expanded.
			List<ShrineFieldNode> searchList =  currentNode.getNeighbors(mapData);

			foreach (ShrineFieldNode searchNode in searchList)
			{
				int searchCost = 0;

				// Tiles with these item ids get a step cost of 99999, which makes any path through
				// them far dearer than ordinary routes.
				if(searchNode.getShrineMapTile().mapItemId == 5
					|| (searchNode.getShrineMapTile().mapItemId == 12)
					|| (searchNode.getShrineMapTile().mapItemId == 3)
					|| (searchNode.getShrineMapTile().mapItemId == 4)
                  )
                {
					searchCost = 99999;
				}
                else if((searchNode.getShrineMapTile().mapItemId == 11)
					|| (searchNode.getShrineMapTile().mapItemId == 10)	// 砦
					)
                {
                    // Both of these item ids are priced from field data entry 12: a base cost by
                    // military type, plus the value of the first of job offsets 1 to 3 that
                    // matches the unit's job type; a military type outside the three cases keeps a
                    // base of 0.
                    ConstShrineFieldData data = ConstData.Instance.shrineFieldData[12];
                    switch (unit.shrineUnitData.milType)
                    {
                        case MilitaryType.SPEAR:
                            searchCost = data.nSpearCost;
                            break;
                        case MilitaryType.HORSE:
                            searchCost = data.nHorseCost;
                            break;
                        case MilitaryType.GUN:
                            searchCost = data.nGunCost;
                            break;
                    }
                    for (int i = 1; i <= 3; ++i){
                        if (unit.shrineUnitData.nJobType == data.getJobOffset(i)){
                            searchCost += data.getJobOffsetValue(i);
                            break;
                        }
                    }
				}
				else{
					// Other tiles use their own cost for the unit's military type plus the tile's
					// offset for its job type.
					searchCost = searchNode.getShrineMapTile().getCostByMilitary(unit.shrineUnitData.milType);
                    searchCost += searchNode.getShrineMapTile().getOccupationOffsetValue(unit.shrineUnitData.nJobType);
				}

				if(	ocuppiedSet.Contains(searchNode.getShrineMapTile().id))
				{
					searchCost	+=	OPP_UNIT_MOVE_OCCUPIED_COST;
				}

				int searchGridX = searchNode.getShrineMapTile().gridX;
				int searchGridY = searchNode.getShrineMapTile().gridY;
				// Relaxation step: a parent at cost 10, a step cost of 3 and an enemy on the tile
				// give 10 + 3 + 30 = 43, which replaces a stored cost of 50 but not one of 40.
				if(ContourNode[searchGridX, searchGridY].getCostFromStart() > searchNode.getParentNode().getCostFromStart() + searchCost)
				{
					// Remove matches by tile through ShrineFieldNode.Equals, so any queued entry
					// for the same tile is dropped before the cheaper one is inserted.
					openList.Remove(searchNode);
					searchNode.setCostFromStart(searchNode.getParentNode().getCostFromStart() + searchCost);
					searchNode.setSpaceFromStart(searchNode.getParentNode().getSpaceFromStart() + 1);
					searchNode.setHeuristicCostToGoal(0);
					searchNode.setParentNode(currentNode);
					ContourNode[searchGridX, searchGridY] = searchNode;
					if(!closedList.Contains(searchNode.getShrineMapTile().id))
					{
						openList.AddSort(searchNode);
					}
				}
			}
			// Ends the search once as many tile ids are closed as the map has cells.
			if(closedList.Count >= ShrineBattle.mapTotalX*ShrineBattle.mapTotalY)
			{
				return;
			}
		}
	}
}
