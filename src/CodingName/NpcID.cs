// 依頼ダンジョンの敵武将枠（ConstRequestDungeonData.npc_1～npc_6）
public enum NpcID
{
    /// <summary>
    /// Numbering starts at 1, so NPC_1 to NPC_6 carry the values 1 to 6.
    /// </summary>
    NPC_1 = 1,
    NPC_2,
    NPC_3,
    NPC_4,
    NPC_5,
    NPC_6,
}
