/*
 * Holds battle state: which side is active, references to the units, and five-slot arrays of
 * per-slot values for the player (pu_) and enemy (eu_) sides. The parameterless constructor fills
 * the player's joint-skill slots from the deck picked by a stored preference, and reads st from
 * another preference. The copy constructor duplicates the arrays but shares the units and lists.
 * Equals compares only a few fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class Battle
{
    public bool activeIsPlayer;
    public ShrineUnitInterface playerUnit;
    public ShrineUnitInterface enemyUnit;
    public List<ShrineUnitInterface> listPlayerUnits;
    public List<ShrineUnitInterface> listEnemyUnits;
    /// <summary>
    /// These are parallel arrays indexed by slot, and every loop in this class assumes a length of
    /// 5.
    /// </summary>
    public int[] pu_id = new int[5];
    public int[] pu_type = new int[5];
    public int[] pu_hp = new int[5];
    public int[] pu_mHp = new int[5];
    public int[] pu_js = new int[5];
    public int[] pu_jsc = new int[5];
    public int[] eu_id = new int[5];
    public int[] eu_type = new int[5];
    public int[] eu_hp = new int[5];
    public int[] eu_mHp = new int[5];
    public int bf;
    public int wt;
    public int bt;
    public byte fmt;
    public int st;

    public Battle()
    {
        for (int i = 0; i < 5; i++)
        {
            // For each slot, the first non-null jointSkillData whose skillIndex matches the deck's
            // joint skill ID for that slot is copied. Slots with no match stay 0.
            foreach (JointSkillData jointSkillData in GameData.Instance.jointSkillData)
            {
                if (jointSkillData != null)
                {
                    if (GameData.Instance.deckData[PlayerPrefs.GetInt("did")].GetJointSkillID(i) == jointSkillData.skillIndex)
                    {
                        pu_js[i] = jointSkillData.skillIndex;
                        pu_jsc[i] = jointSkillData.skillCount;
                        break;
                    }
                }
            }
        }
        this.st = PlayerPrefs.GetInt("csn");
    }

    public Battle(Battle battle)
    {
        this.activeIsPlayer = battle.activeIsPlayer;
        // Unit references and lists are shared with the source, not duplicated, so changes to
        // those units show in both objects.
        this.playerUnit = battle.playerUnit;
        this.enemyUnit = battle.enemyUnit;
        this.listPlayerUnits = battle.listPlayerUnits;
        this.listEnemyUnits = battle.listEnemyUnits;
        this.bf = battle.bf;
        this.wt = battle.wt;
        this.bt = battle.bt;
        this.fmt = battle.fmt;
        for (int i = 0; i < 5; i++)
        {
            this.pu_id[i] = battle.pu_id[i];
            this.pu_type[i] = battle.pu_type[i];
            this.pu_hp[i] = battle.pu_hp[i];
            this.pu_mHp[i] = battle.pu_mHp[i];
            this.eu_id[i] = battle.eu_id[i];
            this.eu_type[i] = battle.eu_type[i];
            this.eu_hp[i] = battle.eu_hp[i];
            this.eu_mHp[i] = battle.eu_mHp[i];
        }
        for (int i = 0; i < 5; i++)
        {
            this.pu_js[i] = battle.pu_js[i];
            this.pu_jsc[i] = battle.pu_jsc[i];
        }
        this.st = battle.st;
    }

    public bool Equals(Battle battle)
    {
        // Only fmt, pu_id and pu_js are compared, so hp, types, enemy values and the other fields
        // don't affect the result.
        if (this.fmt != battle.fmt) return false;
        for (int i = 0; i < 5; i++)
        {
            if (this.pu_id[i] != battle.pu_id[i]) return false;
            if (this.pu_js[i] != battle.pu_js[i]) return false;
        }
        return true;
    }
}
