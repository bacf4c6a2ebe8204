// 国盗りの日程 (サーバーの ph をそのまま持つ)
public enum WarPhase
{
}
