/*
 * Holds the context the shrine AI needs for one unit's turn: the acting unit, the battle and the
 * battle's list of living units. Init must run before the query methods. Those methods read the
 * list to find the unit's guard target and its attackable enemies, and to judge whether a battle's
 * head count favours the unit. hasNearbyAllyApproaching runs each nearby ally's move choice with
 * fresh contour and move strategy objects. It reports whether any ally will end near this unit or
 * near the enemies it can attack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShrineActionStrategy
{
    private ShrineBattle shrineBattle;
    /// <summary>
    /// Filled by Init; the constructor leaves it null, and the queries that read it return null
    /// first while activeUnit is still unset.
    /// </summary>
    private List<ShrineUnitInterface> listAllAliveUnits;

    private ShrineUnitInterface activeUnit;
    
    public ShrineActionStrategy()
    {
        listAllAliveUnits = null;
        activeUnit = null;
    }
    
    public void Init(ShrineUnitInterface activeUnit, ShrineBattle shrineBattle)
    {
        this.activeUnit = activeUnit;
        this.shrineBattle = shrineBattle;
        listAllAliveUnits = shrineBattle.getAllAliveUnits();
    }

    public ShrineUnitInterface getActiveUnit()
    {
        return activeUnit;
    }
    
    public ShrineUnitInterface getGuardTarget()
    {
        if (activeUnit == null)
        {
            return null;
        }

        // Only guarding patterns have a guard target, which is the first leader on the active
        // unit's own side; that can be the active unit itself if it is the leader.
        if (activeUnit.shrineUnitData.getMoveAlgo() != (int)ShrineMoveAlgoPattern.GUARDING_GROUP && activeUnit.shrineUnitData.getMoveAlgo() != (int)ShrineMoveAlgoPattern.GUARDING_SOLO)
        {
            return null;
        }

        foreach (ShrineUnitInterface unit in listAllAliveUnits)
        {
            if (unit.shrineUnitData.isFriendly != activeUnit.shrineUnitData.isFriendly)
            {
                continue;
            }

            if (unit.shrineUnitData.isLeader)
            {
                return unit;
            }
        }
        return null;
    }

	//生存対象が近くにいるかをチェックする
	public bool hasNearbyAllyApproaching(int spaces)
	{
		// Allies within the given number of spaces on the active unit's side; if there are none,
		// no one can be approaching.
		List<ShrineUnitInterface> listUnits = shrineBattle.getNearByUnitsSameSide(activeUnit, spaces);

        if (listUnits == null) return false;
		if (listUnits.Count <= 0) return false;

		// The target tiles are those within two spaces of the active unit, widened with the tiles
		// within two spaces of each enemy it can attack.
		HashSet<int> fieldPointsToApproach = shrineBattle.getAvailableNeighbourFieldPoints(activeUnit.shrineUnitData.tileId, 2);

		List<ShrineUnitInterface> listAttackableEnemyUnit = getAttackableEnemyUnitList();
        if (listAttackableEnemyUnit != null)
        {
            foreach (ShrineUnitInterface attackableEnemyUnit in listAttackableEnemyUnit)
            {
                fieldPointsToApproach.UnionWith(shrineBattle.getAvailableNeighbourFieldPoints(attackableEnemyUnit.shrineUnitData.tileId, 2));
            }
        }

        if (fieldPointsToApproach == null) return false;
        if (fieldPointsToApproach.Count <= 0) return false;

        // When the active unit belongs to a group, only allies in that same group count; otherwise
        // any ally qualifies.
        bool isEnableGropuChack = activeUnit.shrineUnitData.hasGroup() ? true : false;

        foreach (ShrineUnitInterface unit in listUnits)
        {
            // Allies that have already moved or acted cannot approach any more, so they are
            // skipped.
            if (unit.shrineUnitData.isMoveFinished == true || unit.shrineUnitData.isActionFinished == true)
            {
                continue;
            }

            if (isEnableGropuChack)
            {
                if (unit.shrineUnitData.hasGroup() == false || unit.shrineUnitData.getGroupId() != activeUnit.shrineUnitData.getGroupId())
                {
                    continue;
                }
            }

            ShrineMoveAlgoPattern movePatternAlgo = (ShrineMoveAlgoPattern)unit.shrineUnitData.getMoveAlgo();

            // A new contour system and move strategy are built for each ally, so the destination
            // is computed from that ally's own position and move pattern.
            ShrineContourSystem contourSystem = new ShrineContourSystem(shrineBattle);
            contourSystem.Init();

            ShrineMoveStrategy moveStrategy = new ShrineMoveStrategy();
            moveStrategy.Init(unit, shrineBattle, contourSystem);

            ShrineMoveAlgo moveAlgo = new ShrineMoveAlgo();
            ShrineMapTile destination = moveAlgo.getDestination(moveStrategy, movePatternAlgo);

            if (destination == null)
            {
                continue;
            }
		
			// The ally counts as approaching only if its planned destination tile id is one of the
			// collected tile ids.
			foreach (int fieldPoint in fieldPointsToApproach)
			{
				if (destination.id == fieldPoint)
				{
					return true;
				}
			}
		}
		return false;
	}

    public bool isEngageAdvantageBattle(ShrineUnitInterface unit, ShrineUnitInterface targetUnit)
    {
        if (unit.shrineUnitData.isFriendly == targetUnit.shrineUnitData.isFriendly)
        {
            return false;
        }

        // Gathers the units that join a battle around both tiles, each looked up with its own
        // side; a same-side pairing has already returned false above.
        List<ShrineUnitInterface> listUnits = shrineBattle.getBattleUnits(unit.shrineUnitData.tileId, unit.shrineUnitData.isFriendly);
        listUnits.AddRange(shrineBattle.getBattleUnits(targetUnit.shrineUnitData.tileId, targetUnit.shrineUnitData.isFriendly));

        int ally = 0;
        int enemy = 0;
        foreach (ShrineUnitInterface listUnit in listUnits)
        {
            if (listUnit.shrineUnitData.isFriendly)
            {
                ally += 1;
            } else
            {
                enemy += 1;
            }
        }
        // Ties favour the asking unit: two allies against two enemies returns true for either
        // side.
        if (unit.shrineUnitData.isFriendly)
        {
            if (ally >= enemy)
            {
                return true;
            }
        }
        else
        {
            if (enemy >= ally)
            {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Returns a new list of opposite-side units within the active unit's attack range, or null
    /// while no active unit is set.
    /// </summary>
    public List<ShrineUnitInterface> getAttackableEnemyUnitList()
    {
        if (activeUnit == null)
        {
            return null;
        }
        List<ShrineUnitInterface> listAllAliveUnits = this.listAllAliveUnits;
        List<ShrineUnitInterface> listAttackableEnemyUnit = new List<ShrineUnitInterface>();

        foreach (ShrineUnitInterface unit in listAllAliveUnits)
        {
            if (activeUnit.shrineUnitData.isFriendly == unit.shrineUnitData.isFriendly)
            {
                continue;
            }

            if (!isAttackable(unit))
            {
                continue;
            }

            listAttackableEnemyUnit.Add(unit);
        }
        return listAttackableEnemyUnit;
    }
    /// <summary>
    /// Returns the unit's head-count margin in a battle between the two tiles, with each side
    /// capped at five. For example, 7 friendly against 3 enemy gives 5 - 3 = 2 for a friendly unit
    /// and -2 for an enemy one. Unlike isEngageAdvantageBattle, it does not reject same-side pairs.
    /// </summary>
    public int getAdvantageBattleNum(ShrineUnitInterface unit, ShrineUnitInterface targetUnit)
    {
        List<ShrineUnitInterface> listUnits = shrineBattle.getBattleUnits(unit.shrineUnitData.tileId, unit.shrineUnitData.isFriendly);
        listUnits.AddRange(shrineBattle.getBattleUnits(targetUnit.shrineUnitData.tileId, targetUnit.shrineUnitData.isFriendly));

        int num1 = 0;
        int num2 = 0;

        foreach (ShrineUnitInterface listUnit in listUnits)
        {
            if (listUnit.shrineUnitData.isFriendly)
            {
                ++num1;
            } else
            {
                ++num2;
            }
        }

        if (num1 > 5)
        {
            num1 = 5;
        }

        if (num2 > 5)
        {
            num2 = 5;
        }

        if (unit.shrineUnitData.isFriendly)
        {
            return num1 - num2;
        }
        else
        {
            return num2 - num1;
        }
    }

    public bool isAttackable(ShrineUnitInterface targetUnit)
    {
        // Gun units ask the battle to apply its siege distance rule when checking range.
        bool isSiege = activeUnit.shrineUnitData.milType == MilitaryType.GUN ? true : false;
        
        return shrineBattle.isAttackableDistance(
            activeUnit.shrineUnitData.tileId, targetUnit.shrineUnitData.tileId, isSiege);
    }
}
