// 部隊の編成枠数
public static class PlayerTeamData
{
    public const int NPC_COUNT = 5;// NPC部隊の武将数 (ConstNpcDeckData.npc_card_1～5)
}
