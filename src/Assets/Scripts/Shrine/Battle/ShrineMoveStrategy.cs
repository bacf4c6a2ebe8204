/*
 * Chooses where an AI-controlled unit should move and which unit it should engage on the shrine
 * battle grid. Init binds the acting unit, the battle and a contour map, and fetches the battle's
 * alive-unit list. examineNode has the contour map run its Dijkstra search from the acting unit,
 * and the costFromStart and spaceFromStart values that the other queries compare are read from
 * that map. A tile counts as reachable when its cost is at most 30 and its spaces are within a
 * limit, which is 5 unless overridden. Tile ids are computed from grid coordinates as gridY +
 * gridX*6 + 1, so gridX 2, gridY 3 gives id 16.
 */
using System;
using System.Collections.Generic;
public class ShrineMoveStrategy{
	
	private ShrineBattle shrineBattle = null;
	/// <summary>
	/// Fetched once in Init; no other method fetches it again.
	/// </summary>
	private List<ShrineUnitInterface> listAllAliveUnits = null;
	private ShrineUnitInterface activeUnit = null;
	private ShrineContourSystem contourMap = null;
	
	public ShrineMoveStrategy(){
	}
	
	public List<ShrineUnitInterface>getUnits(){
		return listAllAliveUnits;
	}
	
	public void Init(ShrineUnitInterface activeUnit,ShrineBattle shrineBattle,ShrineContourSystem contourMap){
		this.activeUnit = activeUnit;
		this.shrineBattle = shrineBattle;
		listAllAliveUnits = shrineBattle.getAllAliveUnits();
		this.contourMap = contourMap;
	}
	
	/// <summary>
	/// Runs the contour map's Dijkstra search from the active unit; the cost and space checks in
	/// the other methods read the node values held by that map.
	/// </summary>
	public void examineNode(){
		contourMap.ExamineDijkstra(activeUnit);
	}
	
	public ShrineUnitInterface getActiveUnit(){
		return activeUnit;
	}
	
	public ShrineMapTile getActiveFieldPoint(){
		return shrineBattle.getTile(activeUnit.shrineUnitData.tileId);
	}
	
	/// <summary>
	/// Plain approach with the default limit of 5 spaces: the target tile itself if it is reachable
	/// and free, otherwise an adjacent tile.
	/// </summary>
	public ShrineMapTile getPointNearestTargetPosition(int destFieldPointId){
		return getPointNearestTargetPosition(destFieldPointId,false,false);
	}

