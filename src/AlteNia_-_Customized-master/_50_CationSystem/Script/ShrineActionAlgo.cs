/*
 * Chooses which enemy the strategy's active unit should attack, branching on that unit's move
 * algorithm pattern. decideActionTarget stores the strategy in a field before dispatching, and the
 * three selection methods read that field. Calling them directly without an earlier
 * decideActionTarget with a non-null strategy makes them return null. Each method returns null
 * when it finds no suitable target.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShrineActionAlgo
{
    /// <summary>
    /// Set by decideActionTarget and read by the other methods; it stays null until
    /// decideActionTarget is given a non-null strategy.
    /// </summary>
    ShrineActionStrategy strategy;

    public ShrineActionAlgo()
    {
        strategy = null;
    }

    public ShrineUnitInterface decideActionTarget(ShrineActionStrategy strategy)
    {
        ShrineUnitInterface enemy = null;

        if (strategy == null)
        {
            return null;
        }

        this.strategy = strategy;
        ShrineUnitInterface unit = this.strategy.getActiveUnit();

        if (unit == null)
        {
            return null;
        }

        // Patterns not listed here leave enemy null, so the unit gets no target. NEAREST_ENEMY and
        // DOORMAN share the nearest-enemy search without leader priority, while ATTACK_IN_RANGE
        // prefers a leader.
        switch ((ShrineMoveAlgoPattern)unit.shrineUnitData.getMoveAlgo())
        {
            case ShrineMoveAlgoPattern.GUARDING_SOLO:
                enemy = getGuardSoloAttackEnemy();
                break;
            case ShrineMoveAlgoPattern.GUARDING_GROUP:
                enemy = getGuardGroupAttackEnemy();
                break;
            case ShrineMoveAlgoPattern.ATTACK_IN_RANGE:
                enemy = getAttackableNearestEnemy(true);
                break;
            case ShrineMoveAlgoPattern.NEAREST_ENEMY:
            case ShrineMoveAlgoPattern.DOORMAN:
                enemy = getAttackableNearestEnemy(false);
                break;
        }
        return enemy;
    }

    public ShrineUnitInterface getGuardSoloAttackEnemy()
    {
        if (strategy == null)
        {
            return null;
        }

        ShrineUnitInterface unit = strategy.getActiveUnit();

        if (unit == null)
        {
            return null;
        }

        ShrineUnitInterface guardTarget = strategy.getGuardTarget();

        // With no guard target, meaning no leader on the unit's own side, the unit falls back to a
        // range attack that prefers the enemy leader.
        if (guardTarget == null)
        {
            return getAttackableNearestEnemy(true);
        }

        // HP is compared in hundredths of a percent to avoid fractions. For example, 40 of 100 HP
        // gives 4000, which is below 5000, so a unit under half health holds back and attacks no
        // one.
        if (unit.shrineUnitData.nHp * 10000 / unit.shrineUnitData.nMaxHp < 5000)
        {
            return null;
        }

        List<ShrineUnitInterface> listEnemy = strategy.getAttackableEnemyUnitList();

        // Takes the first non-leader in list order rather than the nearest one, so a solo guard
        // picks off followers and leaves leaders alone.
        foreach (ShrineUnitInterface enemy in listEnemy)
        {
            if(enemy.shrineUnitData.isLeader == false)
            {
                return enemy;
            }
        }
        return null;
    }

    public ShrineUnitInterface getGuardGroupAttackEnemy()
    {
        if (strategy == null)
        {
            return null;
        }

        ShrineUnitInterface unit = strategy.getActiveUnit();

        if (unit == null)
        {
            return null;
        }

        ShrineUnitInterface guardTarget = strategy.getGuardTarget();

        if (guardTarget == null)
        {
            return getAttackableNearestEnemy(true);
        }

        List<ShrineUnitInterface> enemyList = strategy.getAttackableEnemyUnitList();

        // Only the first leader found is weighed. If the head count does not favour this unit, the
        // loop breaks and no target is returned, even though other enemies remain.
        foreach (ShrineUnitInterface enemy in enemyList)
        {
            if (enemy.shrineUnitData.isLeader)
            {
                if (strategy.isEngageAdvantageBattle(unit, enemy))
                {
                    return enemy;
                }
                break;
            }
        }
        return null;
    }

    public ShrineUnitInterface getAttackableNearestEnemy(bool prioritizeLeader)
    {
        ShrineUnitInterface attackEnemyUnit = null;

        if (strategy == null)
        {
            return null;
        }

        ShrineUnitInterface unit = strategy.getActiveUnit();

        if (unit == null)
        {
            return null;
        }

        List<ShrineUnitInterface> listEnemy = strategy.getAttackableEnemyUnitList();

        // The starting distance of 99 is an upper bound, so an enemy 99 or more spaces away is
        // never picked.
        int spaceAway = 99;

        foreach (ShrineUnitInterface enemy in listEnemy)
        {
            // Same-side units are skipped, even though the strategy's attackable list already
            // excludes them.
            if (unit.shrineUnitData.isFriendly == enemy.shrineUnitData.isFriendly)
            {
                continue;
            }

            // With leader priority, the first leader met is returned at once, whatever its
            // distance.
            if (prioritizeLeader && enemy.shrineUnitData.isLeader)
            {
                return enemy;
            }

            int distance = ShrineBattle.Instance.getSpacesAway(unit.shrineUnitData.tileId, enemy.shrineUnitData.tileId);
            
            // Strict less-than keeps the earlier unit on ties: distances 3, 2, 2 select the second
            // enemy.
            if (distance < spaceAway)
            {
                attackEnemyUnit = enemy;
                spaceAway = distance;
            }
        }
        return attackEnemyUnit;
    }
}
