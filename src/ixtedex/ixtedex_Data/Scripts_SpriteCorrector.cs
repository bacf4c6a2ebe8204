/*
 * Acts as a scene-wide lookup of inspector-assigned art. The component registers itself as the
 * static instance when constructed, and static getters read its arrays of sprites, sprite
 * animations, prefabs, textures and materials. In Start, the named sprites in spriteList are
 * hashed and sorted into spriteList2, after which Find resolves a name by binary search. Most
 * getters index an array directly with the caller's ID, and several switch to a TW-suffixed array
 * when the language is ZH_TW. GetReward and GetSpriteAnime translate game codes into array slots,
 * with fallbacks.
 */
using UnityEngine;
using System.Collections;

public class SpriteCorrecter : MonoBehaviour
{
	// インスペクターで定義
	#region Define
	public enum Prefab : int
	{
		/// <summary>
		/// Each member's integer value is the slot that GetPrefab reads from objectPrefab, so the
		/// order here must match the inspector array.
		/// </summary>
		ScrollBar = 0,
		CommonButton,
		SceneMenuRoot,
		StartBattleEffect_Fade,
		/// <summary>
		/// The __Deleted__ members keep their positions so that later members, such as
		/// SponsorDetail at 6, still point at the same prefab slots.
		/// </summary>
		__Deleted__StartBattleEffect,
		__Deleted__SceneBackOverlay,
		SponsorDetail,
		BaloonHelp,
		WebView,
		ListItemDummy,
		NoticeObject,
	}

	/// <summary>
	/// Values index the materials array through GetMaterial; an ID past the array's end yields null
	/// rather than throwing.
	/// </summary>
	public enum MaterialID : int
	{
		SpriteWhite = 0,
		WindowWhite,
		SpriteSolid,
		WindowSolid,
		SpriteAdd,
		WindowAdd,
		SpriteDefault,
		OutLine,
		OutLineAdd_Red,
		OutLineAdd_Green,
		OutLineAdd_Yellow,
		OutLineAdd_Blue,
		OutLineAdd_Purple
	}

	public enum SpriteID : int
	{
		Icon_Credit = 0,
		Icon_Stone,
		Icon_EmployTicket,
		Icon_FriendPoint,
		Icon_SearchTicket,
		Icon_PremiumService_1,
		Icon_PremiumService_2,
		Icon_PremiumService_3,
		Icon_ForceEventTicket,
		Icon_None
	}

	public enum ActionType : int
	{
		None,
		Attack,
		Charge,
		Heal,
		Support,
	}

	/// <summary>
	/// Values index the textures array through GetTexture, which returns null for a missing
	/// instance, array or slot.
	/// </summary>
	public enum TextureID : int
	{
		FontTexture01,
		FontTexture02
	}
	#endregion

	//以下新スプライトサポート関数
	public CorrectedSprite[] spriteList;