	/// <summary>
	/// Returns the tile the active unit should move to when heading for destFieldPointId, or null
	/// when there is no active unit, the destination is off the map or the destination is the
	/// unit's own tile. Three stages are tried in order: a candidate set chosen by mode and then
	/// filtered, a walk back along the contour parent chain from the destination, and a scan of the
	/// whole map by heuristic distance. Every stage accepts only tiles whose cost is at most 30 and
	/// whose spaces are within forceMaxSpaces.
	/// </summary>
	public ShrineMapTile getPointNearestTargetPosition(int destFieldPointId, bool untilAttackable, bool isStandBack, int forceMaxSpaces = 5){
		if(activeUnit==null) return null;
		if(!shrineBattle.isWithinMap(destFieldPointId)) return null;
		if(activeUnit.shrineUnitData.tileId==destFieldPointId) return null;
		ShrineMapTile destFieldPoint = shrineBattle.getTile(destFieldPointId);
		ShrineFieldNode nearestFieldPoint = (ShrineFieldNode)contourMap.getContourNode(destFieldPoint);
		HashSet<int> setOfAttackPos = new HashSet<int>();
		// Stand-back candidates are the tiles up to 2 away from the destination; the filter loop
		// below drops those exactly 1 away, which leaves tiles at distance 2.
		if(isStandBack){
			//uh-huh? so you wanted to stand back? then here is path finding to find you a tile
			setOfAttackPos.UnionWith(shrineBattle.getAvailableNeighbourFieldPoints(destFieldPointId,2));
		}else{
			if(untilAttackable){
				// Units of type GUN request the distant attack positions.
				bool isDistant = (activeUnit.shrineUnitData.milType == MilitaryType.GUN)? true: false;
				setOfAttackPos.UnionWith(shrineBattle.getAttackablePosList(destFieldPointId,isDistant));
			}else{
				// In plain mode the destination itself wins outright when it is reachable and
				// unoccupied, so no adjacent tile is considered.
				if(nearestFieldPoint.getCostFromStart()<=30 && nearestFieldPoint.getSpaceFromStart() <= forceMaxSpaces && !shrineBattle.isOccupied(nearestFieldPoint.getShrineMapTile().id))return nearestFieldPoint.getShrineMapTile();
				// Otherwise each orthogonal neighbour that lies on the map becomes a candidate; a
				// destination at gridX 2, gridY 3 yields ids 10, 22, 15 and 17.
				if(shrineBattle.isWithinMap(destFieldPoint.gridX-1,destFieldPoint.gridY)){
					setOfAttackPos.Add(destFieldPoint.gridY+(destFieldPoint.gridX-1)*6+1);
				}
				if(shrineBattle.isWithinMap(destFieldPoint.gridX+1,destFieldPoint.gridY)){
					setOfAttackPos.Add(destFieldPoint.gridY+(destFieldPoint.gridX+1)*6+1);
				}
				if(shrineBattle.isWithinMap(destFieldPoint.gridX,destFieldPoint.gridY-1)){
					setOfAttackPos.Add(destFieldPoint.gridY-1+(destFieldPoint.gridX)*6+1);
				}
				if(shrineBattle.isWithinMap(destFieldPoint.gridX,destFieldPoint.gridY+1)){
					setOfAttackPos.Add(destFieldPoint.gridY+1+(destFieldPoint.gridX)*6+1);
				}
			}
		}
		List<ShrineMapTile>setOfPossibleFieldPointIDs = new List<ShrineMapTile>();
		foreach(int key in setOfAttackPos) {
			//there are positions within reach,but occupied. We must find unoccupied tiles, and pick closest ones
			if(!shrineBattle.isWithinMap(key))continue;
			// The active unit's own tile skips the occupancy test, so staying put remains a
			// candidate.
			if(key != activeUnit.shrineUnitData.tileId && shrineBattle.isOccupied(key))continue;
			//Avoid position if is "Stepping back" and parent is at position
			if(isStandBack && shrineBattle.getSpacesAway(key,destFieldPointId)==1)continue;
			ShrineMapTile fp = shrineBattle.getTile(key);
			// Only candidates within the cost limit of 30 and the space limit survive to the sort.
			if(contourMap.getContourNode(fp).getCostFromStart()<=30 && contourMap.getContourNode(fp).getSpaceFromStart() <= forceMaxSpaces) setOfPossibleFieldPointIDs.Add(fp);
		}
		//if there are legit tiles in this segment,then order those by score and return top of the list
		if(setOfPossibleFieldPointIDs!=null && setOfPossibleFieldPointIDs.Count>0){
			// Lowest cost comes first, then fewest spaces, so index 0 is the cheapest reachable
			// candidate.
			setOfPossibleFieldPointIDs.Sort(SortShrineFieldNodesByCost);
			return setOfPossibleFieldPointIDs[0];
		}
		
		// First fallback: starting from the destination's contour node, step to parent nodes until
		// one is within the limits and unoccupied. The walk stops when a node's cost reaches 99999
		// or a node has no parent.
		while(nearestFieldPoint!=null && nearestFieldPoint.getCostFromStart()<99999){
			// if cost is too high then go back to the parent. 
			if(nearestFieldPoint.getCostFromStart()>30 || nearestFieldPoint.getSpaceFromStart() > forceMaxSpaces || shrineBattle.isOccupied(nearestFieldPoint.getShrineMapTile().id)){
				if(nearestFieldPoint.getParentNode() == null) break;
				nearestFieldPoint = (ShrineFieldNode)nearestFieldPoint.getParentNode();
			}else{
				return nearestFieldPoint.getShrineMapTile();
			}
		}
		// Last fallback scans every tile for the smallest heuristic cost to the destination. Free
		// tiles must pass the cost and space limits, and an equal heuristic keeps whichever tile
		// has the lower cost. Among occupied tiles only the active unit's own tile, held in
		// target, is considered, and its <= test lets it replace an earlier pick with the same
		// score.
		double minHeuristicCost = 99999999;
		ShrineMapTile target = shrineBattle.getTile(activeUnit.shrineUnitData.tileId);
		for(int y=0;y < ShrineBattle.mapTotalY;y++){
			for(int x=0;x < ShrineBattle.mapTotalX;x++){
				int posId = (y+x*6+1);
				if(shrineBattle.isOccupied(posId)){
					if( target.gridX == x && target.gridY == y){
						double h = contourMap.getContourNode(destFieldPoint).getHeuristicCost(contourMap.getContourNode(x,y));
						if(h <= minHeuristicCost){
							nearestFieldPoint = (contourMap.getContourNode(x,y));
							minHeuristicCost = h;
						}
					}
				}else{
					if(contourMap.getContourNode(x,y).getCostFromStart()>30 || contourMap.getContourNode(x,y).getSpaceFromStart() > forceMaxSpaces){
						continue;
					}
					double h = contourMap.getContourNode(destFieldPoint).getHeuristicCost(contourMap.getContourNode(x,y));
					if (h < minHeuristicCost){
						nearestFieldPoint = (contourMap.getContourNode(x,y));
						minHeuristicCost = h;
					}else if ( h == minHeuristicCost){
						if (contourMap.getContourNode(x,y).getCostFromStart() < nearestFieldPoint.getCostFromStart()){
							nearestFieldPoint = (contourMap.getContourNode(x,y));
						}
					}
				}
				
			}
		}
		// If the scan accepted nothing, nearestFieldPoint still holds the node where the parent
		// walk stopped, and that node's tile is returned.
		if(nearestFieldPoint != null){
			return (nearestFieldPoint.getShrineMapTile());
		}
		return null;
	}
	
