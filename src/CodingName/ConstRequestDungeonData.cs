/*
 * Holds one dungeon-stage row of a request detail and lets callers list or find the stages of a
 * detail. RW passes the fields through DataRW in declaration order, so the row layout depends on
 * that order. getNpc maps an NpcID value to one of the six enemy fields. The array extension
 * filters the table by request_detail_id and sorts the result by stage.
 */
using System.Collections.Generic;

public class ConstRequestDungeonData : ConstBaseData
{
    public int request_detail_id;// n依頼詳細ID
    public int stage;// nステージ番号 (1～)
    public int stage_id;// nステージID (ConstShrineStageData)
    public int turn;// nターン数
    public int npc_1;// n敵武将ID1 (ConstShrineNpcData)
    public int npc_2;// n敵武将ID2
    public int npc_3;// n敵武将ID3
    public int npc_4;// n敵武将ID4
    public int npc_5;// n敵武将ID5
    public int npc_6;// n敵武将ID6

    public ConstRequestDungeonData()
    {
        id = 0;
        request_detail_id = 0;
        stage = 0;
        stage_id = 0;
        turn = 0;
        npc_1 = 0;
        npc_2 = 0;
        npc_3 = 0;
        npc_4 = 0;
        npc_5 = 0;
        npc_6 = 0;
    }

    protected override bool RW(DataRW data)
    {
        id = data.RW_MSU(id);
        request_detail_id = data.RW_MSU(request_detail_id);
        stage = data.RW_MSU(stage);
        stage_id = data.RW_MSU(stage_id);
        turn = data.RW_MSU(turn);
        npc_1 = data.RW_MSU(npc_1);
        npc_2 = data.RW_MSU(npc_2);
        npc_3 = data.RW_MSU(npc_3);
        npc_4 = data.RW_MSU(npc_4);
        npc_5 = data.RW_MSU(npc_5);
        npc_6 = data.RW_MSU(npc_6);
        return true;
    }

    public int getNpc(int id)
    {
        switch ((NpcID)id)
        {
            case NpcID.NPC_1:
                return npc_1;
            case NpcID.NPC_2:
                return npc_2;
            case NpcID.NPC_3:
                return npc_3;
            case NpcID.NPC_4:
                return npc_4;
            case NpcID.NPC_5:
                return npc_5;
            case NpcID.NPC_6:
                return npc_6;
        }
        // An id outside the NpcID cases gives 0, so the caller cannot tell it apart from a field
        // that holds 0.
        return 0;
    }
}

public static class ConstRequestDungeonDataArrayExtension
{
    // 依頼詳細のダンジョン（ステージ順）
    public static List<ConstRequestDungeonData> getDungeonsOfDetail(this ConstBaseDataArray<ConstRequestDungeonData> requestDungeonList, int requestDetailId)
    {
        List<ConstRequestDungeonData> list = new List<ConstRequestDungeonData>();
        // A null table gives an empty list rather than null, so getDungeon then returns null.
        if (requestDungeonList == null)
        {
            return list;
        }
        // The scan starts at index 1, so the row at index 0 is never returned. Null rows are
        // skipped.
        for (int i = 1; i < requestDungeonList.Length; ++i)
        {
            if (requestDungeonList[i] == null)
            {
                continue;
            }
            if (requestDungeonList[i].request_detail_id == requestDetailId)
            {
                list.Add(requestDungeonList[i]);
            }
        }
        list.Sort((a, b) => a.stage.CompareTo(b.stage));
        return list;
    }

    // 依頼詳細のステージ（無ければnull）
    public static ConstRequestDungeonData getDungeon(this ConstBaseDataArray<ConstRequestDungeonData> requestDungeonList, int requestDetailId, int stage)
    {
        // The list is already sorted by stage. If two rows share a stage, whichever of them sorted
        // first is returned.
        foreach (var dungeon in requestDungeonList.getDungeonsOfDetail(requestDetailId))
        {
            if (dungeon.stage == stage)
            {
                return dungeon;
            }
        }
        return null;
    }
}