	/// <summary>
	/// These arrays are read by position with the caller's ID and have no bounds check, so an ID
	/// outside an array throws IndexOutOfRangeException. Each TW-suffixed array is the ZH_TW
	/// counterpart of the array before it and needs matching slots.
	/// </summary>
	public Sprite[] spriteMilitary;
	public Sprite[] spriteProperty;
	public Sprite[] spritePropertyText;
	public Sprite[] spritePropertyTextTW;
	public Sprite[] spriteRank;
	public Sprite[] spriteRankTW;
	public Sprite[] spriteRankText;
	public Sprite[] spriteRankTextTW;
	public Sprite[] spriteRelation;
	public Sprite[] spriteFormationIcon;
	public Sprite[] spriteFormationSelect;
	public Sprite[] spriteFormationCard;
	public Sprite[] spriteFormationCardTW;
	public Sprite[] spriteFormationNumber;
	public Sprite[] spriteFormationMark;
	public Sprite[] spriteBattleReplayTurnButtonCurr;
	public Sprite[] spriteBattleReplayTurnButton;
	public Sprite[] spriteWeather;
	public Sprite[] spriteHealthDigits;
	public Sprite[] spriteDigits;
	public Sprite[] spriteIconStatus;
	public Sprite[] spriteEventCategory;
	public Sprite[] spriteEventCategoryTW;
	public Sprite[] spriteEventBanner;
	public Sprite[] spriteCatStill;
	/// <summary>
	/// Holds three slots per job, picked by job * 3 + (int)mil; the row for job 10 is the fallback
	/// used when a job's slot is empty.
	/// </summary>
	public Sprite[] spriteMilJobFront;
	public Sprite[] spriteMilJobRear;
	public Sprite[] spriteCardFaceBase;
	public Sprite[] spriteCardFaceBaseFrame;
	public Sprite[] spriteElementStatus;
	public Sprite[] spriteDaimyoNames;
	public Sprite[] spriteDaimyoNamesTW;
	public Sprite[] spriteDaimyoNames80;
	public Sprite[] spriteDaimyoNames80TW;
	public Sprite[] spriteFriendShipLevel;
	public Sprite[] spriteFriendShipLevelTW;
	public Sprite[]	spriteNyamonOn;
	public Sprite[]	spriteNyamonOff;
	public Sprite[] spriteReward;
	public Sprite[] spriteRewardTW;
	public Sprite[] spriteMapItems;
	public Sprite[] spriteMapChips;

	/// <summary>
	/// Animation arrays are indexed by state. The p-prefixed set is returned when friendly is true
	/// and the e-prefixed set otherwise, with one group per job chosen in GetSpriteAnime.
	/// </summary>
	[Header("Hime")]
	//HIME アニメーションスプライト
	public SpriteAnime[] pYariAnimeHime;
	public SpriteAnime[] pTeppoAnimeHime;
	public SpriteAnime[] pKibaAnimeHime;
	public SpriteAnime[] eYariAnimeHime;
	public SpriteAnime[] eTeppoAnimeHime;
	public SpriteAnime[] eKibaAnimeHime;
	
	[Header("Ninja")]
	//NINJA アニメーションスプライト
	public SpriteAnime[] pYariAnimeNinja;
	public SpriteAnime[] pTeppoAnimeNinja;
	public SpriteAnime[] pKibaAnimeNinja;
	public SpriteAnime[] eYariAnimeNinja;
	public SpriteAnime[] eTeppoAnimeNinja;
	public SpriteAnime[] eKibaAnimeNinja;
	
	[Header("Bushi")]
	//BUSHI アニメーションスプライト
	public SpriteAnime[] pYariAnimeBushi;
	public SpriteAnime[] pTeppoAnimeBushi;
	public SpriteAnime[] pKibaAnimeBushi;
	public SpriteAnime[] eYariAnimeBushi;
	public SpriteAnime[] eTeppoAnimeBushi;
	public SpriteAnime[] eKibaAnimeBushi;
	
	[Header("Gunshi")]
	//GUNSHI アニメーションスプライト
	public SpriteAnime[] pYariAnimeGunshi;
	public SpriteAnime[] pTeppoAnimeGunshi;
	public SpriteAnime[] pKibaAnimeGunshi;
	public SpriteAnime[] eYariAnimeGunshi;
	public SpriteAnime[] eTeppoAnimeGunshi;
	public SpriteAnime[] eKibaAnimeGunshi;
	
	[Header("Kengou")]
	//KENGOU アニメーションスプライト
	public SpriteAnime[] pYariAnimeKengou;
	public SpriteAnime[] pTeppoAnimeKengou;
	public SpriteAnime[] pKibaAnimeKengou;
	public SpriteAnime[] eYariAnimeKengou;
	public SpriteAnime[] eTeppoAnimeKengou;
	public SpriteAnime[] eKibaAnimeKengou;
	
