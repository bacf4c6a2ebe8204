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
        // follow (base + trainExt x expansion x 5 / 100 per level, TrainingLevelData); l_sk: the skills the new levels unlock.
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
            var learned = NewSkills(m, cur, lv).Where(x => !(c.l_sk ?? new int[0]).Contains(x)).ToArray();
            var known = (c.l_sk ?? new int[0]).Where(x => x != 0).Concat(learned).ToList();
            while (known.Count < Math.Max(26, c.l_sk?.Length ?? 0)) known.Add(0);
            c.l_sk = known.ToArray();
            c.t_lv = (short[])lv.Clone();
            return new NetworkReceiveData_LevelUp { cd = c, l_sk = learned };
        }

        // Skills a card learns as a property's stat level passes the chart's mark (SkillAcquireEnum.HIDDEN_SKILL, by the
        // skill's place 1-10 in the card's row and its level; the base's property picks the stat), as SkillChartController shows.
        IEnumerable<int> NewSkills(ConstCardData m, short[] before, short[] after)
        {
            var skills = Rows<ConstSkillData>("SkillData");
            var bases = Rows<ConstSkillBaseData>("SkillBaseData");
            for (int i = 1; i <= 10; i++)
            {
                if (m.getSkillIndex(i) <= 0 || !skills.TryGetValue(m.getSkillIndex(i), out var first) || !bases.TryGetValue(first.nSkillBaseId, out var b)) continue;
                int prop = b.nProperty - 1;
                if (prop < 0 || prop >= after.Length) continue;
                for (int level = first.nLevel; level <= 3; level++)
                {
                    var s = skills.Values.FirstOrDefault(x => x.nSkillBaseId == b.id && x.nLevel == level);
                    if (s == null || (level > first.nLevel && (b.nSkillFlag & 1) != 0) || (level == first.nLevel && s.id == m.nInitSkill)) continue;
                    int mark = SkillAcquireEnum.HIDDEN_SKILL[i - 1, level == first.nLevel ? 0 : level - 1];
                    if ((prop < before.Length ? before[prop] : 0) < mark && after[prop] >= mark) yield return s.id;
                }
            }
        }

        // Skill level-up (SkillUpMain): a skill of the target goes one level up with a trainer card holding a skill of the same
        // base. The rate (1/10000, SkillRefineProbabilityData row 1) by the skill's level: rp for zeni (the trainer alone);
        // krp for koban adds the support cards by rank and the refine trainers (rt 1-3).
        int[] SkillUpRates(Player p, uint tg, uint mt, int sk, uint[] sc, int[] rt)
        {
            var skills = Rows<ConstSkillData>("SkillData");
            var target = Card(p, tg);
            var trainer = Card(p, mt);
            if (tg == mt || !skills.TryGetValue(sk, out var skill) || !(target.sk ?? new int[0]).Contains(sk) || NextSkillLevel(sk) == 0
                || !(trainer.sk ?? new int[0]).Any(t => skills.TryGetValue(t, out var ts) && t != 0 && ts.nSkillBaseId == skill.nSkillBaseId))
                throw new ServerError(E_ERROR.INVALID_DATA, "skill level-up");
            var r = Rows<ConstSkillRefineProbabilityData>("SkillRefineProbabilityData")[1];
            int rp = ByRank(skill.nLevel, r.skill_lv_1, r.skill_lv_2, r.skill_lv_3, r.skill_lv_4, r.skill_lv_5);
            return KobanRates(p, r, rp, sc, rt);
        }

        // rp, and krp: rp plus the support cards by rank and the refine trainers (rt 1-3), each at most 10000.
        int[] KobanRates(Player p, ConstSkillRefineProbabilityData r, int rp, uint[] sc, int[] rt)
        {
            int krp = rp + (sc ?? new uint[0]).Sum(u => ByRank(CardMaster(Card(p, u)).nRank, r.support_common, r.support_uncommon, r.support_rare_,
                r.support_superrare, r.support_treasure, r.support_honor, r.support_ultrarare))
                + (rt ?? new int[0]).Sum(t => ByRank(t, r.refine_trainer_uncommon, r.refine_trainer_rare, r.refine_trainer_superrare));
            return new[] { Math.Min(10000, rp), Math.Min(10000, krp) };
        }

        int NextSkillLevel(int sk)
        {
            var skills = Rows<ConstSkillData>("SkillData");
            var s = skills[sk];
            return skills.Values.FirstOrDefault(x => x.nSkillBaseId == s.nSkillBaseId && x.nLevel == s.nLevel + 1)?.id ?? 0;
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_LV5REFINEPROB)]
        NetworkRecieveData GetLv5RefineProb(Request q)
        {
            var s = q.Send<NetworkSendData_GetRefineProb>();
            var r = SkillUpRates(q.Player, s.tg, s.mt, s.sk, s.sc, s.rt);
            return new NetworkReceiveData_GetRefineProb { rp = r[0], krp = r[1] };
        }

        // The trainer card (and with koban the support cards and refine trainers) are spent, and the zeni (TrainingCostData
        // row 2 by the trainer's rank) or koban (command 3); the server draws success at the rate.
        [Protocol(E_PROTOCOL.E_PROTOCOL_SKILL_LEVELUP)]
        NetworkRecieveData SkillLevelUp(Request q)
        {
            var s = q.Send<NetworkSendData_SkillLevelTransfer>();
            return SpendForSkill(q.Player, s, SkillUpRates(q.Player, s.tg, s.mt, s.sk, s.kb != 0 ? s.sc : null, s.kb != 0 ? s.rt : null), 2, 3, target =>
            {
                int next = NextSkillLevel(s.sk);
                target.sk = target.sk.Select(x => x == s.sk ? next : x).ToArray();
                if (target.l_sk != null) target.l_sk = target.l_sk.Select(x => x == s.sk ? next : x).ToArray();
            });
        }

        // Spends the trainer card (and with koban the support cards and refine trainers) and the zeni (TrainingCostData row
        // costRow by the trainer's rank) or koban (command kobanCommand); the server draws success at the rate.
        NetworkRecieveData SpendForSkill(Player p, NetworkSendData_SkillLevelTransfer s, int[] rates, int costRow, int kobanCommand, Action<CardData.NetworkData> success)
        {
            bool koban = s.kb != 0;
            var sc = koban ? s.sc ?? new uint[0] : new uint[0];
            var rt = koban ? s.rt ?? new int[0] : new int[0];
            var spent = sc.Append(s.mt).ToArray();
            if (spent.Distinct().Count() != spent.Length || spent.Select(u => Card(p, u)).Any(c => c.uid == s.tg || c.is_protect || c.is_act || InTeam(p, c.uid) || c.uid == p.gd.slf.hid))
                throw new ServerError(E_ERROR.INVALID_DATA, "material not free");
            var rtd = p.gd.rtd ?? new int[3];
            if (rt.GroupBy(t => t).Any(g => g.Key < 1 || g.Key > rtd.Length || rtd[g.Key - 1] < g.Count())) throw new ServerError(E_ERROR.INVALID_DATA, "refine trainer");
            var c = Rows<ConstTrainingCostData>("TrainingCostData")[costRow];
            int price = koban ? ConfInt("KOBAN_COMMAND_" + kobanCommand, KobanPrice(kobanCommand))
                : ByRank(CardMaster(Card(p, s.mt)).nRank, c.rank_1_cost, c.rank_2_cost, c.rank_3_cost, c.rank_4_cost, c.rank_5_cost, c.rank_6_cost, c.rank_7_cost);
            if ((koban ? p.gd.slf.kb : p.gd.slf.zn) < price) throw new ServerError(E_ERROR.INVALID_DATA, koban ? "koban" : "zeni");
            if (koban) PayKoban(p.gd.slf, price, false);
            else p.gd.slf.zn -= price;
            foreach (var t in rt) rtd[t - 1]--;
            p.gd.rtd = rtd;
            bool ok = random.Next(10000) < rates[koban ? 1 : 0];
            if (ok) success(Card(p, s.tg));
            p.gd.cd = OwnedCards(p).Where(x => !spent.Contains(x.uid)).ToArray();
            return new NetworkReceiveData_SkillLevelTransfer { sc = (byte)(ok ? 1 : 0), gd = new GameData.NetworkData { slf = p.gd.slf, cd = p.gd.cd, rtd = rtd } };
        }

        // Skill transfer (SkillTransferMain): the trainer's skill sk goes into the target's slot idx (1-3, empty or
        // overwritten) if the skill base allows the target's job, military type and property. Rate: prop_same or prop_diff
        // (the skill's property against the target's); krp adds support cards and refine trainers as for a level-up.
        int[] TransferRates(Player p, uint tg, uint mt, int sk, uint[] sc, int[] rt)
        {
            var target = Card(p, tg);
            var trainer = Card(p, mt);
            if (tg == mt || sk == 0 || !(trainer.sk ?? new int[0]).Contains(sk) || (target.sk ?? new int[0]).Contains(sk) || !Rows<ConstSkillData>("SkillData").TryGetValue(sk, out var skill))
                throw new ServerError(E_ERROR.INVALID_DATA, "skill transfer");
            var b = Rows<ConstSkillBaseData>("SkillBaseData")[skill.nSkillBaseId];
            var m = CardMaster(target);
            var cb = Rows<ConstCardBaseData>("CardBaseData")[m.nCardBaseId];
            if ((b.nReinforceJob > 0 && b.nReinforceJob != cb.nJob + 1) || (b.nReinforceMilitary & (1 << cb.nMilType)) == 0 || (b.nReinforceProperty & (1 << m.nProperty)) == 0)
                throw new ServerError(E_ERROR.INVALID_DATA, "skill transfer condition");
            var r = Rows<ConstSkillRefineProbabilityData>("SkillRefineProbabilityData")[1];
            int rp = b.nProperty == m.nProperty + 1 ? r.prop_same : r.prop_diff;
            return KobanRates(p, r, rp, sc, rt);
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_GETREFINEPROB)]
        NetworkRecieveData GetRefineProb(Request q)
        {
            var s = q.Send<NetworkSendData_GetRefineProb>();
            var r = TransferRates(q.Player, s.tg, s.mt, s.sk, s.sc, s.rt);
            return new NetworkReceiveData_GetRefineProb { rp = r[0], krp = r[1] };
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_SKILL_COINTRANS)]
        NetworkRecieveData SkillTransfer(Request q)
        {
            var s = q.Send<NetworkSendData_SkillLevelTransfer>();
            if (s.idx < 1 || s.idx > 3) throw new ServerError(E_ERROR.INVALID_DATA, "slot");
            return SpendForSkill(q.Player, s, TransferRates(q.Player, s.tg, s.mt, s.sk, s.kb != 0 ? s.sc : null, s.kb != 0 ? s.rt : null), 3, 4, target =>
            {
                target.sk[s.idx - 1] = s.sk;
                if (target.l_sk != null && !target.l_sk.Contains(s.sk) && Array.IndexOf(target.l_sk, 0) >= 0) target.l_sk[Array.IndexOf(target.l_sk, 0)] = s.sk;
            });
        }

        // Learning: each slot's new skill (0: unchanged) is one the card has learned (l_sk); no two slots hold skills of one base
        // (SkillData); o_sk must be the slots as they are. Not while the card is out.
        [Protocol(E_PROTOCOL.E_PROTOCOL_LEARNSKILL)]
        NetworkRecieveData LearnSkill(Request q)
        {
            var s = q.Send<NetworkSendData_LearnSkill>();
            var c = Card(q.Player, s.target);
            var skills = Rows<ConstSkillData>("SkillData");
            var next = Enumerable.Range(0, 3).Select(i => s.n_sk != null && i < s.n_sk.Length && s.n_sk[i] != 0 ? s.n_sk[i] : c.sk[i]).ToArray();
            var bases = next.Where(x => x != 0).Select(x => skills.TryGetValue(x, out var k) ? k.nSkillBaseId : -x).ToList();
            if (c.is_act || s.o_sk == null || !s.o_sk.Take(3).SequenceEqual(c.sk.Take(3)) || bases.Distinct().Count() != bases.Count
                || next.Where((x, i) => x != c.sk[i]).Any(x => !(c.l_sk ?? new int[0]).Contains(x)))
                throw new ServerError(E_ERROR.INVALID_DATA, "learn skill");
            c.sk = next;
            return new NetworkReceiveData_LearnSkill { cd = c };
        }

        // Reordering: the same skills in a new order. Not while the card is out.
        [Protocol(E_PROTOCOL.E_PROTOCOL_DO_SKILL_SWAP)]
        NetworkRecieveData DoSkillSwap(Request q)
        {
            var s = q.Send<NetworkSendData_DoSkillSwap>();
            var c = Card(q.Player, s.uid);
            if (c.is_act || s.sk == null || s.sk.Length != 3 || !s.sk.OrderBy(x => x).SequenceEqual(c.sk.Take(3).OrderBy(x => x)))
                throw new ServerError(E_ERROR.INVALID_DATA, "skill order");
            c.sk = (int[])s.sk.Clone();
            return new NetworkReceiveData_DoSkillSwap { cd = c };
        }
    }
}
