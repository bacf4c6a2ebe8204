/// <summary>
/// NPC deck record: type, rank, leader, formation, five NPC card ids, five joint skill ids,
/// weather, and the requesting and target daimyo indices. RW exchanges them after the id in that
/// order, so the order here is the record layout. GetNpcId and GetJointSkillId take a 0-based slot
/// from 0 to 4, so GetNpcId(2) returns npc_card_3 and GetJointSkillId(0) returns joint_skill_1. A
/// slot outside 0 to 4 returns 0 from either method.
/// </summary>
public class ConstNpcDeckData : ConstBaseData
{
    public int type;
    public int rank;
    public int leader;
    public int formation;
    public int npc_card_1;
    public int npc_card_2;
    public int npc_card_3;
    public int npc_card_4;
    public int npc_card_5;
    public int joint_skill_1;
    public int joint_skill_2;
    public int joint_skill_3;
    public int joint_skill_4;
    public int joint_skill_5;
    public int weather;
    public int request_daimyo_index;
    public int target_daimyo_index;

    public ConstNpcDeckData()
    {
        type = 0;
        rank = 0;
        leader = 0;
        formation = 0;
        npc_card_1 = 0;
        npc_card_2 = 0;
        npc_card_3 = 0;
        npc_card_4 = 0;
        npc_card_5 = 0;
        joint_skill_1 = 0;
        joint_skill_2 = 0;
        joint_skill_3 = 0;
        joint_skill_4 = 0;
        joint_skill_5 = 0;
        weather = 0;
        request_daimyo_index = 0;
        target_daimyo_index = 0;
    }

    protected override bool RW(DataRW data)
    {
        id = data.RW_MSU(id);
        type = data.RW_MSU(type);
        rank = data.RW_MSU(rank);
        leader = data.RW_MSU(leader);
        formation = data.RW_MSU(formation);
        npc_card_1 = data.RW_MSU(npc_card_1);
        npc_card_2 = data.RW_MSU(npc_card_2);
        npc_card_3 = data.RW_MSU(npc_card_3);
        npc_card_4 = data.RW_MSU(npc_card_4);
        npc_card_5 = data.RW_MSU(npc_card_5);
        joint_skill_1 = data.RW_MSU(joint_skill_1);
        joint_skill_2 = data.RW_MSU(joint_skill_2);
        joint_skill_3 = data.RW_MSU(joint_skill_3);
        joint_skill_4 = data.RW_MSU(joint_skill_4);
        joint_skill_5 = data.RW_MSU(joint_skill_5);
        weather = data.RW_MSU(weather);
        request_daimyo_index = data.RW_MSU(request_daimyo_index);
        target_daimyo_index = data.RW_MSU(target_daimyo_index);
        return true;
    }

    public int GetNpcId(int id)
    {
        switch (id)
        {
            case 0:
                return npc_card_1;
            case 1:
                return npc_card_2;
            case 2:
                return npc_card_3;
            case 3:
                return npc_card_4;
            case 4:
                return npc_card_5;
        }
        return 0;
    }

    public int GetJointSkillId(int id)
    {
        switch (id)
        {
            case 0:
                return joint_skill_1;
            case 1:
                return joint_skill_2;
            case 2:
                return joint_skill_3;
            case 3:
                return joint_skill_4;
            case 4:
                return joint_skill_5;
        }
        return 0;
    }
}