	[Header("Monk")]
	//MONK アニメーションスプライト
	public SpriteAnime[] pYariAnimeMonk;
	public SpriteAnime[] pTeppoAnimeMonk;
	public SpriteAnime[] pKibaAnimeMonk;
	public SpriteAnime[] eYariAnimeMonk;
	public SpriteAnime[] eTeppoAnimeMonk;
	public SpriteAnime[] eKibaAnimeMonk;
	
	[Header("Kabuki")]
	//KABUKI アニメーションスプライト
	public SpriteAnime[] pYariAnimeKabuki;
	public SpriteAnime[] pTeppoAnimeKabuki;
	public SpriteAnime[] pKibaAnimeKabuki;
	public SpriteAnime[] eYariAnimeKabuki;
	public SpriteAnime[] eTeppoAnimeKabuki;
	public SpriteAnime[] eKibaAnimeKabuki;
	
	[Header("Chajin")]
	//CHAJIN アニメーションスプライト
	public SpriteAnime[] pYariAnimeChajin;
	public SpriteAnime[] pTeppoAnimeChajin;
	public SpriteAnime[] pKibaAnimeChajin;
	public SpriteAnime[] eYariAnimeChajin;
	public SpriteAnime[] eTeppoAnimeChajin;
	public SpriteAnime[] eKibaAnimeChajin;
	
	[Header("Merchant")]
	//MERCHANT アニメーションスプライト
	public SpriteAnime[] pYariAnimeMerchant;
	public SpriteAnime[] pTeppoAnimeMerchant;
	public SpriteAnime[] pKibaAnimeMerchant;
	public SpriteAnime[] eYariAnimeMerchant;
	public SpriteAnime[] eTeppoAnimeMerchant;
	public SpriteAnime[] eKibaAnimeMerchant;

	[Header("Navy")]
	//NAVY アニメーションスプライト
	public SpriteAnime[] pYariAnimeNavy;
	public SpriteAnime[] pTeppoAnimeNavy;
	public SpriteAnime[] pKibaAnimeNavy;
	public SpriteAnime[] eYariAnimeNavy;
	public SpriteAnime[] eTeppoAnimeNavy;
	public SpriteAnime[] eKibaAnimeNavy;

	public CardCharaSpineUI cardCharaSpineUI;
	public CardCharaSpine cardCharaSpine;

	//独自キーソートアルゴリズム対応バイナリーサーチ参照配列
	private ArrayList spriteList2 = new ArrayList();

	/// <summary>
	/// Set by the constructor rather than Awake; when several components exist, the one constructed
	/// last is the one every static getter reads.
	/// </summary>
	private static SpriteCorrecter __instance;

	private SpriteCorrecter()
	{
		__instance = this;
	}

	/// <summary>
	/// Returns null until a component has been constructed. The static getters below use __instance
	/// directly, and only GetPrefab, GetTexture and GetMaterial test it for null.
	/// </summary>
	public static SpriteCorrecter Instance
	{
		get { return __instance; }
	}

	// Use this for initialization
	void Start()
	{
		//ソート用参照配列
		for (int i = 0; i < this.spriteList.Length; i++)
		{
			// Caches each name's string hash code on the entry itself, so Find can search by hash
			// without storing names in the search list.
			spriteList[i].hash = spriteList[i].name.GetHashCode();
			spriteList2.Add(spriteList[i]);
		}
		// Sorting uses the entries' own comparison, and the BinarySearch in Find relies on that
		// same order, so Find only works after Start has run.
		spriteList2.Sort();
	}

	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// 単一スプライト参照
	/// </summary>
	/// <param name="name">スプライト名（属性付きパス）</param>
	/// <returns>スプライト</returns>
	public static Sprite Find(string name)
	{
		// A throwaway probe with only its hash set is enough to search with, because BinarySearch
		// compares the probe and the entries the same way Sort did.
		CorrectedSprite _cs = new CorrectedSprite();
		_cs.hash = name.GetHashCode();
		int index = __instance.spriteList2.BinarySearch(_cs);
		// BinarySearch returns a negative complement when nothing matches, and that is reported as
		// a null sprite.
		if (index < 0)
		{
			return null;
		}

		return (__instance.spriteList2[index] as CorrectedSprite).sprite;
	}

