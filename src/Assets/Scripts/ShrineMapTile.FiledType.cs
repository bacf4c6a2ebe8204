public partial class ShrineMapTile
{
	// 地形の種類（ConstShrineFieldData.nFieldType）
	public enum FiledType
	{
		/// <summary>
		/// No member has the value 0, so a field type of 0 matches none of them.
		/// </summary>
		NORMAL = 1,
		FIELD = 2,
		BRIDGE = 3,
		WATER_GOLDEN = 4,
	}
}
