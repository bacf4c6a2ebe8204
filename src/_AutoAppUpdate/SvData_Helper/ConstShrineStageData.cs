/*
 * Holds one shrine stage row: a win condition, sixteen field-line values with a count, and six
 * ally and six enemy positions. RW passes each field through a DataRW in declaration order. The
 * three getters map a 1-based slot number onto the numbered fields and return 0 for any number
 * outside the range.
 */
using UnityEngine;

[System.Serializable]
public class ConstShrineStageData : ConstBaseData
{
	/// <summary>
	/// A byte, so it goes through the byte overload of RW_MS, while the int fields use RW_MSU.
	/// </summary>
	public byte			nWinCondition;
	public int			nFieldLine1;
	public int			nFieldLine2;
	public int			nFieldLine3;
	public int			nFieldLine4;
	public int			nFieldLine5;
	public int			nFieldLine6;
	public int			nFieldLine7;
	public int			nFieldLine8;
	public int			nFieldLine9;
	public int			nFieldLine10;
	public int			nFieldLine11;
	public int			nFieldLine12;
	public int			nFieldLine13;
	public int			nFieldLine14;
	public int			nFieldLine15;
	public int			nFieldLine16;
	public int			nFieldLineCount;
	public int			allyPos1;
	public int			allyPos2;
	public int			allyPos3;
	public int			allyPos4;
	public int			allyPos5;
	public int			allyPos6;
	public int			enemyPos1;
	public int			enemyPos2;
	public int			enemyPos3;
	public int			enemyPos4;
	public int			enemyPos5;
	public int			enemyPos6;

	public ConstShrineStageData()
	{
		nWinCondition = 0;
		nFieldLine1 = 0;
		nFieldLine2 = 0;
		nFieldLine3 = 0;
		nFieldLine4 = 0;
		nFieldLine5 = 0;
		nFieldLine6 = 0;
		nFieldLine7 = 0;
		nFieldLine8 = 0;
		nFieldLine9 = 0;
		nFieldLine10 = 0;
		nFieldLine11 = 0;
		nFieldLine12 = 0;
		nFieldLine13 = 0;
		nFieldLine14 = 0;
		nFieldLine15 = 0;
		nFieldLine16 = 0;
		nFieldLineCount = 0;
		allyPos1 = 0;
		allyPos2 = 0;
		allyPos3 = 0;
		allyPos4 = 0;
		allyPos5 = 0;
		allyPos6 = 0;
		enemyPos1 = 0;
		enemyPos2 = 0;
		enemyPos3 = 0;
		enemyPos4 = 0;
		enemyPos5 = 0;
		enemyPos6 = 0;
	}

	protected override bool RW(DataRW data)
	{
		id = (int)data.RW_MS((uint)id);
		nWinCondition = data.RW_MS(nWinCondition);
		nFieldLine1 = data.RW_MSU(nFieldLine1);
		nFieldLine2 = data.RW_MSU(nFieldLine2);
		nFieldLine3 = data.RW_MSU(nFieldLine3);
		nFieldLine4 = data.RW_MSU(nFieldLine4);
		nFieldLine5 = data.RW_MSU(nFieldLine5);
		nFieldLine6 = data.RW_MSU(nFieldLine6);
		nFieldLine7 = data.RW_MSU(nFieldLine7);
		nFieldLine8 = data.RW_MSU(nFieldLine8);
		nFieldLine9 = data.RW_MSU(nFieldLine9);
		nFieldLine10 = data.RW_MSU(nFieldLine10);
		nFieldLine11 = data.RW_MSU(nFieldLine11);
		nFieldLine12 = data.RW_MSU(nFieldLine12);
		nFieldLine13 = data.RW_MSU(nFieldLine13);
		nFieldLine14 = data.RW_MSU(nFieldLine14);
		nFieldLine15 = data.RW_MSU(nFieldLine15);
		nFieldLine16 = data.RW_MSU(nFieldLine16);
		nFieldLineCount = data.RW_MSU(nFieldLineCount);
		allyPos1 = data.RW_MSU(allyPos1);
		allyPos2 = data.RW_MSU(allyPos2);
		allyPos3 = data.RW_MSU(allyPos3);
		allyPos4 = data.RW_MSU(allyPos4);
		allyPos5 = data.RW_MSU(allyPos5);
		allyPos6 = data.RW_MSU(allyPos6);
		enemyPos1 = data.RW_MSU(enemyPos1);
		enemyPos2 = data.RW_MSU(enemyPos2);
		enemyPos3 = data.RW_MSU(enemyPos3);
		enemyPos4 = data.RW_MSU(enemyPos4);
		enemyPos5 = data.RW_MSU(enemyPos5);
		enemyPos6 = data.RW_MSU(enemyPos6);

		return true;
	}

	public int getFieldLine(byte lineNum)
	{
		switch (lineNum)
		{
			case 1:
			{
				return nFieldLine1;
			}
			case 2:
			{
				return nFieldLine2;
			}
			case 3:
			{
				return nFieldLine3;
			}
			case 4:
			{
				return nFieldLine4;
			}
			case 5:
			{
				return nFieldLine5;
			}
			case 6:
			{
				return nFieldLine6;
			}
			case 7:
			{
				return nFieldLine7;
			}
			case 8:
			{
				return nFieldLine8;
			}
			case 9:
			{
				return nFieldLine9;
			}
			case 10:
			{
				return nFieldLine10;
			}
			case 11:
			{
				return nFieldLine11;
			}
			case 12:
			{
				return nFieldLine12;
			}
			case 13:
			{
				return nFieldLine13;
			}
			case 14:
			{
				return nFieldLine14;
			}
			case 15:
			{
				return nFieldLine15;
			}
			case 16:
			{
				return nFieldLine16;
			}
			default:
			{
				return 0;
			}
		}
	}

	/// <summary>
	/// The parameter id hides the inherited id field, so the switch tests the slot number 1 to 6;
	/// any other value returns 0.
	/// </summary>
	public int GetAllyPos(int id)
	{
		switch (id)
		{
			case 1:
			{
				return allyPos1;
			}
			case 2:
			{
				return allyPos2;
			}
			case 3:
			{
				return allyPos3;
			}
			case 4:
			{
				return allyPos4;
			}
			case 5:
			{
				return allyPos5;
			}
			case 6:
			{
				return allyPos6;
			}
			default:
			{
				return 0;
			}
		}
	}

	/// <summary>
	/// Same 1-to-6 mapping as GetAllyPos over the enemy fields: GetEnemyPos(6) returns enemyPos6
	/// and GetEnemyPos(7) returns 0.
	/// </summary>
	public int GetEnemyPos(int id)
	{
		switch (id)
		{
			case 1:
			{
				return enemyPos1;
			}
			case 2:
			{
				return enemyPos2;
			}
			case 3:
			{
				return enemyPos3;
			}
			case 4:
			{
				return enemyPos4;
			}
			case 5:
			{
				return enemyPos5;
			}
			case 6:
			{
				return enemyPos6;
			}
			default:
			{
				return 0;
			}
		}
	}
}