	/// <summary>
	/// 複数スプライト参照
	/// </summary>
	/// <param name="name">スプライト名（属性付きパス)</param>
	/// <returns>スプライト</returns>
	public static Sprite[] Find(string[] name)
	{
		var len = name.Length;
		// An empty name array returns null, not a zero-length array.
		if (len <= 0)
		{
			return null;
		}

		var o = new Sprite[len];

		int i;
		for (i = 0; i < len; i++)
		{
			// Null names keep their position as null entries, so the output lines up index for
			// index with the input; for example {"a", null} gives {Find("a"), null}.
			if (name[i] != null)
			{
				o[i] = Find(name[i]);
			}
			else
			{
				o[i] = null;
			}
		}

		return o;
	}

	/// <summary>
	/// 複数スプライト参照2
	/// </summary>
	/// <param name="name">スプライト名（属性付きパス）</param>
	/// <returns>スプライト</returns>
	public static Sprite[] FindArray(params string[] name)
	{
		// The params form lets callers write FindArray("a", "b") and get the same result as
		// Find(new[] { "a", "b" }).
		return Find(name);
	}

	//武器名標記スプライト
	public static Sprite GetMilitaryIcon(int nID)
	{
		return __instance.spriteMilitary[nID];
	}

	//属性名標記スプライト
	public static Sprite GetPropertyIcon(int nID)
	{
		return __instance.spriteProperty[nID];
	}

	//属性文言テキスト標記スプライト
	public static Sprite GetPropertyTextIcon(int nID)
	{
		// Picks the TW array when the current language is ZH_TW and the default array otherwise.
		// The other getters with TW arrays make the same switch, with no fallback if the TW slot
		// is empty.
		return LocalizationManager.GetLanguage() == Language.ZH_TW ? __instance.spritePropertyTextTW[nID] : __instance.spritePropertyText[nID];
	}

	//隊列表示スプライト
	public static Sprite GetRankIcon(int nID)
	{
		return LocalizationManager.GetLanguage() == Language.ZH_TW ? __instance.spriteRankTW[nID] : __instance.spriteRank[nID];
	}

	//隊列文言テキスト表示スプライト
	public static Sprite GetRankIconText(int nID)
	{
		return LocalizationManager.GetLanguage() == Language.ZH_TW ? __instance.spriteRankTextTW[nID] : __instance.spriteRankText[nID];
	}

	//武将相性標記スプライト
	public static Sprite GetRelationIcon(int nID)
	{
		return __instance.spriteRelation[nID];
	}

	//フォーメーション小品標記スプライト
	public static Sprite GetFormationIcon(int id)
	{
		return __instance.spriteFormationIcon[id];
	}

	//フォーメーション選択画面用カード標記スプライト
	public static Sprite GetFormationSelect(int id)
	{
		return __instance.spriteFormationSelect[id];
	}

	//フォーメーション説明大図標記スプライト
	public static Sprite GetFormationCard(int id)
	{
		return LocalizationManager.GetLanguage() == Language.ZH_TW ? __instance.spriteFormationCardTW[id] : __instance.spriteFormationCard[id];
	}

	//フォーメーションカウントダウンスプライト
	public static Sprite GetFormationNumber(int id)
	{
		return __instance.spriteFormationNumber[id];
	}

	//フォーメーション前后標記スプライト
	public static Sprite GetFormationMark(int id)
	{
		return __instance.spriteFormationMark[id];
	}