	//we sort using getCostFromStart, and if equal, getSpaceFromStart
	public int SortShrineFieldNodesByCost(ShrineMapTile o1, ShrineMapTile o2){
		ShrineFieldNode s1 = (ShrineFieldNode)contourMap.getContourNode(o1);
		ShrineFieldNode s2 = (ShrineFieldNode)contourMap.getContourNode(o2);
		if (s1.getCostFromStart() > s2.getCostFromStart()) return 1;
		if (s1.getCostFromStart() < s2.getCostFromStart()) return -1;
		if (s1.getSpaceFromStart() > s2.getSpaceFromStart()) return 1;
		if (s1.getSpaceFromStart() < s2.getSpaceFromStart()) return -1;
		return 0;
	}
	
	/// <summary>
	/// Approaches the target unit's tile in attack mode, so the candidates are positions from which
	/// the active unit can attack it.
	/// </summary>
	public ShrineMapTile getPointNearestAttackableTargetPosition(ShrineUnitInterface targetUnit){
		if(targetUnit == null) return null;
		int destUnitsTileId = targetUnit.shrineUnitData.tileId;
		return getPointNearestTargetPosition(destUnitsTileId,true,false);
	}
	
	/// <summary>
	/// Only for units with the CAREFUL move algorithm; the range in spaces comes from
	/// getMoveAlgoParam(1). Among enemies in that range, it returns the one whose cheapest adjacent
	/// tile costs least to reach, provided that tile is also within the range.
	/// </summary>
	public ShrineUnitInterface getNearestEnemyUnitInCarefulRange(){
		if(activeUnit == null) return null;
		if((ShrineUnitAIType)activeUnit.shrineUnitData.getMoveAlgo() != ShrineUnitAIType.CAREFUL) return null;
		int spacesAway = activeUnit.shrineUnitData.getMoveAlgoParam(1);
		List<ShrineUnitInterface>unitsList = listAllAliveUnits;
		if( unitsList != null){
			int minValue = 99999999;
			ShrineUnitInterface nearestEnemyUnit =  null;
			foreach(ShrineUnitInterface unit in unitsList){
				if(activeUnit.shrineUnitData.isFriendly == unit.shrineUnitData.isFriendly) continue;
				// Straight-line distance screens out far enemies before any path cost is read.
				if(shrineBattle.getSpacesAway(unit.shrineUnitData.tileId,activeUnit.shrineUnitData.tileId) > spacesAway) continue;
				// Cost is measured to the enemy's cheapest adjacent tile, which is the active
				// unit's own tile when the two are already adjacent.
				ShrineMapTile unitNearestTile = getNearestNeighbourPosition(unit.shrineUnitData.tileId);
				int cost = contourMap.getContourNode(unitNearestTile).getCostFromStart();
				int space = contourMap.getContourNode(unitNearestTile).getSpaceFromStart();
				if( space <= spacesAway && cost < minValue){
					minValue = cost;
					nearestEnemyUnit = unit;
				}
			}
			return nearestEnemyUnit;
		}
		return null;
	}
	
