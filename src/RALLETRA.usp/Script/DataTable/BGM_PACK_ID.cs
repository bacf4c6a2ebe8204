// BGM ids: each value is a row id of the BGM master table (ConstData.bgmResource, read by BGMReader.Get((int)id)).
public enum BGM_PACK_ID
{
	Stop = -1,				// 停止要求
	None = 0,				// なし
	BGM_PACK_ID_MIN = 1,
	Start = BGM_PACK_ID_MIN,
	N_01 = 1,
	N_02 = 2,				// タイトル
	N_03 = 3,
	G_03 = 4,
	G_05 = 5,
	G_06 = 6,
	G_07 = 7,
	G_09 = 8,
	G_10 = 9,
	C_14 = 10,
	C_15 = 11,
	C_17 = 12,
	BGM_PACK_ID_MAX = 15,	// DebugSoundMainは1～14を巡回
}