	//戦閲ターンボタンスプライト
	public static Sprite GetBattleReplayTurnButton(int id, bool currTurn)
	{
		// currTurn selects the separate art set for the current turn; both arrays are indexed by
		// the same id.
		if (currTurn)
		{
			return __instance.spriteBattleReplayTurnButtonCurr[id];
		}
		else
		{
			return __instance.spriteBattleReplayTurnButton[id];
		}
	}

	//天気スプライト
	public static Sprite GetWeather(int id)
	{
		return __instance.spriteWeather[id];
	}

	//HPゲージ用数字スプライト
	public static Sprite GetHealthDigits(int id)
	{
		return __instance.spriteHealthDigits[id];
	}

	//数字スプライト
	public static Sprite GetDigits(int id)
	{
		return __instance.spriteDigits[id];
	}

	//ステータスアイコンスプライト
	public static Sprite GetIconStatus(CardParameter parameter)
	{
		// Casts the CardParameter enum to its integer value, so spriteIconStatus must follow that
		// enum's order.
		return __instance.spriteIconStatus[(int)parameter];
	}

	//イベントカテゴリースプライト
	public static Sprite GetEventCategory(int type)
	{
		return LocalizationManager.GetLanguage() == Language.ZH_TW ? __instance.spriteEventCategoryTW[type] : __instance.spriteEventCategory[type];
	}

	//イベントバナースプライト
	public static Sprite GetEventBanner(int eid)
	{
		// Event IDs are offset by 16: eid 16 reads slot 0 and eid 20 reads slot 4. Any eid whose
		// offset lands at or past the array's end falls back to slot 0.
		if (eid - 16 >= __instance.spriteEventBanner.Length)
		{
			return __instance.spriteEventBanner[0];
		}

		return __instance.spriteEventBanner[eid - 16];
	}

	//ねこスチルスプライト
	public static Sprite GetCatStill(int nID)
	{
		return __instance.spriteCatStill[nID];
	}

	//兵科職種表示スプライト
	public static Sprite GetMilJobFront(MilitaryType mil, byte job)
	{
		// Example: job 2 with (int)mil 1 reads slot 7. If that slot is empty, job becomes 10 and
		// slot 31 is returned instead, which may itself be null.
		if (__instance.spriteMilJobFront[job * 3 + (int)mil] == null)
		{
			job = 10;
		}

		return __instance.spriteMilJobFront[job * 3 + (int)mil];
	}

	//兵科職種エフェクトスプライト
	public static Sprite GetMilJobRear(MilitaryType mil, byte job)
	{
		// Uses the same three-per-job layout and job-10 fallback as GetMilJobFront, applied to the
		// rear array.
		if (__instance.spriteMilJobRear[job * 3 + (int)mil] == null)
		{
			job = 10;
		}

		return __instance.spriteMilJobRear[job * 3 + (int)mil];
	}

	//カードモザイクスプライト
	public static Sprite GetCardFaceBase(int id)
	{
		return __instance.spriteCardFaceBase[id];
	}

	//カードモザイクフレームスプライト
	public static Sprite GetCardFaceBaseFrame(int id)
	{
		return __instance.spriteCardFaceBaseFrame[id];
	}

	//カードステータススプライト
	public static Sprite GetElementStatus(int id)
	{
		return __instance.spriteElementStatus[id];
	}

	//戦友大名名前スプライト大
	public static Sprite GetDaimyoNames(int id)
	{
		return LocalizationManager.GetLanguage() == Language.ZH_TW ? __instance.spriteDaimyoNamesTW[id] : __instance.spriteDaimyoNames[id];
	}

	//戦友大名名前スプライト小
	public static Sprite GetDaimyoNames80(int id)
	{
		return LocalizationManager.GetLanguage() == Language.ZH_TW ? __instance.spriteDaimyoNames80TW[id] : __instance.spriteDaimyoNames80[id];
	}