	/// <summary>
	/// For GUARD or CAREFUL units, returns the first same-side leader in list order, or null when
	/// there is none.
	/// </summary>
	public ShrineUnitInterface getGuardTarget(){
		if(activeUnit == null) return null;
		if((ShrineUnitAIType)activeUnit.shrineUnitData.getMoveAlgo() != ShrineUnitAIType.GUARD && (ShrineUnitAIType)activeUnit.shrineUnitData.getMoveAlgo() != ShrineUnitAIType.CAREFUL) return null;
		foreach(ShrineUnitInterface unit in listAllAliveUnits){
			if(unit.shrineUnitData.isFriendly != activeUnit.shrineUnitData.isFriendly) continue;
			if(unit.shrineUnitData.isLeader){
				return unit;
			}
		}
		return null;
	}
	public ShrineUnitInterface getNearestEnemyUnit(){
		return getNearestEnemyUnit(false);
	}
	/// <summary>
	/// Picks the enemy whose cheapest adjacent tile costs least to reach; on equal cost the earlier
	/// enemy in the list is kept.
	/// </summary>
	public ShrineUnitInterface getNearestEnemyUnit(bool prioritizeLeader){
		if(activeUnit == null) return null;
		List<ShrineUnitInterface>unitsList = listAllAliveUnits;
		if( unitsList != null){
			int minValue = 99999999;
			ShrineUnitInterface nearestEnemyUnit =  null;
			foreach(ShrineUnitInterface unit in unitsList){
				if(activeUnit.shrineUnitData.isFriendly == unit.shrineUnitData.isFriendly) continue;
				ShrineMapTile unitNearestTile = getNearestNeighbourPosition(unit.shrineUnitData.tileId);
				int cost = contourMap.getContourNode(unitNearestTile).getCostFromStart();
				if( cost < minValue){
					minValue = cost;
					nearestEnemyUnit = unit;
				}else if(cost == minValue){
					//prioritize leader means if there's multiple targets with same path, prioritize leader by overriding nearestEnemyUnit over others
					if(prioritizeLeader && !nearestEnemyUnit.shrineUnitData.isLeader && unit.shrineUnitData.isLeader){
						nearestEnemyUnit = unit;
					}
				}
			}
			return nearestEnemyUnit;
		}
		return null;
	}
	
