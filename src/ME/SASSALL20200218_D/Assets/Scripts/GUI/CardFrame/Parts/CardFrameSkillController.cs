/*
 * Receives card or shrine-unit data by broadcast and resolves the unit's first three skill indices
 * through ConstData, from index to skill record and then through the record's nSkillBaseId to its
 * base record.
 */
using UnityEngine;


public class CardFrameSkillController : MonoBehaviour {
	
	private	ConstSkillData		skillData;
	private ConstSkillBaseData	skillBaseData;
	
	// Messages It Receive
	
	//initByCardData
	//	param	: 1
	//		1 : cardData
	
	public void initCardData( CardData cardData ) {
		// Requires at least three entries in nSkillIndex, and each index and base id must exist in
		// the ConstData tables for the lookups to succeed.
		skillData		= ConstData.Instance.skillData[ cardData.nSkillIndex[ 0 ] ];
		skillBaseData	= ConstData.Instance.skillBaseData[ skillData.nSkillBaseId ];
		
		skillData		= ConstData.Instance.skillData[ cardData.nSkillIndex[ 1 ] ];
		skillBaseData	= ConstData.Instance.skillBaseData[ skillData.nSkillBaseId ];

		skillData		= ConstData.Instance.skillData[ cardData.nSkillIndex[ 2 ] ];
		skillBaseData	= ConstData.Instance.skillBaseData[ skillData.nSkillBaseId ];
	}
	
	/// <summary>
	/// Same lookup as initCardData, reading nSkillIdArray instead.
	/// </summary>
	public void initShrineUnitData( ShrineUnitData unitData ) {
		skillData		= ConstData.Instance.skillData[ unitData.nSkillIdArray[ 0 ] ];
		skillBaseData	= ConstData.Instance.skillBaseData[ skillData.nSkillBaseId ];
		
		skillData		= ConstData.Instance.skillData[ unitData.nSkillIdArray[ 1 ] ];
		skillBaseData	= ConstData.Instance.skillBaseData[ skillData.nSkillBaseId ];
		
		skillData		= ConstData.Instance.skillData[ unitData.nSkillIdArray[ 2 ] ];
		skillBaseData	= ConstData.Instance.skillBaseData[ skillData.nSkillBaseId ];
	}
	
	public void Clear() {
	}
}