	//戦友交友レベルスプライト
	public static Sprite GetFriendShipLevel(int id)
	{
		return LocalizationManager.GetLanguage() == Language.ZH_TW ? __instance.spriteFriendShipLevelTW[id] : __instance.spriteFriendShipLevel[id];
	}

	//戦友交友ステータスNyamon on スプライト
	public static Sprite GetNyamonOn(int id)
	{
		return __instance.spriteNyamonOn[id];
	}

	//戦友交友ステータスNyamon off スプライト
	public static Sprite GetNyamonOff(int id)
	{
		return __instance.spriteNyamonOff[id];
	}

	//報酬アイコンスプライト
	public static Sprite GetReward(int index)
	{

		// Unlike the other TW getters, this one falls back to the default array slot by slot when
		// the ZH_TW entry is empty.
		if (LocalizationManager.GetLanguage() == Language.ZH_TW && __instance.spriteRewardTW[index] != null)
		{
			return __instance.spriteRewardTW[index];
		}
		else
		{
			return __instance.spriteReward[index];
		}
	}

	//報酬アイコンスプライト拡張機能
	public static Sprite GetReward(int type, int param, int count = 1)
	{
		// Maps a reward type and its param to a slot of the reward arrays. Types not listed, type
		// 2, and type 3 with a param outside 1 to 9 all return null.
		switch (type)
		{
			case 0: return GetReward(0);
			case 1:
				{
					// A count above 1 picks slot 2, otherwise slot 1; type 4 below does the same
					// with slots 4 and 3.
					if (count > 1)
					{
						return GetReward(2);
					}
					else
					{
						return GetReward(1);
					}
				}
			case 2: return null;
			case 3:
				switch (param)
				{
					// The mapping from param to slot is not in order: params 3 to 6 map to 21, 18,
					// 19 and 20.
					case 1:	return GetReward(16);
					case 2:	return GetReward(17);
					case 3:	return GetReward(21);
					case 4:	return GetReward(18);
					case 5:	return GetReward(19);
					case 6:	return GetReward(20);
					case 7:	return GetReward(22);
					case 8:	return GetReward(23);
					case 9:	return GetReward(24);
				}
				break;
			case 4:
				if (count > 1)
				{
					return GetReward(4);
				}
				else
				{
					return GetReward(3);
				}
			case 5:
				return GetReward(5);
			case 6:
				// param counts from 1, so param 1 reads slot 6 and param 5 reads slot 10.
				return GetReward(6 + param - 1);
			case 7:
				// Looks up the skill by param, then its base skill, and offsets by that base's
				// nProperty: nProperty 1 gives slot 11 and nProperty 3 gives slot 13.
				return GetReward(11 + ConstData.Instance.skillBaseData[ConstData.Instance.skillData[param].nSkillBaseId].nProperty - 1);
			case 8:
				// Groups params in fives with integer division: params 1 to 5 give slot 25, 6 to
				// 10 give slot 26, and 11 to 15 give slot 27.
				return GetReward(25 + (param - 1) / 5);
			// param 0 reads slot 33 and param 4 reads slot 37, which is also a slot used by type
			// 13.
			case 10: return GetReward(33 + param);
			case 12: return GetReward(49);
			case 13:
				// Params other than 2, 3, 4 and 7 share slot 42.
				switch (param)
				{
					case 2:	return GetReward(37);
					case 3:	return GetReward(38);
					case 4:	return GetReward(39);
					case 7:	return GetReward(43);
					default:	return GetReward(42);
				}
			case 15: return GetReward(40);
			case 16: return GetReward(41);
			case 17: return GetReward(48);

		}
		//未対応
		return null;
	}

	//MAPアイテムスプライト
	public static Sprite GetSpriteMapItem(int id)
	{
		return __instance.spriteMapItems[id];
	}

	//MAPチップスプライト
	public static Sprite GetSpriteMapChip(int id)
	{
		return __instance.spriteMapChips[id];
	}

