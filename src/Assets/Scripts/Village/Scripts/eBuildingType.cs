// 村の施設の種類 (文言は MSG_VILLAGE_FACILITY_<2桁>)
public enum eBuildingType
{
	Type_01 = 1,
	Type_02,
	Type_03,
	Type_04,
	Type_05,
	Type_06,
	Type_07,
	Type_08,
	Type_09,
	Type_10,
	Type_11,
	Type_12,	// 村の木
}
