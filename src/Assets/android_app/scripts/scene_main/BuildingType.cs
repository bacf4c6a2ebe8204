// 村のアバターの種類 (ConstVillageAvatarData.nTypeID)
public enum BuildingType
{
	ALBUM = 11,	// 絵巻 (アバター数が多い)
}
