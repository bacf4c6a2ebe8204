// Stand-in for the game's server: training a card for exp (material cards and trainers for zeni) and allocating its stat points.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        public const int MaxTrainingMaterials = 20, MaxCardLevel = 100, MaxStatLevel = 20;

        static int ByRank(int rank, params int[] byRank) { return rank >= 1 && rank <= byRank.Length ? byRank[rank - 1] : 0; }

        int TrainingCost(int rank)
        {
            return Rows<ConstTrainingCostData>("TrainingCostData").TryGetValue(1, out var c)
                ? ByRank(rank, c.rank_1_cost, c.rank_2_cost, c.rank_3_cost, c.rank_4_cost, c.rank_5_cost, c.rank_6_cost, c.rank_7_cost) : 0;
        }

        // Exp a material gives (TrainingExpAddData row 1 a card, row 2 a trainer of another property, row 3 of the target's), by its rank.
        int ExpAdd(int row, int rank)
        {
            return Rows<ConstTrainingExpAddData>("TrainingExpAddData").TryGetValue(row, out var e)
                ? ByRank(rank, e.rank_1_exp_add, e.rank_2_exp_add, e.rank_3_exp_add, e.rank_4_exp_add, e.rank_5_exp_add, e.rank_6_exp_add, e.rank_7_exp_add) : 0;
        }

        // Total exp needed to reach a level (TrainingExpData: exp for each level by rank).
        public int ExpToLevel(int rank, int level)
        {
            var rows = Rows<ConstTrainingExpData>("TrainingExpData");
            int exp = 0;
            for (int i = 1; i <= Math.Min(level, MaxCardLevel); i++)
                if (rows.TryGetValue(i, out var e)) exp += ByRank(rank, e.rank_1_exp, e.rank_2_exp, e.rank_3_exp, e.rank_4_exp, e.rank_5_exp, e.rank_6_exp, e.rank_7_exp);
            return exp;
        }

        // The target gains the materials' exp and the levels it covers; the materials, trainers and zeni are spent.
        // Materials must be the player's free cards (not the target, locked, teamed, out or the helper).
        [Protocol(E_PROTOCOL.E_PROTOCOL_CATION_TRAINING)]
        NetworkRecieveData CationTraining(Request q)
        {
            var s = q.Send<NetworkSendData_CationTraining>();
            var p = q.Player;
            var cards = s.materials ?? new uint[0];
            var trainers = s.trainers ?? new int[0];
            var target = Card(p, s.target);
            if (cards.Length + trainers.Length == 0 || cards.Length + trainers.Length > MaxTrainingMaterials || cards.Distinct().Count() != cards.Length)
                throw new ServerError(E_ERROR.INVALID_DATA, "material count");
            var used = cards.Select(u => Card(p, u)).ToList();
            if (used.Any(c => c.uid == target.uid || c.is_protect || c.is_act || InTeam(p, c.uid) || c.uid == p.gd.slf.hid))
                throw new ServerError(E_ERROR.INVALID_DATA, "material not free");
            var td = p.gd.td ?? new int[25];
            var trainerRows = Rows<ConstTrainerData>("TrainerData");
            foreach (var g in trainers.GroupBy(t => t))
                if (g.Key < 1 || g.Key > td.Length || td[g.Key - 1] < g.Count() || !trainerRows.ContainsKey(g.Key)) throw new ServerError(E_ERROR.INVALID_DATA, "trainer " + g.Key);
            var m = CardMaster(target);
            if (target.tl_lim >= MaxCardLevel || target.is_act) throw new ServerError(E_ERROR.INVALID_DATA, "target");
            int cost = used.Sum(c => TrainingCost(CardMaster(c).nRank)) + trainers.Sum(t => TrainingCost(trainerRows[t].rank));
            if (p.gd.slf.zn < cost) throw new ServerError(E_ERROR.INVALID_DATA, "zeni");
            int exp = used.Sum(c => ExpAdd(1, CardMaster(c).nRank)) + trainers.Sum(t => ExpAdd(trainerRows[t].prop == m.nProperty ? 3 : 2, trainerRows[t].rank));
            target.exp = Math.Min(target.exp + exp, ExpToLevel(m.nRank, MaxCardLevel));
            while (target.tl_lim < MaxCardLevel && target.exp >= ExpToLevel(m.nRank, target.tl_lim + 1)) target.tl_lim++;
            foreach (var t in trainers) td[t - 1]--;
            p.gd.td = td;
            p.gd.slf.zn -= cost;
            p.gd.cd = OwnedCards(p).Where(c => !cards.Contains(c.uid)).ToArray();
            return new NetworkReceiveData_CationTraining { scT = 1, gd = new GameData.NetworkData { slf = p.gd.slf, cd = p.gd.cd, td = td } };
        }

        // Stat points: each stat level 0 to 20 and not below the current one, their total within the card's level; the stats
        // follow (base + trainExt x expansion x 5 / 100 per level, TrainingLevelData).
        [Protocol(E_PROTOCOL.E_PROTOCOL_LEVELUP)]
        NetworkRecieveData LevelUp(Request q)
        {
            var s = q.Send<NetworkSendData_LevelUp>();
            var c = Card(q.Player, s.target);
            var lv = s.lvCnt;
            var cur = c.t_lv ?? new short[5];
            if (lv == null || lv.Length != 5 || Enumerable.Range(0, 5).Any(i => lv[i] < 0 || lv[i] > MaxStatLevel || lv[i] < (i < cur.Length ? cur[i] : 0)) || lv.Sum(x => x) > c.tl_lim)
                throw new ServerError(E_ERROR.INVALID_DATA, "stat levels");
            var m = CardMaster(c);
            var levels = Rows<ConstTrainingLevelData>("TrainingLevelData").Values;
            c.param = new int[5];
            for (int i = 0; i < 5; i++)
            {
                long add = 0;
                for (int l = 1; l <= lv[i]; l++)
                    add += (long)m.getParamTrainExtValue((CardParameter)i) * (levels.FirstOrDefault(t => t.parameter == i + 1 && t.level == l)?.expansion ?? 0) * 5;
                c.param[i] = m.getParamValue((CardParameter)i) + (int)(add / 100);
            }
            c.t_lv = (short[])lv.Clone();
            return new NetworkReceiveData_LevelUp { cd = c, l_sk = new int[0] };
        }
    }
}
