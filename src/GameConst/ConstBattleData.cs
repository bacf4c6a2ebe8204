/*
 * Battle pattern row holding a strategy name and id, a formation id and three joint skill indexes,
 * serialised by one RW in field order. GetJointSkillId picks one of the three by position.
 */
using UnityEngine;

public class ConstBattlePatternData : ConstBaseData
{
    public string strategyDetailName;
    public int strategyDetailId;        // 兵法奥義
    public byte formationId;            // 戦術
    public int jointSkillIndex1;        // 合体奥義1
    public int jointSkillIndex2;        // 合体奥義2
    public int jointSkillIndex3;        // 合体奥義3

    public ConstBattlePatternData()
    {
        strategyDetailName = string.Empty;
        strategyDetailId = 0;
        formationId = 0;
        jointSkillIndex1 = 0;
        jointSkillIndex2 = 0;
        jointSkillIndex3 = 0;
    }

    protected override bool RW(DataRW data)
    {
        id = data.RW_MSU(id);
        strategyDetailName = data.RW(strategyDetailName);
        strategyDetailId = data.RW_MSU(strategyDetailId);
        formationId = data.RW_MS(formationId);
        jointSkillIndex1 = data.RW_MSU(jointSkillIndex1);
        jointSkillIndex2 = data.RW_MSU(jointSkillIndex2);
        jointSkillIndex3 = data.RW_MSU(jointSkillIndex3);
        return true;
    }

    /// <summary>
    /// The parameter shadows the row's id property and is a slot number: 0, 1 and 2 map to the
    /// three joint skill fields, and any other value returns 0.
    /// </summary>
    public int GetJointSkillId(int id)
    {
        if (id == 0) { return jointSkillIndex1; }
        if (id == 1) { return jointSkillIndex2; }
        if (id == 2) { return jointSkillIndex3; }
        return 0;
    }
}