	/// <summary>
	/// True when the active unit is already adjacent to the destination. Otherwise it checks the
	/// 5x5 box around the destination for a tile from which isAttackableDistance holds and which is
	/// within cost 30 and 5 spaces.
	/// </summary>
	public bool isReachableToAttackablePosition(int destFieldPointId){
		if(activeUnit==null) return false;
		if(!shrineBattle.isWithinMap(destFieldPointId)) return false;
		if(activeUnit.shrineUnitData.tileId==destFieldPointId) return false;
		
		ShrineMapTile destFieldPoint = shrineBattle.getTile(destFieldPointId);
		if(shrineBattle.isNeighbouring(activeUnit.shrineUnitData.tileId,destFieldPoint.id)) return true;
		for(int y= destFieldPoint.gridY-2;y<= destFieldPoint.gridY +2;y++){
			for(int x= destFieldPoint.gridX-2;x<= destFieldPoint.gridX +2 ;x++){
				if(!shrineBattle.isWithinMap(x,y))continue;
				int candidatePos = (y+x*6+1);
				if(destFieldPointId==candidatePos)continue;
				if(!shrineBattle.isWithinMap(candidatePos))continue;
				bool isDistant = (activeUnit.shrineUnitData.milType == MilitaryType.GUN)? true: false;
				
				if( !shrineBattle.isAttackableDistance(candidatePos,destFieldPointId,isDistant))continue;
				if(contourMap.getContourNode(x,y).getCostFromStart()<=30 && contourMap.getContourNode(x,y).getSpaceFromStart() <= 5){ 
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns the tile adjacent to destFieldPointId that is cheapest to reach, or null when none
	/// qualifies or the input is rejected.
	/// </summary>
	public ShrineMapTile getNearestNeighbourPosition(int destFieldPointId){
		if(activeUnit==null) return null;
		if(!shrineBattle.isWithinMap(destFieldPointId)) return null;
		if(activeUnit.shrineUnitData.tileId==destFieldPointId) return null;
		
		ShrineMapTile targetFieldPoint = shrineBattle.getTile(destFieldPointId);
		// When already adjacent, the unit's current tile counts as the nearest neighbour position.
		if(shrineBattle.isNeighbouring(activeUnit.shrineUnitData.tileId,targetFieldPoint.id))return getActiveFieldPoint();
		
		ShrineMapTile nearestNeighbourPosition = null;
		int minCost = 99999999;
		for(int y=targetFieldPoint.gridY-1;y <= targetFieldPoint.gridY+1;y++){
			if(y<0||y>=ShrineBattle.mapTotalY)continue;
			for(int x=targetFieldPoint.gridX-1;x <= targetFieldPoint.gridX+1;x++){
				if(x<0||x>=ShrineBattle.mapTotalX)continue;
				int neighbourPosId = (y+x*6+1);
				if(!shrineBattle.isWithinMap(neighbourPosId))continue;
				// The 3x3 box also contains diagonals and the target itself; isNeighbouring
				// decides which of them count.
				if(!shrineBattle.isNeighbouring(destFieldPointId,neighbourPosId))continue;
				// Strict < keeps the first tile in y-then-x scan order when costs are equal.
				if(contourMap.getContourNode(x,y).getCostFromStart()<minCost){
					nearestNeighbourPosition = shrineBattle.getTile(neighbourPosId);
					minCost = contourMap.getContourNode(x,y).getCostFromStart();
				}
			}
		}
		return nearestNeighbourPosition;
	}
	
	/// <summary>
	/// True when the group has more than one counted member and the target has fewer free reachable
	/// adjacent tiles than that count; for example, 3 group units and 2 free tiles gives true.
	/// </summary>
	public bool isStandBackForGroupAllies(ShrineUnitInterface targetUnit){
		if(activeUnit==null) return false;
		if(!activeUnit.shrineUnitData.hasGroup()) return false;
		List<ShrineUnitInterface>unitsList = listAllAliveUnits;
		int groupUnitNum = 0;
		foreach(ShrineUnitInterface unit in unitsList){
			// Ids below the active unit's are skipped, so the count covers group mates with higher
			// ids, plus the active unit itself if it is in the list.
			if(unit.shrineUnitData.id < activeUnit.shrineUnitData.id)continue;
			if(activeUnit.shrineUnitData.isFriendly != unit.shrineUnitData.isFriendly)continue;
			if(!unit.shrineUnitData.hasGroup()) continue;
			if(unit.shrineUnitData.getGroupId() == activeUnit.shrineUnitData.getGroupId()){
				++groupUnitNum;
			}
		}
		if(groupUnitNum <= 1)return false;
		return (getNeighbouringAvailableSpacesNum(targetUnit) < groupUnitNum);
	}

	public ShrineMapTile getPointStandBackAttackableTargetPosition(ShrineUnitInterface targetUnit){
		if(targetUnit == null) return null;
		int destUnitsTileId = targetUnit.shrineUnitData.tileId;
		return getPointNearestTargetPosition(destUnitsTileId,true,true);
	}

	/// <summary>
	/// Returns null when there is no active unit, the unit has no group, or no group mate with a
	/// lower id exists. Otherwise it picks a parent among those mates and returns the enemy near
	/// that parent that the ranking below prefers.
	/// </summary>
	public ShrineUnitInterface getNearestGroupEnemyUnit(){
		if(activeUnit == null) return null;
		if(!activeUnit.shrineUnitData.hasGroup()) return null;
		List<ShrineUnitInterface>unitsList = listAllAliveUnits;
		ShrineUnitInterface parent = null;
		// find who will be top of the group
		int minValue = 99999999;
		int maxEnemyNum = 0;
		foreach(ShrineUnitInterface unit in unitsList){
			// Only group mates with a lower id can become the parent.
			if(unit.shrineUnitData.id >= activeUnit.shrineUnitData.id)continue;
			if(activeUnit.shrineUnitData.isFriendly != unit.shrineUnitData.isFriendly)continue;
			if(!unit.shrineUnitData.hasGroup()) continue;
			if(unit.shrineUnitData.getGroupId() == activeUnit.shrineUnitData.getGroupId()){
				int current = shrineBattle.getSpacesAway(unit.shrineUnitData.tileId,activeUnit.shrineUnitData.tileId);
				int enemyUnitNum = shrineBattle.getNearByUnitsOppSide(unit,2).Count;
				// The parent is the mate with the most enemies within 2 spaces, with ties going to
				// the mate nearest the active unit. Because maxEnemyNum starts at 0, a mate with
				// no nearby enemies can still be chosen through the tie branch.
				if(enemyUnitNum > maxEnemyNum){
					maxEnemyNum = enemyUnitNum;
					minValue = current;
					parent = unit;
				}else if(enemyUnitNum == maxEnemyNum) {
					if(current < minValue){
						minValue = current;
						parent = unit;
					}
				}
			}
		}
		if(parent == null){
			return null;
		}
		
		ShrineUnitInterface target = null;
		
		minValue = 99999999;
		int minTurnNum = 99999999;
		int maxAvailableSpacesNum = 0;
		// getAdvantageBattleNum caps each side's count at 5, so its result lies in -5..5; starting
		// at -99 means the first enemy in range is always taken.
		int maxAdvantageNum = -99;
		foreach(ShrineUnitInterface unit in unitsList){
			if(parent.shrineUnitData.isFriendly == unit.shrineUnitData.isFriendly)continue;
			int current = shrineBattle.getSpacesAway(parent.shrineUnitData.tileId,unit.shrineUnitData.tileId);
			// Only enemies within 2 spaces of the parent are ranked: highest advantage first, then
			// lowest cost to an adjacent tile, then most free adjacent tiles.
			if(current <= 2){
				ShrineMapTile unitNearestTile = getNearestNeighbourPosition(unit.shrineUnitData.tileId);
				int turn = contourMap.getContourNode(unitNearestTile).getCostFromStart();
				int availableNum = getNeighbouringAvailableSpacesNum(unit);
				//  this is needed to prioritize attacker who has advantage battle
				int advantageNum = getAdvantageBattleNum(parent,unit);
				if(advantageNum > maxAdvantageNum){
					minTurnNum = turn;
					maxAvailableSpacesNum = availableNum;
					maxAdvantageNum = advantageNum;
					target = unit;
					
				}else if(advantageNum == maxAdvantageNum && turn < minTurnNum ){
					minTurnNum = turn;
					maxAvailableSpacesNum = availableNum;
					target = unit;

				}else if(advantageNum == maxAdvantageNum && turn == minTurnNum && availableNum > maxAvailableSpacesNum){
					maxAvailableSpacesNum = availableNum;
					target = unit;
				}
			}
		}
		return target;
	}
	
	/// <summary>
	/// Counts living same-side units that share the active unit's group, excluding the active unit;
	/// -1 means there is no active unit or no group.
	/// </summary>
	public int groupUnitAliveNum(){
		if(activeUnit == null) return -1;
		if(!activeUnit.shrineUnitData.hasGroup()) return -1;
		List<ShrineUnitInterface>unitsList = listAllAliveUnits;
		int groupUnitNum = 0;
		foreach(ShrineUnitInterface unit in unitsList){
			if(unit.shrineUnitData.id == activeUnit.shrineUnitData.id)continue;
			if(activeUnit.shrineUnitData.isFriendly != unit.shrineUnitData.isFriendly)continue;
			if(!unit.shrineUnitData.hasGroup()) continue;
			if(unit.shrineUnitData.getGroupId() == activeUnit.shrineUnitData.getGroupId()){
				++groupUnitNum;
			}
		}
		return groupUnitNum;
	}
	
	/// <summary>
	/// Same rules as groupUnitAliveNum, but only mates with an id greater than the active unit's
	/// are counted.
	/// </summary>
	public int groupUnitAliveNotMovedNum(){
		if(activeUnit == null) return -1;
		if(!activeUnit.shrineUnitData.hasGroup()) return -1;
		List<ShrineUnitInterface>unitsList = listAllAliveUnits;
		int groupUnitNum = 0;
		foreach(ShrineUnitInterface unit in unitsList){
			if(unit.shrineUnitData.id <= activeUnit.shrineUnitData.id)continue;
			if(activeUnit.shrineUnitData.isFriendly != unit.shrineUnitData.isFriendly)continue;
			if(!unit.shrineUnitData.hasGroup()) continue;
			if(unit.shrineUnitData.getGroupId() == activeUnit.shrineUnitData.getGroupId()){
				++groupUnitNum;
			}
		}
		return groupUnitNum;
	}
	
	/// <summary>
	/// Counts the battle's available tiles within 1 of the unit that are unoccupied and within cost
	/// 30 and 5 spaces on the contour map.
	/// </summary>
	public int getNeighbouringAvailableSpacesNum(ShrineUnitInterface unit){
		int spacesNum = 0;
		HashSet<int>setOfNeighbourFieldPoints = shrineBattle.getAvailableNeighbourFieldPoints(unit.shrineUnitData.tileId,1);
		
		foreach(int key in setOfNeighbourFieldPoints) {
			ShrineMapTile fieldPoint = shrineBattle.getTile(key);
			ShrineFieldNode nPoint = (ShrineFieldNode)contourMap.getContourNode(fieldPoint);
			if(nPoint.getCostFromStart()<=30 && nPoint.getSpaceFromStart() <= 5 && !shrineBattle.isOccupied(nPoint.getShrineMapTile().id)){
				++spacesNum;
			}
		}
		return spacesNum;
	}
	
	/// <summary>
	/// Counts the battle units gathered around both tiles by side, caps each count at 5 and returns
	/// the difference from unit's side. For example, 7 friendly and 2 enemy units give 5 - 2 = 3
	/// for a friendly unit, or -3 for an enemy unit.
	/// </summary>
	public int getAdvantageBattleNum(ShrineUnitInterface unit, ShrineUnitInterface targetUnit){
		List<ShrineUnitInterface> attackersList = shrineBattle.getBattleUnits(unit.shrineUnitData.tileId, unit.shrineUnitData.isFriendly);
		// The two lists are concatenated without removing duplicates.
		attackersList.AddRange(shrineBattle.getBattleUnits(targetUnit.shrineUnitData.tileId, targetUnit.shrineUnitData.isFriendly));
		int friendlyNum = 0;
		int enemyNum = 0;
		foreach (ShrineUnitInterface u in attackersList) {
			if(u.shrineUnitData.isFriendly){
				++friendlyNum;
			}else{ 
				++enemyNum;
			}
		}
		if(friendlyNum > 5) friendlyNum = 5;
		if(enemyNum > 5) enemyNum = 5;
		if(unit.shrineUnitData.isFriendly){
			//   positive value is means advantage
			return friendlyNum - enemyNum;
		}else{
			return enemyNum - friendlyNum;
		}
	}
	
	public bool isNeighbour(ShrineUnitInterface targetUnit){
		return shrineBattle.isNeighbouring(activeUnit.shrineUnitData.tileId, targetUnit.shrineUnitData.tileId);
	}
}
