// Stand-in for the game's server: the master data file 02.bin, built at start from data/master/<TableName>.csv.
// Each table that ConstData reads is parsed with the game's own record class (DataRW's CSV reader, as ConstBaseData.ReadCsv
// does in the editor: one record a line, the columns in the order of the class's RW), written with ConstBaseDataArray's
// writer, and zipped (one entry a table name, password "DATA_ARCHIVE_PASSWORD") behind the 8-byte CRC header that
// GameDataLoadMain checks. A missing CSV is an empty table; empty lines and lines starting with '#' are skipped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ICSharpCode.SharpZipLib.Zip;

namespace GameServer
{
    public class MasterData
    {
        public const string Password = "DATA_ARCHIVE_PASSWORD";
        public byte[] Bytes;        // [crc of the zip (NetConf.DataCRC_Data)][crc of what follows the header] zip
        public uint Crc;
        public string CrcText { get { return Crc.ToString("X8"); } }     // crc_d
        public string DataPath { get { return "m" + Crc.ToString("x8"); } }  // d_path_n

        static (string name, Func<string, byte[]> build) T<R>(string name) where R : ConstBaseData, new() { return (name, path => Table<R>(path)); }

        // Every ReadNormal<T>("<Name>") of ConstData.ReloadProcess (src/Masters/ConstData.cs), in its order.
        static readonly (string name, Func<string, byte[]> build)[] Tables =
        {
            T<ConstSEResource>("SEResource"), T<ConstTrainingLevelData>("TrainingLevelData"), T<ConstTrainingExpAddData>("TrainingExpAddData"),
            T<ConstTrainingCostData>("TrainingCostData"), T<ConstTrainingExpData>("TrainingExpData"), T<ConstTrainerData>("TrainerData"),
            T<ConstSkillRefineProbabilityData>("SkillRefineProbabilityData"), T<ConstCardData>("CardData"), T<ConstCardBaseData>("CardBaseData"),
            T<ConstSkillBaseData>("SkillBaseData"), T<ConstSkillData>("SkillData"), T<ConstSkillTargetTypeData>("SkillTargetTypeData"),
            T<ConstFormationData>("FormationData"), T<ConstNpcCardData>("NpcCardData"), T<ConstNpcDeckData>("NpcDeckData"),
            T<ConstScoutFeedRankData>("ScoutFeedRankData"), T<ConstShrineNpcData>("ShrineNpcData"), T<ConstShrineFieldData>("ShrineFieldData"),
            T<ConstShrineMapLineData>("ShrineMapLineData"), T<ConstShrineEventData>("ShrineEventData"), T<ConstShrineDungeonData>("ShrineDungeonData"),
            T<ConstShrineDungeonDetailData>("ShrineDungeonDetailData"), T<ConstShrineStageData>("ShrineStageData"),
            T<ConstStageArrangementData>("StageArrangementData"), T<ConstBattlePatternData>("ShrineBattlePatternData"), T<ConstShrineBossData>("ShrineBossData"),
            T<ConstShrineDropData>("ShrineDropData"), T<ConstRequestData>("RequestData"), T<ConstRequestDetailData>("RequestDetailData"),
            T<ConstRequestDungeonData>("RequestDungeonData"), T<ConstRequestDropData>("RequestDropData"),
            T<ConstRequestConversationData>("RequestConversationData"), T<ConstAffectionLevelData>("AffectionLevelData"),
            T<ConstAffectionRewardData>("AffectionRewardData"), T<ConstBuildingData>("BuildingData"), T<ConstBuildingLevelData>("BuildingLevelData"),
            T<ConstBackgroundData>("BackgroundData"), T<ConstVillageAvatarData>("VillageAvatarData"), T<ConstBillingItemData>("BillingItem"),
            T<ConstCardDeleteData>("CardDeleteData"), T<ConstPlayerLevelData>("PlayerLevelData"), T<ConstTalkTutorialData>("TalkTutorialData"),
            T<ConstTalkRequestData>("TalkRequestData"), T<ConstTalkStoryData>("TalkStoryData"), T<ConstTalkLotteryData>("TalkLotteryData"),
            T<ConstMapPointData>("MapPointData"), T<ConstBGMResource>("BGMResource"), T<ConstTitleLevelData>("TitleLevelData"),
            T<ConstLoginBonusData>("LoginBonusRewardData"), T<ConstWrestleRankingData>("WrestleRankingData"),
            T<ConstWrestleRankingRewardData>("WrestleRankingRewardData"), T<ConstWarFieldData>("WarFieldData"),
            T<ConstWarRankingRewardData>("WarRankingRewardData"), T<ConstWarWinStreakRewardData>("WarWinStreakRewardData"),
            T<ConstWarDailyRankingRewardData>("WarDailyRankingRewardData"), T<ConstWarDaimyoWinRewardData>("WarDaimyoWinRewardData"),
            T<ConstWarEndOccupyRewardData>("WarEndOccupyRewardData"), T<ConstWarOccupyRewardData>("WarOccupyRewardData"), T<ConstWarDaimyoData>("WarDaimyoData"),
            T<ConstSysMesData>("SysMesData"),
        };

        static readonly MethodInfo startReadCsv = typeof(ConstBaseData).GetMethod("StartReadCsv", BindingFlags.Instance | BindingFlags.NonPublic);

        // One table in DataRW's binary form (ConstBaseDataArray.GetRootData), from its CSV rows.
        public static byte[] Table<R>(string csvPath) where R : ConstBaseData, new()
        {
            startReadCsv.Invoke(new R(), null);
            var rows = new List<R>();
            string[] lines = File.Exists(csvPath) ? File.ReadAllLines(csvPath) : new string[0];
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Trim().Length == 0 || lines[i].StartsWith("#")) continue;
                var data = new DataRW(lines[i].SplitCsv(','));
                var c = new R();
                try
                {
                    if (c.ReadCsv(data) && !data.isError && c.id >= 0) rows.Add(c);
                    else Console.Error.WriteLine("GameServer: " + csvPath + "(" + (i + 1) + "): not read");
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("GameServer: " + csvPath + "(" + (i + 1) + "): " + e.Message);
                }
            }
            var array = new ConstBaseDataArray<R>();
            array.Alloc(rows.Count == 0 ? 1 : rows.Max(r => r.id) + 1);
            foreach (var r in rows) array[r.id] = r;
            array.SetupCsv();
            return array.GetRootData();
        }

        public static MasterData Build(string dir)
        {
            var zip = new MemoryStream();
            using (var s = new ZipOutputStream(zip) { IsStreamOwner = false, Password = Password })
            {
                foreach (var t in Tables)
                {
                    byte[] bytes;
                    try { bytes = t.build(Path.Combine(dir, t.name + ".csv")); }
                    catch (Exception e) { throw new InvalidDataException("GameServer: table " + t.name + ": " + e.Message, e); }
                    s.PutNextEntry(new ZipEntry(t.name) { DateTime = new DateTime(2020, 1, 1) });
                    s.Write(bytes, 0, bytes.Length);
                    s.CloseEntry();
                }
            }
            byte[] body = zip.ToArray();
            uint crc = ValueExtension.CalcCRC(body, 0u);
            var file = new byte[8 + body.Length];
            BitConverter.GetBytes(crc).CopyTo(file, 0);
            BitConverter.GetBytes(crc).CopyTo(file, 4);
            body.CopyTo(file, 8);
            return new MasterData { Bytes = file, Crc = crc };
        }
    }
}
