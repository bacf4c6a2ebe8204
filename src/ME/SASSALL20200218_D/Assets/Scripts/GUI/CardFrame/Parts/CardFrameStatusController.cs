/*
 * Status panel that picks a friendly or enemy frame and shows health through its own
 * CardFrameHealthController. Both init messages resolve the first three skills through ConstData,
 * as the skill panel does, then turn hpCon on and draw its hp. Clear only turns hpCon off.
 */
using UnityEngine;


public class CardFrameStatusController : MonoBehaviour {
	
	public GameObject					frame_E;
	
	public GameObject					frame_M;
	
	public CardFrameHealthController	hpCon;

	private	ConstSkillData				skillData;
	private ConstSkillBaseData			skillBaseData;
	
	// Messages It Receive
	
	//initByCardData
	//	param	: 1
	//		1 : cardData
	
	public void initCardData( CardData cardData ) {
		
		// Card data always uses frame_M; frame_E is only shown for non-friendly shrine units.
		frame_M.SetActive( true );
		frame_E.SetActive( false );
		
		skillData		= ConstData.Instance.skillData[ cardData.nSkillIndex[ 0 ] ];
		skillBaseData	= ConstData.Instance.skillBaseData[ skillData.nSkillBaseId ];
		
		skillData		= ConstData.Instance.skillData[ cardData.nSkillIndex[ 1 ] ];
		skillBaseData	= ConstData.Instance.skillBaseData[ skillData.nSkillBaseId ];

		skillData		= ConstData.Instance.skillData[ cardData.nSkillIndex[ 2 ] ];
		skillBaseData	= ConstData.Instance.skillBaseData[ skillData.nSkillBaseId ];
		
		// hpCon is activated before drawing, so a panel hidden by an earlier Clear shows again.
		hpCon.gameObject.SetActive( true );
		hpCon.ShowHealth( (int)cardData.nHp, (int)cardData.nMaxHp );
	}
	
	public void initShrineUnitData( ShrineUnitData unitData ) {
		// Exactly one of the two frames is active: a friendly unit shows frame_M, any other shows
		// frame_E.
		frame_M.SetActive( unitData.isFriendly );
		frame_E.SetActive( !unitData.isFriendly );
		
		skillData		= ConstData.Instance.skillData[ unitData.nSkillIdArray[ 0 ] ];
		skillBaseData	= ConstData.Instance.skillBaseData[ skillData.nSkillBaseId ];
		
		skillData		= ConstData.Instance.skillData[ unitData.nSkillIdArray[ 1 ] ];
		skillBaseData	= ConstData.Instance.skillBaseData[ skillData.nSkillBaseId ];
		
		skillData		= ConstData.Instance.skillData[ unitData.nSkillIdArray[ 2 ] ];
		skillBaseData	= ConstData.Instance.skillBaseData[ skillData.nSkillBaseId ];
		
		hpCon.gameObject.SetActive( true );
		hpCon.ShowHealth( unitData.nHp, unitData.nMaxHp );
	}
	
	public void Clear() {
		hpCon.gameObject.SetActive( false );
	}
}
