/*
 * Draws one card's face (rank, troop type, attribute, base and frame sprites, portrait and
 * overlays) from whichever source is at hand: player card data, constant master data by object or
 * id, training material, or shrine unit data. The SetCardFace overloads fill the icons directly.
 * Health, level, cost, bonus, unit details and clearing are pushed to sibling and child components
 * with BroadcastMessage, so any component with a matching method name reacts. Rank sprites are
 * looked up with rank - 1. Base and frame sprites use attribute + 1, because Clear uses index 0
 * for the empty look.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// カードの基本顔
/// </summary>
public class CardFace : MonoBehaviour
{
	public CardData cardData;				// カードデータ
	public ShrineUnitData unitData;			// ShrineUnitDataデータ
	public int trainerId;					//ミコのID
	public Image baseImg;			// ベース
	public Image baseFrameImg;		// フレーム
	public CardFaceIcon face;		// メイン武将の顔
	public Image mikoFace;			// 巫女の顔
	public GameObject lightParticle;			// 絵柄の演出
	public GameObject rainbowParticle;		//絵柄の演出
	public GameObject highlightParticle;			//絵柄の演出
	public GameObject faceParticle;			//絵柄の演出
	public GameObject icons;		// アイコンの集まり
	public Image rank;				// ランク
	public Image military;			// 兵科
	public Image property;			// 属性
	public GameObject lockIcon;		// ロック
	public GameObject leader;	// 大将
	public Image fmtSlot;			// 部隊スロット番号
	/// <summary>
	/// Written only by ShowFormationNum and exposed read-only through fmtSlotNum.
	/// </summary>
	private int _fmtSlotNum;		// 部隊スロット番号(FormationViewerで使用)
	public Image disableFace;		// 使用不可顔
	public GameObject deadFace;		// 死亡中顔
	public GameObject selected;		// 選択アイコン

	public int fmtSlotNum
	{
		get
		{
			return _fmtSlotNum;
		}
	}

	[HideInInspector]
	public int cardRank;

	public void SetCardFace(TrainingMaterial trainingMaterial)
	{
		// Real card data takes priority. Otherwise a trainer is shown when its id is positive, and
		// an id of 0 or less leaves the face untouched.
		if (trainingMaterial.cardData != null)
		{
			SetCardFace (trainingMaterial.cardData);
			InitByCardData ();
			UpdateHealth ((int)trainingMaterial.cardData.nMaxHp, (int)trainingMaterial.cardData.nMaxHp);
		}
		else
		{
			if(trainingMaterial.trainerDataId > 0)
			{
				ClearAll();

				rank.gameObject.SetActive (true);

				// A true trainer reads its rank from the trainer table; any other type treats the
				// id as a RefineTrainerType and maps UNCOMMON, RARE and SUPERRARE to rank icons 1,
				// 2 and 3.
				if(trainingMaterial.trainerType == RewardTypeEnum.TRAINER)
				{
					rank.sprite = SpriteCorrecter.GetRankIcon(ConstData.Instance.trainerData[trainingMaterial.trainerDataId].rank - 1);
				}
				else
				{
					switch ((RefineTrainerType)trainingMaterial.trainerDataId) {
						case RefineTrainerType.UNCOMMON:
							rank.sprite = SpriteCorrecter.GetRankIcon(1);break;
						case RefineTrainerType.RARE:
							rank.sprite = SpriteCorrecter.GetRankIcon(2);break;
						case RefineTrainerType.SUPERRARE:
							rank.sprite = SpriteCorrecter.GetRankIcon(3);break;
					}
				}
				// Trainers have no troop type or attribute, so those icons are hidden.
				military.gameObject.SetActive (false);
				property.gameObject.SetActive (false);

				trainerId = trainingMaterial.trainerDataId;
				mikoFace.sprite = SpriteCorrecter.GetReward((int)trainingMaterial.trainerType, trainerId, 0);
				mikoFace.gameObject.SetActive (true);

				if(baseImg != null && trainingMaterial.trainerType == RewardTypeEnum.TRAINER)
				{
					baseImg.sprite = SpriteCorrecter.GetCardFaceBase(ConstData.Instance.trainerData[trainingMaterial.trainerDataId].prop + 1);
				}
				if(baseFrameImg != null && trainingMaterial.trainerType == RewardTypeEnum.TRAINER)
				{
					baseFrameImg.sprite = SpriteCorrecter.GetCardFaceBaseFrame(ConstData.Instance.trainerData[trainingMaterial.trainerDataId].prop + 1);
				}
			}
		}
	}

	public void SetCardFace( CardData cardData, bool showLock = false )
	{
        this.cardData = cardData;
        if ( cardData != null )
		{
			rank.gameObject.SetActive(true);
			military.gameObject.SetActive(true);
			property.gameObject.SetActive(true);

			cardRank = cardData.nRank;
			face.faceID = cardData.nImageId;

			// Example: nRank 4 picks rank icon 3, and nProperty 2 picks base and frame sprite 3.
			rank.sprite = SpriteCorrecter.GetRankIcon (cardData.nRank - 1);
			military.sprite = SpriteCorrecter.GetMilitaryIcon (cardData.nMilType);
			property.sprite = SpriteCorrecter.GetPropertyIcon (cardData.nProperty);

			if(lockIcon != null)
			{
				// The lock shows only when the card is protected and the caller asked for it.
				lockIcon.SetActive (cardData.isProtect && showLock);
			}
			if(baseImg != null)
			{
				baseImg.sprite = SpriteCorrecter.GetCardFaceBase(cardData.nProperty + 1);
			}
			if(baseFrameImg != null)
			{
				baseFrameImg.sprite = SpriteCorrecter.GetCardFaceBaseFrame(cardData.nProperty + 1);
			}
			
		}
		else
		{
			// Only this component is reset here, unlike ClearAll, which also reaches children.
			Clear ();
		}
    }

    public void SetCardFace ( ConstCardData constCardData )
    {
		ConstCardBaseData constCardBaseData = null;
		if (constCardData != null) {
			constCardBaseData = ConstData.Instance.cardBaseData [constCardData.nCardBaseId];
		}
		SetCardFace (constCardData, constCardBaseData);
	}

	public void SetCardFace ( ConstCardData constCardData, ConstCardBaseData constCardBaseData )
	{
		// With either piece of data missing, nothing on the face is changed.
		if ( constCardData != null && constCardBaseData != null )
		{
			rank.gameObject.SetActive(true);
			military.gameObject.SetActive(true);
			property.gameObject.SetActive(true);

			// An empty CardData keeps cardData non-null for later calls that read it.
			cardData = new CardData();
			cardRank = constCardData.nRank;
			face.faceID = constCardData.nImageId;

			rank.sprite = SpriteCorrecter.GetRankIcon ( constCardData.nRank - 1);
			military.sprite = SpriteCorrecter.GetMilitaryIcon ( constCardBaseData.nMilType );
			property.sprite = SpriteCorrecter.GetPropertyIcon ( constCardData.nProperty );

			if(lockIcon != null)
			{
				lockIcon.SetActive (false);
			}

			// Rank 7 shows a 1500 health bar; every other rank shows 1000.
			if(constCardData.nRank != 7)
			{
				UpdateHealth(1000, 1000);
			}
			else
			{
				UpdateHealth(1500, 1500);
			}

			if(baseImg != null)
			{
				baseImg.sprite = SpriteCorrecter.GetCardFaceBase(constCardData.nProperty + 1);
			}
			if(baseFrameImg != null)
			{
				baseFrameImg.sprite = SpriteCorrecter.GetCardFaceBaseFrame(constCardData.nProperty + 1);
			}
			
		}
	}

	public void SetCardFace(int cardID)
    {
		ConstCardData constCardData = ConstData.Instance.cardData[cardID];
		if ( constCardData != null )
		{
			ConstCardBaseData constCardBaseData = ConstData.Instance.cardBaseData[constCardData.nCardBaseId];

			if (constCardBaseData != null)
			{
				rank.gameObject.SetActive(true);
				military.gameObject.SetActive(true);
				property.gameObject.SetActive(true);

				cardRank = constCardData.nRank;
				face.faceID = constCardData.nImageId;

				//カードエフェクト
				if(lightParticle != null && constCardData.nRank == 4)
				{
					lightParticle.SetActive(true);
					InvokeRepeating("StartLight",5.0f,5.0f);
				}
				else if(rainbowParticle != null && highlightParticle != null && constCardData.nRank == 7)
				{
					rainbowParticle.SetActive(true);
					highlightParticle.SetActive(true);
					InvokeRepeating("StartRainbow",5.0f,5.0f);
				}

				rank.sprite = SpriteCorrecter.GetRankIcon (constCardData.nRank - 1);
				military.sprite = SpriteCorrecter.GetMilitaryIcon (constCardBaseData.nMilType);
				property.sprite = SpriteCorrecter.GetPropertyIcon (constCardData.nProperty);

				if(lockIcon != null)
				{
					lockIcon.SetActive (false);
				}
				if(baseImg != null)
				{
					baseImg.sprite = SpriteCorrecter.GetCardFaceBase(constCardData.nProperty + 1);
				}
				
				if(baseFrameImg != null)
				{
					baseFrameImg.sprite = SpriteCorrecter.GetCardFaceBaseFrame(constCardData.nProperty + 1);
				}
			}
		}
	}

	public void SetLeader( bool leader)
	{
		this.leader.SetActive (leader);
	}

	public void UpdateHealth()
    {
		// Receivers of ShowHealth get a two-element object array of current and max HP; both are
		// max HP here.
		gameObject.BroadcastMessage("ShowHealth", new object[] {(int)cardData.nMaxHp, (int)cardData.nMaxHp}, SendMessageOptions.DontRequireReceiver);
	}

	public void UpdateHealth( int hp, int maxhp )
	{
		gameObject.BroadcastMessage("ShowHealth", new object[] {hp, maxhp}, SendMessageOptions.DontRequireReceiver);
	}

	public void HideAllDetails()
	{
		gameObject.BroadcastMessage ("HideDetail", SendMessageOptions.DontRequireReceiver);
	}

	public void UpdateLevel()
    {
		// The second value is the levels still available, e.g. limit 50 and total 30 send 20.
		gameObject.BroadcastMessage("ShowLevel", new object[] { (int)cardData.nTotalTrainLevel, cardData.nTrainLevelLimit - cardData.nTotalTrainLevel }, SendMessageOptions.DontRequireReceiver);
	}

    public void UpdateCost()
    {
        gameObject.BroadcastMessage("ShowCost", new object[] { cardData.nCost }, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// 表示に口献ボーナスを反映します
    /// </summary>
    public void UpdateKoukenBonus(float bonus)
    {
		// The leader badge moves aside while the bonus is shown; HideKouken and Clear move it back
		// to (71, 0).
		leader.GetComponent<RectTransform>().anchoredPosition = new Vector2(92.0f, -39.0f);

		gameObject.BroadcastMessage("ShowKoukenBonus", new object[] {bonus}, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// 表示を口献ボーナス非表示にします
	/// </summary>
	public void HideKouken()
    {
		leader.GetComponent<RectTransform>().anchoredPosition = new Vector2(71.0f, 0.0f);
		gameObject.BroadcastMessage("HideKoukenBonus", SendMessageOptions.DontRequireReceiver);
	}

	public void InitByCardData()
	{
		// Broadcasts cardData as it is, so call it after cardData has been set, as the
		// TrainingMaterial path does.
		gameObject.BroadcastMessage("initCardData", cardData, SendMessageOptions.DontRequireReceiver);
	}

	public void InitByShrineUnitData(ShrineUnitData unit)
	{
		this.unitData = unit;

		if (unitData != null) {
			SetCardFace (unit.getCardData ());
		} else {
			ClearAll ();
		}

		gameObject.BroadcastMessage ("initShrineUnitData", unit, SendMessageOptions.DontRequireReceiver);
	}

	public void DisableFace( bool disable )
	{
		if (disable) {
			// The overlay fades to half opacity or fully out over 0.3 seconds with DOTween.
			disableFace.DOFade(0.5f, 0.3f);
		} else {
			disableFace.DOFade(0f, 0.3f);
		}
	}

	public void DeadFace( bool dead )
	{
		deadFace.SetActive (dead);
		gameObject.BroadcastMessage ("showDeadFace", dead, SendMessageOptions.DontRequireReceiver);
	}

	public void ClearAll()
	{
		// BroadcastMessage also reaches non-public methods, so this runs this component's Clear
		// and the Clear of child components such as CardFaceSkillDetail.
		gameObject.BroadcastMessage ("Clear", SendMessageOptions.DontRequireReceiver);
	}

	void Clear()
    {
		face.faceID = 0;
		if(mikoFace != null)
		{
			mikoFace.gameObject.SetActive (false);
		}
		rank.gameObject.SetActive (false);
		military.gameObject.SetActive (false);
		property.gameObject.SetActive (false);
		if(lockIcon != null)
		{
			lockIcon.SetActive (false);
		}
		if(baseImg != null)
		{
			baseImg.sprite = SpriteCorrecter.GetCardFaceBase(0);
		}
		if(baseFrameImg != null)
		{
			baseFrameImg.sprite = SpriteCorrecter.GetCardFaceBaseFrame(0);
		}
		if(leader != null)
		{
			leader.GetComponent<RectTransform>().anchoredPosition = new Vector2(71.0f, 0.0f);
		}
	}

	public void HideIcons()
    {
		icons.SetActive(false);
    }

	public void ShowIcons()
    {
		icons.SetActive(true);
    }

	public void ShowFormationNum(int fmtSlot)
    {
		_fmtSlotNum = fmtSlot;
		// 0 or a negative number hides the slot badge but is still stored.
		if (fmtSlot > 0) 
		{
			this.fmtSlot.gameObject.SetActive (true);
			this.fmtSlot.sprite = SpriteCorrecter.GetFormationNumber (fmtSlot);
		} 
		else 
		{
			this.fmtSlot.gameObject.SetActive (false);
		}
    }

    public void ShowSelected( bool show)
    {
        selected.SetActive(show);
    }

    public void StartLight()
    {
        // Called repeatedly via InvokeRepeating once a rank 4 card is shown.
        lightParticle.SendMessage("restartAnime");
    }

    public void StartRainbow()
    {
        rainbowParticle.SendMessage("restartAnime");
        highlightParticle.SendMessage("restartAnime");
    }
}
