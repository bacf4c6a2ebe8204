public partial class VillageCommandData
{
	// 村の建物に対する命令 (nCommandType)
	public enum CommandType
	{
		NONE = 0,
		BUILD = 1,		// 建設
		UPGRADE = 2,	// 増築
	}
}