	//兵科と職種からアニメーションスプライトを取得
	public static SpriteAnime GetSpriteAnime(int state, MilitaryType mil, bool friendly, byte job = 99)
	{
		// Stays null when mil is not GUN, HORSE or SPEAR, or when the chosen array slot is empty;
		// a null result triggers the fallback below.
		SpriteAnime spAnime = null;

		//職種で選定を変化させる
		switch (job)
		{
			// The default label shares the job 0 branch, so job 99 and any job above 9 use the
			// Bushi arrays directly.
			default:
			case 0:
				// Every job branch picks between the friendly (p) and opposing (e) array for the
				// military type, indexed by state.
				switch (mil)
				{
					case MilitaryType.GUN: spAnime = friendly ? __instance.pTeppoAnimeBushi[state] : __instance.eTeppoAnimeBushi[state]; break;
					case MilitaryType.HORSE: spAnime = friendly ? __instance.pKibaAnimeBushi[state] : __instance.eKibaAnimeBushi[state]; break;
					case MilitaryType.SPEAR: spAnime = friendly ? __instance.pYariAnimeBushi[state] : __instance.eYariAnimeBushi[state]; break;
				}
				break;
			case 1:
				switch (mil)
				{
					case MilitaryType.GUN: spAnime = friendly ? __instance.pTeppoAnimeGunshi[state] : __instance.eTeppoAnimeGunshi[state]; break;
					case MilitaryType.HORSE: spAnime = friendly ? __instance.pKibaAnimeGunshi[state] : __instance.eKibaAnimeGunshi[state]; break;
					case MilitaryType.SPEAR: spAnime = friendly ? __instance.pYariAnimeGunshi[state] : __instance.eYariAnimeGunshi[state]; break;
				}
				break;
			case 2:
				switch (mil)
				{
					case MilitaryType.GUN: spAnime = friendly ? __instance.pTeppoAnimeMonk[state] : __instance.eTeppoAnimeMonk[state]; break;
					case MilitaryType.HORSE: spAnime = friendly ? __instance.pKibaAnimeMonk[state] : __instance.eKibaAnimeMonk[state]; break;
					case MilitaryType.SPEAR: spAnime = friendly ? __instance.pYariAnimeMonk[state] : __instance.eYariAnimeMonk[state]; break;
				}
				break;
			case 3:
				switch (mil)
				{
					case MilitaryType.GUN: spAnime = friendly ? __instance.pTeppoAnimeNinja[state] : __instance.eTeppoAnimeNinja[state]; break;
					case MilitaryType.HORSE: spAnime = friendly ? __instance.pKibaAnimeNinja[state] : __instance.eKibaAnimeNinja[state]; break;
					case MilitaryType.SPEAR: spAnime = friendly ? __instance.pYariAnimeNinja[state] : __instance.eYariAnimeNinja[state]; break;
				}
				break;
			case 4:
				switch (mil)
				{
					case MilitaryType.GUN: spAnime = friendly ? __instance.pTeppoAnimeKengou[state] : __instance.eTeppoAnimeKengou[state]; break;
					case MilitaryType.HORSE: spAnime = friendly ? __instance.pKibaAnimeKengou[state] : __instance.eKibaAnimeKengou[state]; break;
					case MilitaryType.SPEAR: spAnime = friendly ? __instance.pYariAnimeKengou[state] : __instance.eYariAnimeKengou[state]; break;
				}
				break;
			case 5:
				switch (mil)
				{
					case MilitaryType.GUN: spAnime = friendly ? __instance.pTeppoAnimeKabuki[state] : __instance.eTeppoAnimeKabuki[state]; break;
					case MilitaryType.HORSE: spAnime = friendly ? __instance.pKibaAnimeKabuki[state] : __instance.eKibaAnimeKabuki[state]; break;
					case MilitaryType.SPEAR: spAnime = friendly ? __instance.pYariAnimeKabuki[state] : __instance.eYariAnimeKabuki[state]; break;
				}
				break;
			case 6:
				switch (mil)
				{
					case MilitaryType.GUN: spAnime = friendly ? __instance.pTeppoAnimeHime[state] : __instance.eTeppoAnimeHime[state]; break;
					case MilitaryType.HORSE: spAnime = friendly ? __instance.pKibaAnimeHime[state] : __instance.eKibaAnimeHime[state]; break;
					case MilitaryType.SPEAR: spAnime = friendly ? __instance.pYariAnimeHime[state] : __instance.eYariAnimeHime[state]; break;
				}
				break;
			case 7:
				switch (mil)
				{
					case MilitaryType.GUN: spAnime = friendly ? __instance.pTeppoAnimeChajin[state] : __instance.eTeppoAnimeChajin[state]; break;
					case MilitaryType.HORSE: spAnime = friendly ? __instance.pKibaAnimeChajin[state] : __instance.eKibaAnimeChajin[state]; break;
					case MilitaryType.SPEAR: spAnime = friendly ? __instance.pYariAnimeChajin[state] : __instance.eYariAnimeChajin[state]; break;
				}
				break;
			case 8:
				switch (mil)
				{
					case MilitaryType.GUN: spAnime = friendly ? __instance.pTeppoAnimeMerchant[state] : __instance.eTeppoAnimeMerchant[state]; break;
					case MilitaryType.HORSE: spAnime = friendly ? __instance.pKibaAnimeMerchant[state] : __instance.eKibaAnimeMerchant[state]; break;
					case MilitaryType.SPEAR: spAnime = friendly ? __instance.pYariAnimeMerchant[state] : __instance.eYariAnimeMerchant[state]; break;
				}
				break;
			case 9:
				switch (mil)
				{
					case MilitaryType.GUN: spAnime = friendly ? __instance.pTeppoAnimeNavy[state] : __instance.eTeppoAnimeNavy[state]; break;
					case MilitaryType.HORSE: spAnime = friendly ? __instance.pKibaAnimeNavy[state] : __instance.eKibaAnimeNavy[state]; break;
					case MilitaryType.SPEAR: spAnime = friendly ? __instance.pYariAnimeNavy[state] : __instance.eYariAnimeNavy[state]; break;
				}
				break;
		}
		
		//対応するアニメーションが無い職種は標準の職種のアニメーションを返す
		if (spAnime == null && job != 99)
		{
			// Retries with job 99, which lands in the default branch. The retry cannot recurse
			// again because job is then 99, so a missing Bushi animation returns null.
			spAnime = GetSpriteAnime(state,mil,friendly,99);
		}
		return spAnime;
	}

	//プレハブ参照
	[SerializeField]
	private GameObject[] objectPrefab = null;

	/// <summary>
	/// Returns null instead of throwing when no instance exists, the array is unassigned, or the
	/// enum value is past the array's end.
	/// </summary>
	public static GameObject GetPrefab(Prefab i)
	{
		if (__instance != null && __instance.objectPrefab != null && (int)i < __instance.objectPrefab.Length)
		{
			return __instance.objectPrefab[(int)i];
		}

		return null;
	}

	/// <summary>
	/// Inspector-assigned, in TextureID order, and read only through GetTexture.
	/// </summary>
	[SerializeField]
	private Texture2D[] textures = null;

	public static Texture2D GetTexture(TextureID i)
	{
		if (__instance != null && __instance.textures != null && (int)i < __instance.textures.Length)
		{
			return __instance.textures[(int)i];
		}

		return null;
	}

	/// <summary>
	/// Inspector-assigned, in MaterialID order, and read only through GetMaterial.
	/// </summary>
	[SerializeField]
	private Material[] materials = null;

	public static Material GetMaterial(MaterialID i)
	{
		if (__instance != null && __instance.materials != null && (int)i < __instance.materials.Length)
		{
			return __instance.materials[(int)i];
		}

		return null;
	}
}
