/*
 * Holds the game's master tables as one lazily created singleton, with one ConstBaseDataArray per
 * table, each filled by ConstBaseData.ReadNormal from a table name and a capacity constant. A load
 * starts with Release, which drops the loaded tables and the shared static source. It then stores
 * a new AssetBundle or ZipData in the static fields and calls Read, either on the calling thread
 * or on a ThreadedProcess worker. Compile takes the same path but passes the CSV flag and an
 * optional folder name to Read. Callers reach tables through read-only getters on Instance,
 * TempSetInstance and RestoreInstance swap in another instance for a while, and GetFolder builds
 * the binary data folder paths.
 */
using System;
using System.Threading;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class ConstData
{
	// ロード先
	public static ZipData zipData = null;
	/// <summary>
	/// Static, so this source is shared by every ConstData instance, including one swapped in by
	/// TempSetInstance; Release(false) on any instance unloads it with Unload(true) and sets it
	/// back to null.
	/// </summary>
	public static AssetBundle assetBundle = null;
	public static string overridePath = null;

	/// <summary>
	/// The nMax constants are passed to ReadNormal in Read as the capacity argument for a table.
	/// </summary>
	private const int nMaxTrainingLevelData = 1024;
	/// <summary>
	/// Each table field stays null until Read assigns it, and goes back to null when Release(false)
	/// reaches it through ReleaseOne.
	/// </summary>
	private ConstBaseDataArray<ConstTrainingLevelData> __trainingLevelData;
	private const int nMaxTrainingExpAddData = 8;
	private ConstBaseDataArray<ConstTrainingExpAddData> __trainingExpAddData;
	private const int nMaxTrainingCostData = 8;
	private ConstBaseDataArray<ConstTrainingCostData> __trainingCostData;
	private const int nMaxTrainingExpData = 128;
	private ConstBaseDataArray<ConstTrainingExpData> __trainingExpData;
	private const int nMaxTrainerData = 64;
	private ConstBaseDataArray<ConstTrainerData> __trainerData;
	private const int nMaxSkillRefineProbabilityData = 8;
	private ConstBaseDataArray<ConstSkillRefineProbabilityData> __skillRefineProbabilityData;
	private const int nMaxCardData = 3072;
	private ConstBaseDataArray<ConstCardData> __cardData;
	private const int nMaxCardBaseData = 2048;
	private ConstBaseDataArray<ConstCardBaseData> __cardBaseData;
	private const int nMaxSkillBaseData = 2048;
	private ConstBaseDataArray<ConstSkillBaseData> __skillBaseData;
	private const int nMaxSkillData = 3072;
	private ConstBaseDataArray<ConstSkillData> __skillData;
	private const int nMaxSkillTargetTypeData = 128;
	private ConstBaseDataArray<ConstSkillTargetTypeData> __skillTargetTypeData;
	private const int nMaxFormationData = 32;
	private ConstBaseDataArray<ConstFormationData> __formationData;
	private const int nMaxNpcCardData = 6144;
	private ConstBaseDataArray<ConstNpcCardData> __npcCardData;
	private const int nMaxNpcDeckData = 4096;
	private ConstBaseDataArray<ConstNpcDeckData> __npcDeckData;
	private const int nMaxScoutFeedRankData = 2;
	private ConstBaseDataArray<ConstScoutFeedRankData> __scoutFeedRankData;
	private const int nMaxShrineNpcData = 6144;
	private ConstBaseDataArray<ConstShrineNpcData> __shrineNpcData;
	private const int nMaxShrineFieldData = 32;
	private ConstBaseDataArray<ConstShrineFieldData> __shrineFieldData;
	private const int nMaxShrineMapLineData = 2048;
	private ConstBaseDataArray<ConstShrineMapLineData> __shrineMapLineData;
	private const int nMaxShrineEventData = 1024;
	private ConstBaseDataArray<ConstShrineEventData> __shrineEventData;
	private const int nMaxShrineDungeonData = 1024;
	private ConstBaseDataArray<ConstShrineDungeonData> __shrineDungeonData;
	private const int nMaxShrineDungeonDetailData = 1024;
	private ConstBaseDataArray<ConstShrineDungeonDetailData> __shrineDungeonDetailData;
	private const int nMaxShrineStageData = 1024;
	private ConstBaseDataArray<ConstShrineStageData> __shrineStageData;
	private const int nMaxStageArrangementData = 1024;
	private ConstBaseDataArray<ConstStageArrangementData> __stageArrangementData;
	private const int nMaxBattlePatternData = 256;
	private ConstBaseDataArray<ConstBattlePatternData> __battlePatternData;
	private const int nMaxShrineBossData = 1024;
	private ConstBaseDataArray<ConstShrineBossData> __shrineBossData;
	private const int nMaxShrineDropData = 1024;
	private ConstBaseDataArray<ConstShrineDropData> __shrineDropData;
	private const int nMaxRequestData = 1024;
	private ConstBaseDataArray<ConstRequestData> __requestData;
	private const int nMaxRequestDetailData = 1024;
	private ConstBaseDataArray<ConstRequestDetailData> __requestDetailData;
	private const int nMaxRequestDungeonData = 1024;
	private ConstBaseDataArray<ConstRequestDungeonData> __requestDungeonData;
	private const int nMaxRequestDropData = 1024;
	private ConstBaseDataArray<ConstRequestDropData> __requestDropData;
	private const int nMaxRequestConversationData = 1024;
	private ConstBaseDataArray<ConstRequestConversationData> __requestConversationData;
	private const int nMaxAffectionLevelData = 16;
	private ConstBaseDataArray<ConstAffectionLevelData> __affectionLevelData;
	private const int nMaxAffectionRewardData = 4096;
	private ConstBaseDataArray<ConstAffectionRewardData> __affectionRewardData;
	private const int nMaxBuildingData = 32;
	private ConstBaseDataArray<ConstBuildingData> __buildingData;
	private const int nMaxBuildingLevelData = 256;
	private ConstBaseDataArray<ConstBuildingLevelData> __buildingLevelData;
	private const int nMaxBackgroundData = 16;
	private ConstBaseDataArray<ConstBackgroundData> __backgroundData;
	private const int nMaxVillageAvatarData = 64;
	private ConstBaseDataArray<ConstVillageAvatarData> __villageAvatarData;
	private const int nMaxSEResource = 512;
	private ConstBaseDataArray<ConstSEResource> __seResource;
	private const int nMaxBillingItems = 100;
	private ConstBaseDataArray<ConstBillingItemData> __billingItemData;
	private const int nMaxBGMResource = 128;
	private ConstBaseDataArray<ConstBGMResource> __bgmResource;
	private const int nMaxCardDeleteData = 16;
	private ConstBaseDataArray<ConstCardDeleteData> __cardDeleteData;
	private const int nMaxPlayerLevelData = 512;
	private ConstBaseDataArray<ConstPlayerLevelData> __playerLevelData;
	private const int nMaxTalkTutorialData = 512;
	private ConstBaseDataArray<ConstTalkTutorialData> __talkTutorialData;
	private const int nMaxTalkRequestData = 8192;
	private ConstBaseDataArray<ConstTalkRequestData> __talkRequestData;
	private const int nMaxTalkStoryData = 1024;
	private ConstBaseDataArray<ConstTalkStoryData> __talkStoryData;
	private const int nMaxTalkLotteryData = 1024;
	private ConstBaseDataArray<ConstTalkLotteryData> __talkLotteryData;
	private const int nMaxMapPointData = 256;
	private ConstBaseDataArray<ConstMapPointData> __mapPointData;
	private const int nMaxTitleLevelData = 256;
	private ConstBaseDataArray<ConstTitleLevelData> __titleLevelData;
	private const int nMaxLoginBonusData = 256;
	private ConstBaseDataArray<ConstLoginBonusData> __loginBonusData;
	private const int nMaxWrestleRankingData = 128;
	private ConstBaseDataArray<ConstWrestleRankingData> __wrestleRankingData;
	private const int nMaxWrestleRankingRewardData = 512;
	private ConstBaseDataArray<ConstWrestleRankingRewardData> __wrestleRankingRewardData;
	private const int nMaxWarFieldData = 256;
	private ConstBaseDataArray<ConstWarFieldData> __warFieldData;
	private const int nMaxWarRankingRewardData = 128;
	private ConstBaseDataArray<ConstWarRankingRewardData> __warRankingRewardData;
	private const int nMaxWarWinStreakRewardData = 128;
	private ConstBaseDataArray<ConstWarWinStreakRewardData> __warWinStreakRewardData;
	private const int nMaxWarDailyRankingRewardData = 32;
	private ConstBaseDataArray<ConstWarDailyRankingRewardData> __warDailyRankingRewardData;
	private const int nMaxWarDaimyoWinRewardData = 32;
	private ConstBaseDataArray<ConstWarDaimyoWinRewardData> __warDaimyoWinRewardData;
	private const int nMaxWarEndOccupyRewardData = 64;
	private ConstBaseDataArray<ConstWarEndOccupyRewardData> __warEndOccupyRewardData;
	private const int nMaxWarOccupyRewardData = 256;
	private ConstBaseDataArray<ConstWarOccupyRewardData> __warOccupyRewardData;
	private const int nMaxWarDaimyoData = 32;
	private ConstBaseDataArray<ConstWarDaimyoData> __warDaimyoData;
	private const int nMaxSysMesData = 32768;
	private ConstBaseDataArray<ConstSysMesData> __sysMesData;

	/// <summary>
	/// Created on demand by CreateInstance; while it holds null, the next Instance access builds a
	/// new, empty object.
	/// </summary>
	private static ConstData __Instance = null;

	/// <summary>
	/// Single slot holding the instance that TempSetInstance replaced; a second TempSetInstance
	/// before RestoreInstance overwrites it, so the first saved instance can no longer be restored
	/// from here.
	/// </summary>
	private static ConstData _tempBackup = null;

	/// <summary>
	/// Builds an object whose table fields are all null, since nothing is read here; tables appear
	/// only after Reload, ReloadAsync or Compile runs on it.
	/// </summary>
	public ConstData()
	{

	}

	/// <summary>
	/// Reads the tables during construction by passing the flag to Read with a null path.
	/// </summary>
	private ConstData(bool isReadCsv)
	{
		Read(isReadCsv);
	}

	public static ConstData Instance
	{
		get
		{
			// The getter creates the singleton on first access through CreateInstance, which uses
			// the public constructor, so a fresh instance has null tables until one of the Reload
			// methods is called on it.
			CreateInstance();
			return __Instance;
		}
	}

	/// <summary>
	/// This and the other table getters return the field as it is: null before the first load or
	/// after Release(false), and the same array object after Release(true) cleared its cache. Code
	/// that kept an array from before a reload still holds that old reference, because Read only
	/// reassigns the field.
	/// </summary>
	public ConstBaseDataArray<ConstTrainingLevelData> trainingLevelData
	{
		get
		{
			return __trainingLevelData;
		}
	}
	public ConstBaseDataArray<ConstTrainingExpAddData> trainingExpAddData
	{
		get
		{
			return __trainingExpAddData;
		}
	}
	public ConstBaseDataArray<ConstTrainingCostData> trainingCostData
	{
		get
		{
			return __trainingCostData;
		}
	}
	public ConstBaseDataArray<ConstTrainingExpData> trainingExpData
	{
		get
		{
			return __trainingExpData;
		}
	}
	public ConstBaseDataArray<ConstTrainerData> trainerData
	{
		get
		{
			return __trainerData;
		}
	}
	public ConstBaseDataArray<ConstSkillRefineProbabilityData> skillRefineProbabilityData
	{
		get
		{
			return __skillRefineProbabilityData;
		}
	}
	public ConstBaseDataArray<ConstCardData> cardData
	{
		get
		{
			return __cardData;
		}
	}
	public ConstBaseDataArray<ConstCardBaseData> cardBaseData
	{
		get
		{
			return __cardBaseData;
		}
	}
	public ConstBaseDataArray<ConstSkillBaseData> skillBaseData
	{
		get
		{
			return __skillBaseData;
		}
	}
	public ConstBaseDataArray<ConstSkillData> skillData
	{
		get
		{
			return __skillData;
		}
	}
	public ConstBaseDataArray<ConstSkillTargetTypeData> skillTargetTypeData
	{
		get
		{
			return __skillTargetTypeData;
		}
	}
	public ConstBaseDataArray<ConstFormationData> formationData
	{
		get
		{
			return __formationData;
		}
	}
	public ConstBaseDataArray<ConstNpcCardData> npcCardData
	{
		get
		{
			return __npcCardData;
		}
	}
	public ConstBaseDataArray<ConstNpcDeckData> npcDeckData
	{
		get
		{
			return __npcDeckData;
		}
	}
	public ConstBaseDataArray<ConstScoutFeedRankData> scoutFeedRankData
	{
		get
		{
			return __scoutFeedRankData;
		}
	}
	public ConstBaseDataArray<ConstShrineNpcData> shrineNpcData
	{
		get
		{
			return __shrineNpcData;
		}
	}
	public ConstBaseDataArray<ConstShrineFieldData> shrineFieldData
	{
		get
		{
			return __shrineFieldData;
		}
	}
	public ConstBaseDataArray<ConstShrineMapLineData> shrineMapLineData
	{
		get
		{
			return __shrineMapLineData;
		}
	}
	public ConstBaseDataArray<ConstShrineEventData> shrineEventData
	{
		get
		{
			return __shrineEventData;
		}
	}
	public ConstBaseDataArray<ConstShrineDungeonData> shrineDungeonData
	{
		get
		{
			return __shrineDungeonData;
		}
	}
	public ConstBaseDataArray<ConstShrineDungeonDetailData> shrineDungeonDetailData
	{
		get
		{
			return __shrineDungeonDetailData;
		}
	}
	public ConstBaseDataArray<ConstShrineStageData> shrineStageData
	{
		get
		{
			return __shrineStageData;
		}
	}
	public ConstBaseDataArray<ConstStageArrangementData> stageArrangementData
	{
		get
		{
			return __stageArrangementData;
		}
	}
	public ConstBaseDataArray<ConstBattlePatternData> battlePatternData
	{
		get
		{
			return __battlePatternData;
		}
	}
	public ConstBaseDataArray<ConstShrineBossData> shrineBossData
	{
		get
		{
			return __shrineBossData;
		}
	}
	public ConstBaseDataArray<ConstShrineDropData> shrineDropData
	{
		get
		{
			return __shrineDropData;
		}
	}
	public ConstBaseDataArray<ConstRequestData> requestData
	{
		get
		{
			return __requestData;
		}
	}
	public ConstBaseDataArray<ConstRequestDetailData> requestDetailData
	{
		get
		{
			return __requestDetailData;
		}
	}
	public ConstBaseDataArray<ConstRequestDungeonData> requestDungeonData
	{
		get
		{
			return __requestDungeonData;
		}
	}
	public ConstBaseDataArray<ConstRequestDropData> requestDropData
	{
		get
		{
			return __requestDropData;
		}
	}
	public ConstBaseDataArray<ConstRequestConversationData> requestConversationData
	{
		get
		{
			return __requestConversationData;
		}
	}
	public ConstBaseDataArray<ConstAffectionLevelData> affectionLevelData
	{
		get
		{
			return __affectionLevelData;
		}
	}
	public ConstBaseDataArray<ConstAffectionRewardData> affectionRewardData
	{
		get
		{
			return __affectionRewardData;
		}
	}
	public ConstBaseDataArray<ConstBuildingData> buildingData
	{
		get
		{
			return __buildingData;
		}
	}
	public ConstBaseDataArray<ConstBuildingLevelData> buildingLevelData
	{
		get
		{
			return __buildingLevelData;
		}
	}
	public ConstBaseDataArray<ConstBackgroundData> backgroundData
	{
		get
		{
			return __backgroundData;
		}
	}
	public ConstBaseDataArray<ConstVillageAvatarData> villageAvatarData
	{
		get
		{
			return __villageAvatarData;
		}
	}
	public ConstBaseDataArray<ConstSEResource> seResource
	{
		get
		{
			return __seResource;
		}
	}
	/// <summary>
	/// Named billingData but returns __billingItemData, which Read fills from the table named
	/// BillingItem with the nMaxBillingItems capacity.
	/// </summary>
	public ConstBaseDataArray<ConstBillingItemData> billingData
	{
		get
		{
			return __billingItemData;
		}
	}
	public ConstBaseDataArray<ConstBGMResource> bgmResource
	{
		get
		{
			return __bgmResource;
		}
	}
	public ConstBaseDataArray<ConstCardDeleteData> cardDeleteData
	{
		get
		{
			return __cardDeleteData;
		}
	}
	public ConstBaseDataArray<ConstPlayerLevelData> playerLevelData
	{
		get
		{
			return __playerLevelData;
		}
	}
	public ConstBaseDataArray<ConstTalkTutorialData> talkTutorialData
	{
		get
		{
			return __talkTutorialData;
		}
	}
	public ConstBaseDataArray<ConstTalkRequestData> talkRequestData
	{
		get
		{
			return __talkRequestData;
		}
	}
	public ConstBaseDataArray<ConstTalkStoryData> talkStoryData
	{
		get
		{
			return __talkStoryData;
		}
	}
	public ConstBaseDataArray<ConstTalkLotteryData> talkLotteryData
	{
		get
		{
			return __talkLotteryData;
		}
	}
	public ConstBaseDataArray<ConstMapPointData> mapPointData
	{
		get
		{
			return __mapPointData;
		}
	}
	public ConstBaseDataArray<ConstTitleLevelData> titleLevelData
	{
		get
		{
			return __titleLevelData;
		}
	}
	public ConstBaseDataArray<ConstLoginBonusData> loginBonusData
	{
		get
		{
			return __loginBonusData;
		}
	}
	public ConstBaseDataArray<ConstWrestleRankingData> wrestleRankingData
	{
		get
		{
			return __wrestleRankingData;
		}
	}
	public ConstBaseDataArray<ConstWrestleRankingRewardData> wrestleRankingRewardData
	{
		get
		{
			return __wrestleRankingRewardData;
		}
	}
	public ConstBaseDataArray<ConstWarFieldData> warFieldData
	{
		get
		{
			return __warFieldData;
		}
	}
	public ConstBaseDataArray<ConstWarRankingRewardData> warRankingRewardData
	{
		get
		{
			return __warRankingRewardData;
		}
	}
	public ConstBaseDataArray<ConstWarWinStreakRewardData> warWinStreakRewardData
	{
		get
		{
			return __warWinStreakRewardData;
		}
	}
	public ConstBaseDataArray<ConstWarDailyRankingRewardData> warDailyRankingRewardData
	{
		get
		{
			return __warDailyRankingRewardData;
		}
	}
	public ConstBaseDataArray<ConstWarDaimyoWinRewardData> warDaimyoWinRewardData
	{
		get
		{
			return __warDaimyoWinRewardData;
		}
	}
	public ConstBaseDataArray<ConstWarEndOccupyRewardData> warEndOccupyRewardData
	{
		get
		{
			return __warEndOccupyRewardData;
		}
	}
	public ConstBaseDataArray<ConstWarOccupyRewardData> warOccupyRewardData
	{
		get
		{
			return __warOccupyRewardData;
		}
	}
	public ConstBaseDataArray<ConstWarDaimyoData> warDaimyoData
	{
		get
		{
			return __warDaimyoData;
		}
	}
	public ConstBaseDataArray<ConstSysMesData> sysMesData
	{
		get
		{
			return __sysMesData;
		}
	}

	public static void CreateInstance()
	{
		// Creates only while __Instance is null, so repeated calls are harmless; it never loads
		// any table itself.
		if ( __Instance == null )
		{
			__Instance = new ConstData();
		}
	}

	/// <summary>
	/// Makes constdata the object that Instance returns and keeps the previous one for
	/// RestoreInstance. Passing null makes the next Instance access build a fresh, empty object.
	/// </summary>
	public static void TempSetInstance( ConstData constdata )
	{
		_tempBackup = __Instance;
		__Instance = constdata;
	}

	public static void RestoreInstance()
	{
		// Puts back whatever _tempBackup holds without clearing it, so a second call restores the
		// same backup again. Called with no earlier TempSetInstance, it sets __Instance to null,
		// after which Instance creates an empty object.
		__Instance = _tempBackup;
	}

	/// <summary>
	/// assetbundleからの読み込み
	/// </summary>
	public void Reload( AssetBundle a )
	{
		// Release runs first so the previous AssetBundle and ZipData are unloaded and the loaded
		// tables are dropped before the new source is stored.
		Release();
		// Stored in the shared static field before Read, which takes no source argument of its
		// own.
		assetBundle = a;
		Read(false);
	}

	/// <summary>
	/// zipからの読み込み
	/// </summary>
	public void Reload( ZipData data )
	{
		// Same order as the AssetBundle overload: release, store the ZipData in the static field,
		// then read. Any AssetBundle loaded earlier has already been unloaded by Release, so
		// assetBundle is null during this load.
		Release();
		zipData = data;
		Read(false);
	}

	public Coroutine ReloadAsync(ZipData data)
	{
		// The release and the source swap happen synchronously on the calling thread; only Read
		// moves to the worker thread.
		this.Release();
		zipData = data;		
		ReloadAsyncProcess process = new ReloadAsyncProcess();
		// While the worker runs, Read fills the table fields one after another, so getters can
		// return null for tables it has not reached yet.
		process.Start(System.Threading.ThreadPriority.Normal);
		// The Coroutine handed back comes from the process's WaitEnd, for the caller to yield on
		// until the read finishes.
		return process.WaitEnd();
	}

	class ReloadAsyncProcess : ThreadedProcess
	{
		protected override void ThreadFunc()
		{
			// Reads into the object that Instance returns when this thread runs, creating one if
			// none exists, with the CSV flag off and no folder path.
			ConstData.Instance.Read(false);
		}
	}

	/// <summary>
	/// 書き出す
	/// </summary>
	/// <param name="path">マスター毎のパス　Default時はnull指定</param>
	public void Compile(string path)
	{
		// Releases first, which also unloads any AssetBundle or ZipData source, then reads with
		// the CSV flag set and hands path through to every ReadNormal call.
		Release();
		Read(true, path);
	}

	/// <summary>
	/// 読み込む
	/// </summary>
	/// <param name="path">分割バイナリ書き出し時に指定</param>
	private void Read(bool isReadCsv, string path = null)
	{
		// Each line hands ReadNormal a table name, a capacity, the folder path and the CSV flag,
		// and stores the result straight into the field. If one call throws, fields assigned
		// before it keep their new arrays and the rest keep what they held before, which is null
		// for tables Release already cleared.
		__seResource = ConstBaseData.ReadNormal<ConstSEResource>("SEResource", nMaxSEResource, path, isReadCsv);
		__trainingLevelData = ConstBaseData.ReadNormal<ConstTrainingLevelData>("TrainingLevelData", nMaxTrainingLevelData, path, isReadCsv);
		__trainingExpAddData = ConstBaseData.ReadNormal<ConstTrainingExpAddData>("TrainingExpAddData", nMaxTrainingExpAddData, path, isReadCsv);
		__trainingCostData = ConstBaseData.ReadNormal<ConstTrainingCostData>("TrainingCostData", nMaxTrainingCostData, path, isReadCsv);
		__trainingExpData = ConstBaseData.ReadNormal<ConstTrainingExpData>("TrainingExpData", nMaxTrainingExpData, path, isReadCsv);
		__trainerData = ConstBaseData.ReadNormal<ConstTrainerData>("TrainerData", nMaxTrainerData, path, isReadCsv);
		__skillRefineProbabilityData = ConstBaseData.ReadNormal<ConstSkillRefineProbabilityData>("SkillRefineProbabilityData", nMaxSkillRefineProbabilityData, path, isReadCsv);
		__cardData = ConstBaseData.ReadNormal<ConstCardData>("CardData", nMaxCardData, path, isReadCsv);
		__cardBaseData = ConstBaseData.ReadNormal<ConstCardBaseData>("CardBaseData", nMaxCardBaseData, path, isReadCsv);
		__skillBaseData = ConstBaseData.ReadNormal<ConstSkillBaseData>("SkillBaseData", nMaxSkillBaseData, path, isReadCsv);
		__skillData = ConstBaseData.ReadNormal<ConstSkillData>("SkillData", nMaxSkillData, path, isReadCsv);
		__skillTargetTypeData = ConstBaseData.ReadNormal<ConstSkillTargetTypeData>("SkillTargetTypeData", nMaxSkillData, path, isReadCsv);
		__formationData = ConstBaseData.ReadNormal<ConstFormationData>("FormationData", nMaxFormationData, path, isReadCsv);
		__npcCardData = ConstBaseData.ReadNormal<ConstNpcCardData>("NpcCardData", nMaxNpcCardData, path, isReadCsv);
		__npcDeckData = ConstBaseData.ReadNormal<ConstNpcDeckData>("NpcDeckData", nMaxNpcDeckData, path, isReadCsv);
		__scoutFeedRankData = ConstBaseData.ReadNormal<ConstScoutFeedRankData>("ScoutFeedRankData", nMaxScoutFeedRankData, path, isReadCsv);
		__shrineNpcData = ConstBaseData.ReadNormal<ConstShrineNpcData>("ShrineNpcData", nMaxShrineNpcData, path, isReadCsv);
		__shrineFieldData = ConstBaseData.ReadNormal<ConstShrineFieldData>("ShrineFieldData", nMaxShrineFieldData, path, isReadCsv);
		__shrineMapLineData = ConstBaseData.ReadNormal<ConstShrineMapLineData>("ShrineMapLineData", nMaxShrineMapLineData, path, isReadCsv);
		__shrineEventData = ConstBaseData.ReadNormal<ConstShrineEventData>("ShrineEventData", nMaxShrineEventData, path, isReadCsv);
		__shrineDungeonData = ConstBaseData.ReadNormal<ConstShrineDungeonData>("ShrineDungeonData", nMaxShrineDungeonData, path, isReadCsv);
		__shrineDungeonDetailData = ConstBaseData.ReadNormal<ConstShrineDungeonDetailData>("ShrineDungeonDetailData", nMaxShrineDungeonDetailData, path, isReadCsv);
		__shrineStageData = ConstBaseData.ReadNormal<ConstShrineStageData>("ShrineStageData", nMaxShrineStageData, path, isReadCsv);
		__stageArrangementData = ConstBaseData.ReadNormal<ConstStageArrangementData>("StageArrangementData", nMaxStageArrangementData, path, isReadCsv);
		// The name passed for battlePatternData is ShrineBattlePatternData; ReadNormal receives
		// only this string, not the field name.
		__battlePatternData = ConstBaseData.ReadNormal<ConstBattlePatternData>("ShrineBattlePatternData", nMaxBattlePatternData, path, isReadCsv);
		__shrineBossData = ConstBaseData.ReadNormal<ConstShrineBossData>("ShrineBossData", nMaxShrineBossData, path, isReadCsv);
		__shrineDropData = ConstBaseData.ReadNormal<ConstShrineDropData>("ShrineDropData", nMaxShrineDropData, path, isReadCsv);
		__requestData = ConstBaseData.ReadNormal<ConstRequestData>("RequestData", nMaxRequestData, path, isReadCsv);
		__requestDetailData = ConstBaseData.ReadNormal<ConstRequestDetailData>("RequestDetailData", nMaxRequestDetailData, path, isReadCsv);
		__requestDungeonData = ConstBaseData.ReadNormal<ConstRequestDungeonData>("RequestDungeonData", nMaxRequestDungeonData, path, isReadCsv);
		__requestDropData = ConstBaseData.ReadNormal<ConstRequestDropData>("RequestDropData", nMaxRequestDropData, path, isReadCsv);
		__requestConversationData = ConstBaseData.ReadNormal<ConstRequestConversationData>("RequestConversationData", nMaxRequestDropData, path, isReadCsv);
		__affectionLevelData = ConstBaseData.ReadNormal<ConstAffectionLevelData>("AffectionLevelData", nMaxAffectionLevelData, path, isReadCsv);
		__affectionRewardData = ConstBaseData.ReadNormal<ConstAffectionRewardData>("AffectionRewardData", nMaxAffectionRewardData, path, isReadCsv);
		__buildingData = ConstBaseData.ReadNormal<ConstBuildingData>("BuildingData", nMaxBuildingData, path, isReadCsv);
		__buildingLevelData = ConstBaseData.ReadNormal<ConstBuildingLevelData>("BuildingLevelData", nMaxBuildingLevelData, path, isReadCsv);
		__backgroundData = ConstBaseData.ReadNormal<ConstBackgroundData>("BackgroundData", nMaxBackgroundData, path, isReadCsv);
		__villageAvatarData = ConstBaseData.ReadNormal<ConstVillageAvatarData>("VillageAvatarData", nMaxVillageAvatarData, path, isReadCsv);
		__billingItemData = ConstBaseData.ReadNormal<ConstBillingItemData>("BillingItem", nMaxBillingItems, path, isReadCsv);
		__cardDeleteData = ConstBaseData.ReadNormal<ConstCardDeleteData>("CardDeleteData", nMaxCardDeleteData, path, isReadCsv);
		__playerLevelData = ConstBaseData.ReadNormal<ConstPlayerLevelData>("PlayerLevelData", nMaxPlayerLevelData, path, isReadCsv);
		__talkTutorialData = ConstBaseData.ReadNormal<ConstTalkTutorialData>("TalkTutorialData", nMaxTalkTutorialData, path, isReadCsv);
		__talkRequestData = ConstBaseData.ReadNormal<ConstTalkRequestData>("TalkRequestData", nMaxTalkRequestData, path, isReadCsv);
		__talkStoryData = ConstBaseData.ReadNormal<ConstTalkStoryData>("TalkStoryData", nMaxTalkRequestData, path, isReadCsv);
		__talkLotteryData = ConstBaseData.ReadNormal<ConstTalkLotteryData>("TalkLotteryData", nMaxTalkLotteryData, path, isReadCsv);
		__mapPointData = ConstBaseData.ReadNormal<ConstMapPointData>("MapPointData", nMaxMapPointData, path, isReadCsv);
		__bgmResource = ConstBaseData.ReadNormal<ConstBGMResource>("BGMResource", nMaxBGMResource, path, isReadCsv);
		__titleLevelData = ConstBaseData.ReadNormal<ConstTitleLevelData>("TitleLevelData", nMaxTitleLevelData, path, isReadCsv);
		// The name passed for loginBonusData is LoginBonusRewardData.
		__loginBonusData = ConstBaseData.ReadNormal<ConstLoginBonusData>("LoginBonusRewardData", nMaxLoginBonusData, path, isReadCsv);
		__wrestleRankingData = ConstBaseData.ReadNormal<ConstWrestleRankingData>("WrestleRankingData", nMaxWrestleRankingData, path, isReadCsv);
		__wrestleRankingRewardData = ConstBaseData.ReadNormal<ConstWrestleRankingRewardData>("WrestleRankingRewardData", nMaxWrestleRankingRewardData, path, isReadCsv);
		__warFieldData = ConstBaseData.ReadNormal<ConstWarFieldData>("WarFieldData", nMaxWarFieldData, path, isReadCsv);
		__warRankingRewardData = ConstBaseData.ReadNormal<ConstWarRankingRewardData>("WarRankingRewardData", nMaxWarRankingRewardData, path, isReadCsv);
		__warWinStreakRewardData = ConstBaseData.ReadNormal<ConstWarWinStreakRewardData>("WarWinStreakRewardData", nMaxWarWinStreakRewardData, path, isReadCsv);
		__warDailyRankingRewardData = ConstBaseData.ReadNormal<ConstWarDailyRankingRewardData>("WarDailyRankingRewardData", nMaxWarDailyRankingRewardData, path, isReadCsv);
		__warDaimyoWinRewardData = ConstBaseData.ReadNormal<ConstWarDaimyoWinRewardData>("WarDaimyoWinRewardData", nMaxWarDaimyoWinRewardData, path, isReadCsv);
		__warEndOccupyRewardData = ConstBaseData.ReadNormal<ConstWarEndOccupyRewardData>("WarEndOccupyRewardData", nMaxWarEndOccupyRewardData, path, isReadCsv);
		__warOccupyRewardData = ConstBaseData.ReadNormal<ConstWarOccupyRewardData>("WarOccupyRewardData", nMaxWarOccupyRewardData, path, isReadCsv);
		__warDaimyoData = ConstBaseData.ReadNormal<ConstWarDaimyoData>("WarDaimyoData", nMaxWarDaimyoData, path, isReadCsv);
		// This table has the largest capacity here, 32768.
		__sysMesData = ConstBaseData.ReadNormal<ConstSysMesData>("SysMesData", nMaxSysMesData, path, isReadCsv);
	}

	/// <summary>
	/// The field is passed by ref so a full release can set the caller's field to null. A null
	/// field is skipped, so releasing a table twice does nothing the second time.
	/// </summary>
	void ReleaseOne<Type>(ref ConstBaseDataArray<Type> dataArray, bool isCacheClear = false) where Type : ConstBaseData, new()
	{
		if (dataArray != null)
		{
			if (isCacheClear)
			{
				// Cache clear keeps the array object, so its getter still returns it afterwards.
				dataArray.ReleaseCache();
			}
			else
			{
				// Full release calls the array's own Release and then nulls the field, so the
				// getter reports the table as unloaded.
				dataArray.Release();
				dataArray = null;
			}
		}
	}

	/// <summary>
	/// With isCacheClear false, it fully releases each listed table and then the shared AssetBundle
	/// and ZipData. With true, it only clears the caches of the listed tables and leaves both the
	/// arrays and the sources in place.
	/// </summary>
	public void Release(bool isCacheClear = false)
	{
		ReleaseOne(ref __seResource, isCacheClear);
		ReleaseOne(ref __trainingLevelData, isCacheClear);
		ReleaseOne(ref __trainingExpAddData, isCacheClear);
		ReleaseOne(ref __trainingCostData, isCacheClear);
		ReleaseOne(ref __trainingExpData, isCacheClear);
		ReleaseOne(ref __trainerData, isCacheClear);
		ReleaseOne(ref __skillRefineProbabilityData, isCacheClear);
		ReleaseOne(ref __cardData, isCacheClear);
		ReleaseOne(ref __skillBaseData, isCacheClear);
		ReleaseOne(ref __skillData, isCacheClear);
		ReleaseOne(ref __skillTargetTypeData, isCacheClear);
		ReleaseOne(ref __formationData, isCacheClear);
		ReleaseOne(ref __npcCardData, isCacheClear);
		ReleaseOne(ref __shrineNpcData, isCacheClear);
		ReleaseOne(ref __shrineFieldData, isCacheClear);
		ReleaseOne(ref __shrineMapLineData, isCacheClear);
		ReleaseOne(ref __shrineEventData, isCacheClear);
		ReleaseOne(ref __shrineDungeonData, isCacheClear);
		ReleaseOne(ref __shrineDungeonDetailData, isCacheClear);
		ReleaseOne(ref __shrineStageData, isCacheClear);
		ReleaseOne(ref __shrineBossData, isCacheClear);
		ReleaseOne(ref __shrineDropData, isCacheClear);
		ReleaseOne(ref __scoutFeedRankData, isCacheClear);
		ReleaseOne(ref __requestData, isCacheClear);
		ReleaseOne(ref __requestDetailData, isCacheClear);
		ReleaseOne(ref __requestDungeonData, isCacheClear);
		ReleaseOne(ref __requestDropData, isCacheClear);
		ReleaseOne(ref __requestConversationData, isCacheClear);
		ReleaseOne(ref __affectionLevelData, isCacheClear);
		ReleaseOne(ref __affectionRewardData, isCacheClear);
		ReleaseOne(ref __billingItemData, isCacheClear);
		ReleaseOne(ref __bgmResource, isCacheClear);
		ReleaseOne(ref __cardDeleteData, isCacheClear);
		ReleaseOne(ref __playerLevelData, isCacheClear);
		ReleaseOne(ref __talkTutorialData, isCacheClear);
		ReleaseOne(ref __talkRequestData, isCacheClear);
		ReleaseOne(ref __talkStoryData, isCacheClear);
		ReleaseOne(ref __talkLotteryData, isCacheClear);
		ReleaseOne(ref __loginBonusData, isCacheClear);
        ReleaseOne(ref __wrestleRankingData, isCacheClear);
        ReleaseOne(ref __wrestleRankingRewardData, isCacheClear);
		ReleaseOne(ref __warFieldData, isCacheClear);
		ReleaseOne(ref __warRankingRewardData, isCacheClear);
		ReleaseOne(ref __warWinStreakRewardData, isCacheClear);
		ReleaseOne(ref __sysMesData, isCacheClear);

		// A cache clear leaves both sources loaded; only a full release unloads them.
		if ( !isCacheClear)
		{
			if(assetBundle != null)
			{
				// Unload(true) also destroys the objects already loaded from the bundle, not just
				// the bundle's own data.
				assetBundle.Unload(true);
				// Cleared so a later Release skips it and a Reload can store a new bundle.
				assetBundle = null;
			}

			if( zipData != null )
			{
				// The null check around this means repeated full releases never call Release on
				// the same ZipData twice through this field.
				zipData.Release();
				zipData = null;
			}
		}
	}

	/// <summary>
	/// A null path selects the editor BinaryData folder; any other value selects a subfolder of the
	/// server's c_data_work folder, with dataPath appended in both cases. With isFullPath the
	/// result starts from Application.dataPath, the project's Assets folder in the editor;
	/// otherwise it is a relative path.
	/// </summary>
	public static string GetFolder(string path, string dataPath, bool isFullPath = true)
	{
		if (path == null)
		{
			if( isFullPath )
			{
				// Example: GetFolder(null, Data) gives Application.dataPath followed by
				// /Editor/BinaryData/Data.
				return UnityEngine.Application.dataPath + "/Editor/BinaryData/" + dataPath;
			}
			// Example: GetFolder(null, Data, false) gives Assets/Editor/BinaryData/Data.
			return "Assets/Editor/BinaryData/" + dataPath;
		}
		else
		{
			if( isFullPath )
			{
				// Example: with path jp and dataPath Data this gives Application.dataPath followed
				// by /../../Server/c_data_work/jp/Data.
				return UnityEngine.Application.dataPath + "/../../Server/c_data_work/" + path + "/" + dataPath;
			}
			// Example: with path jp, dataPath Data and isFullPath false this gives
			// ../Server/c_data_work/jp/Data.
			return "../Server/c_data_work/" + path + "/" + dataPath;
		}
	}

	/// <summary>
	/// Shorthand for the Data subfolder: GetFolder() gives the full editor path ending in
	/// /Editor/BinaryData/Data, and GetFolder(jp, false) gives ../Server/c_data_work/jp/Data.
	/// </summary>
	public static string GetFolder(string path = null, bool isFullPath = true)
	{
		return GetFolder(path, "Data", isFullPath);
	}
}
