/*
 * Holds one skill target row of four short values, which RW passes through in declaration order
 * after an id that goes through the uint overload of RW_MS.
 */
using UnityEngine;
//
// スキルターゲットデータ
[System.Serializable]
public class ConstSkillTargetTypeData : ConstBaseData
{
	public short		kind;
	public short		distance;
	public short		scope;
	public short		type;

	public ConstSkillTargetTypeData()
	{
		kind = 0;
		distance = 0;
		scope = 0;
		type = 0;
	}

	protected override bool RW(DataRW data)
	{
		id = (int)data.RW_MS((uint)id);
		kind = data.RW_MS(kind);
		distance = data.RW_MS(distance);
		scope = data.RW_MS(scope);
		type = data.RW_MS(type);

		return true;
	}
}
