/*
 * Picks a destination tile for the strategy's active unit. getDestination returns null when there
 * is no strategy or no active unit. Otherwise it has the strategy examine nodes and runs the
 * approach or guard routine that matches the pattern. The chosen target stays available through
 * getTargetUnit. Each routine falls back to the strategy's active field point when it finds no
 * tile.
 */
using UnityEngine;




public class ShrineMoveAlgo {

	private ShrineMapTile destTile;
	private ShrineUnitInterface targetUnit;
    /// <summary>
    /// Move-space limit used when chasing with leader priority, or when a guard falls back to an
    /// enemy; plain chasing uses 5.
    /// </summary>
    private const int ATTACK_IN_RANGE_MAX_MOVE_SPACE = 2;

	public ShrineMoveAlgo(){
		destTile = null;
		targetUnit = null;
	}

	public ShrineUnitInterface getTargetUnit(){
		return targetUnit;
	}

	private void moveTowardsNearestEnemy(ShrineMoveStrategy strategy, bool priorizeLeaderEnemy ){
		targetUnit = strategy.getNearestEnemyUnit(priorizeLeaderEnemy);
		if (targetUnit != null) {
			// An adjacent target sends the unit to the active field point.
			if (strategy.isNeighbour (targetUnit)) {
                destTile = strategy.getActiveFieldPoint();
                return;
			} else {
                if(priorizeLeaderEnemy)
                    destTile = strategy.getPointNearestTargetPosition(targetUnit.shrineUnitData.tileId, true, false, ATTACK_IN_RANGE_MAX_MOVE_SPACE);
                else
                    destTile = strategy.getPointNearestTargetPosition(targetUnit.shrineUnitData.tileId, true, false, 5);
			}
		}

		if (destTile == null) {
			destTile = strategy.getActiveFieldPoint();
		}
	}

	private void moveGuard(ShrineMoveStrategy strategy){
		bool isGuardTargetUnit = true;
		// With no guard target, the unit falls back to the nearest enemy (leader first) and
		// approaches with the tighter move limit.
		targetUnit = strategy.getGuardTarget();
		if (targetUnit == null) {
			targetUnit = strategy.getNearestEnemyUnit (true);
			isGuardTargetUnit = false;
		}
		if (targetUnit != null) {
			if (strategy.isNeighbour (targetUnit)) {
                destTile = strategy.getActiveFieldPoint();
                return;
			} else {
				if(isGuardTargetUnit)
					destTile = strategy.getPointNearestTargetPosition(targetUnit.shrineUnitData.tileId);
				else
                    destTile = strategy.getPointNearestTargetPosition(targetUnit.shrineUnitData.tileId, true, false, ATTACK_IN_RANGE_MAX_MOVE_SPACE);
			}
		}
		
		if (destTile == null) {
			destTile = strategy.getActiveFieldPoint();
		}
	}

	public ShrineMapTile getDestination(ShrineMoveStrategy strategy, ShrineMoveAlgoPattern moveAlgo){
		if (strategy == null) {
			return null;
		}
		if (strategy.getActiveUnit () == null) {
			return null;
		}
		switch (moveAlgo) {
		case ShrineMoveAlgoPattern.NEAREST_ENEMY:
			strategy.examineNode ();
			moveTowardsNearestEnemy (strategy, false);
			break;
		case ShrineMoveAlgoPattern.ATTACK_IN_RANGE:
			strategy.examineNode ();
			moveTowardsNearestEnemy (strategy, true);
			break;
		case ShrineMoveAlgoPattern.GUARDING_SOLO:
		case ShrineMoveAlgoPattern.GUARDING_GROUP:
			strategy.examineNode ();
			moveGuard (strategy);
			break;
		default:
            // Other patterns go straight to the active field point without examining nodes.
            destTile = strategy.getActiveFieldPoint();
			break;
		}
		return destTile;
	}
}
