// Stand-in for the game's server: Wrestle (registration, phases) and War (sides, lanes, opponents). The tournament and the
// war in session are in data/wrestle_war.json; their dates are counted from the day the server starts, so the status and
// the phase follow the clock (WrestleStatusAt, WarStatusAt). A player's wrestle and war state is kept on the Player.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace GameServer
{
    public partial class Player
    {
        public WrestlePlayerData.NetworkData wr;     // wrestle entry (null: never registered)
        public WrestleDeckData.NetworkData wrdd;     // the registered deck
        public int wrRewarded;                       // the last phase whose reward was given
        public WarPlayerData.NetworkData war;        // war standing (side 0: neutral)
    }

    public class WrestleWarConf
    {
        public class Rival { public string name; public int bp; }
        public class Wrestle : WrestleInfoData.NetworkData
        {
            public int startInDays = 1, regDays = 2, days = 3, grade = 4, promote = 2, demoteAfter = 6;
            public Rival[] league = new Rival[0];    // the seeded players of the player's league
        }
        public class Opponent { public string nm; public int df; }
        public class War : WarInfoData.NetworkData
        {
            public int startInDays, days = 3;
            public WarDaimyoData.NetworkData[] sides = new WarDaimyoData.NetworkData[0];
            public Opponent[] opponents = new Opponent[0];
        }
        public Wrestle wrestle = new Wrestle();
        public War war = new War();
    }

    public partial class Server
    {
        WrestleWarConf pvp;
        public WrestleWarConf Pvp
        {
            get
            {
                var path = Path.Combine(DataDir, "wrestle_war.json");
                return pvp ??= File.Exists(path) ? JsonConvert.DeserializeObject<WrestleWarConf>(File.ReadAllText(path)) : new WrestleWarConf();
            }
        }

        // The first day of the tournament and of the war (midnight); tests move them to reach another status or phase.
        DateTime? wrestleStart, warStart;
        public DateTime WrestleStart { get { return wrestleStart ??= DateTime.Today.AddDays(Pvp.wrestle.startInDays); } set { wrestleStart = value; } }
        public DateTime WarStart { get { return warStart ??= DateTime.Today.AddDays(Pvp.war.startInDays); } set { warStart = value; } }

        // Registration opens regDays before the first day; each phase is one day.
        public static (WrestleStatus, WrestlePhase) WrestleStatusAt(DateTime start, int regDays, int days, DateTime now)
        {
            if (now < start.AddDays(-regDays)) return (WrestleStatus.PREPARATION, WrestlePhase.PHASE_PREREGISTRATION);
            if (now < start) return (WrestleStatus.PREREGISTRATION, WrestlePhase.PHASE_PREREGISTRATION);
            if (now >= start.AddDays(days)) return (WrestleStatus.FINISHED, WrestlePhase.PHASE_FINAL_DAY);
            return (WrestleStatus.IN_SESSION, (WrestlePhase)Math.Min(3, (int)(now - start).TotalDays + 1));
        }

        // Each war day: 23 hours of battle, then an hour of rest (a status past IN_SESSION that is not FINISHED).
        public static (WarStatus, int) WarStatusAt(DateTime start, int days, DateTime now)
        {
            if (now < start) return (WarStatus.PREPARATION, 0);
            if (now >= start.AddDays(days)) return (WarStatus.FINISHED, days);
            var into = now - start;
            int phase = (int)into.TotalDays + 1;
            return (into.TotalHours - 24 * (phase - 1) >= 23 ? WarStatus.FINISHED + 1 : WarStatus.IN_SESSION, phase);
        }

        public WrestleInfoData.NetworkData WrestleInfo()
        {
            var c = Pvp.wrestle;
            var (status, phase) = WrestleStatusAt(WrestleStart, c.regDays, c.days, DateTime.Now);
            return new WrestleInfoData.NetworkData { id = c.id, th = c.th, sub_th = c.sub_th, rrwv = c.rrwv, rkv = c.rkv, rwc = c.rwc, bnr = c.bnr, btn = c.btn,
                reg_st = WrestleStart.AddDays(-c.regDays).ToString(DateFormat), reg_ed = WrestleStart.ToString(DateFormat),
                st = WrestleStart.ToString(DateFormat), ed = WrestleStart.AddDays(c.days).ToString(DateFormat), stt = (byte)status, ph = (byte)phase };
        }

        public WarInfoData.NetworkData WarInfo()
        {
            var c = Pvp.war;
            var (status, phase) = WarStatusAt(WarStart, c.days, DateTime.Now);
            return new WarInfoData.NetworkData { id = c.id, dm_lf = c.dm_lf, dm_rg = c.dm_rg, mpid = c.mpid, tr_flag = c.tr_flag, wt_flg = c.wt_flg,
                srwv = c.srwv, drrwv = c.drrwv, trrwv = c.trrwv, dwrwv = c.dwrwv, trwv = c.trwv, lfrwv = c.lfrwv, rwc = c.rwc, bnr = c.bnr,
                st = WarStart.ToString(DateFormat), ed = WarStart.AddDays(c.days).ToString(DateFormat), stt = (byte)status, ph = (byte)phase };
        }

        // The phase ids CheckHome gives for the Home banners: -1 none, 0 registration, else the day.
        public int WrestleHomePhase()
        {
            var i = WrestleInfo();
            return i.stt == (byte)WrestleStatus.PREREGISTRATION ? 0 : i.stt == (byte)WrestleStatus.IN_SESSION ? i.ph : -1;
        }

        public int WarHomePhase()
        {
            var i = WarInfo();
            return i.stt == (byte)WarStatus.PREPARATION || i.stt == (byte)WarStatus.INVALID ? 0 : i.ph;
        }

        WrestlePlayerData.NetworkData WrestlePlayer(Player p)
        {
            return p.wr ?? new WrestlePlayerData.NetworkData { uid = p.id.ToString(), name = p.gd.slf?.nm ?? string.Empty, grade = (byte)Pvp.wrestle.grade, stew = 20, fv_rm = 2 };
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_WRESTLE_REGIST_DATA)]
        NetworkRecieveData GetWrestleRegistData(Request q)
        {
            var p = q.Player;
            return new NetworkReceiveData_GetWrestleRegistData { wrid = WrestleInfo(), wrpd = WrestlePlayer(p), wrdd = p.wrdd, gd = p.gd };
        }

        // Entering with a deck of the player's: registered for the first phase still to come (or today's when in session).
        [Protocol(E_PROTOCOL.E_PROTOCOL_WRESTLE_REGISTER)]
        NetworkRecieveData WrestleRegister(Request q)
        {
            var p = q.Player;
            var s = q.Send<NetworkSendData_WrestleRegister>();
            var info = WrestleInfo();
            if (info.stt != (byte)WrestleStatus.PREREGISTRATION && info.stt != (byte)WrestleStatus.IN_SESSION) throw new ServerError(E_ERROR.WRESTLE_NO_MORE_REGISTRATION);
            var d = s.dd;
            var ids = new[] { d.cid1, d.cid2, d.cid3, d.cid4, d.cid5 };
            var cards = ids.Select(id => id == 0 ? null : p.gd.cd.FirstOrDefault(c => c.uid == id)).ToArray();
            if (cards.Count(c => c != null) == 0) throw new ServerError(E_ERROR.SYSTEM_ERROR);
            p.wrdd = new WrestleDeckData.NetworkData { ldr = d.ldr, fid = d.fid, cards = cards, jsid1 = d.jsid1, jsid2 = d.jsid2, jsid3 = d.jsid3, jsid4 = d.jsid4, jsid5 = d.jsid5 };
            p.wr = WrestlePlayer(p);
            p.wr.reg = 1;
            p.wr.reg_ph |= (byte)(1 << (Math.Max(1, (int)info.ph) - 1));
            return new NetworkReceiveData_WrestleRegister { gd = p.gd, wrpd = p.wr, wrdd = p.wrdd };
        }

        // Opting in or out of the next day (the day after today's phase; the first day during registration).
        [Protocol(E_PROTOCOL.E_PROTOCOL_WRESTLE_REGISTER_PHASE)]
        NetworkRecieveData WrestleRegisterPhase(Request q)
        {
            var p = q.Player;
            if (p.wr == null || p.wr.reg == 0) throw new ServerError(E_ERROR.WRESTLE_NOT_REGISTERED);
            bool reg = (int?)q.Data["reg"] > 0;
            var info = WrestleInfo();
            int next = info.stt == (byte)WrestleStatus.IN_SESSION ? Math.Min(3, info.ph + 1) : 1;
            if (reg) p.wr.reg_ph |= (byte)(1 << (next - 1));
            else p.wr.reg_ph &= (byte)~(1 << (next - 1));
            if (reg && info.stt == (byte)WrestleStatus.IN_SESSION) p.wr.reg_ph |= (byte)(1 << (info.ph - 1));
            return new NetworkReceiveData_WrestleRegisterPhase { wrpd = p.wr };
        }

        // The player's league: the seeded rivals and the player, ranked by battle points (the player first on a tie).
        public WrestleEntryPlayerData.NetworkData[] League(Player p)
        {
            var me = WrestlePlayer(p);
            var cards = p.gd.cd ?? new CardData.NetworkData[0];
            var rows = Pvp.wrestle.league.Select((r, i) => new WrestleEntryPlayerData.NetworkData
            {
                wrpd = new WrestlePlayerData.NetworkData { uid = (800001 + i).ToString(), name = r.name, reg = 1, grade = me.grade, bp = r.bp, tbp = r.bp },
                hc = cards.Length == 0 ? new CardData.NetworkData() : cards[i % cards.Length],
            }).ToList();
            var helper = cards.FirstOrDefault(c => c.is_helper) ?? cards.FirstOrDefault() ?? new CardData.NetworkData();
            rows.Add(new WrestleEntryPlayerData.NetworkData { wrpd = me, hc = helper, own = 1 });
            rows = rows.OrderByDescending(r => r.wrpd.bp).ThenBy(r => r.own == 1 ? 0 : 1).ToList();
            for (int i = 0; i < rows.Count; i++) rows[i].wrpd.rnk = i + 1;
            return rows.ToArray();
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_WRESTLE_ENTRY_DATA)]
        NetworkRecieveData GetWrestleEntryData(Request q)
        {
            var p = q.Player;
            var info = WrestleInfo();
            if (p.wr == null || p.wr.reg == 0 || (info.stt == (byte)WrestleStatus.IN_SESSION && (p.wr.reg_ph & (1 << (info.ph - 1))) == 0))
                throw new ServerError(E_ERROR.WRESTLE_NOT_REGISTERED);
            var rewards = PhaseRewards(p, info);
            var league = League(p);
            return new NetworkReceiveData_GetWrestleEntryData { wrepd = league, wrid = info, wrpd = p.wr, cnt = league.Length, gd = p.gd, wrrd = rewards };
        }

        // The rewards of each phase that ended since the last notice and in which the player took part: the place in the league,
        // koban by place (to the present box), and the tier up or down by the league's lines (ConstWrestleRankingData rules).
        PhaseRewardData.NetworkData[] PhaseRewards(Player p, WrestleInfoData.NetworkData info)
        {
            int ended = info.stt == (byte)WrestleStatus.FINISHED ? 3 : info.stt == (byte)WrestleStatus.IN_SESSION ? info.ph - 1 : 0;
            var list = new System.Collections.Generic.List<PhaseRewardData.NetworkData>();
            for (int ph = p.wrRewarded + 1; ph <= ended; ph++)
            {
                if ((p.wr.reg_ph & (1 << (ph - 1))) == 0) continue;
                var league = League(p);
                int rank = p.wr.rnk, start = p.wr.grade;
                var reward = new RewardData.NetworkData { rt = (byte)RewardTypeEnum.KOBAN, num = 10 * (league.Length + 1 - rank), src = 1 };
                p.AddPresent(reward);
                if (rank <= Pvp.wrestle.promote) p.wr.grade++;
                else if (rank > Pvp.wrestle.demoteAfter) p.wr.grade--;
                list.Add(new PhaseRewardData.NetworkData { rdl = new[] { reward }, st_gr = start, ed_gr = p.wr.grade, rnk = rank });
            }
            p.wrRewarded = Math.Max(p.wrRewarded, ended);
            return list.ToArray();
        }

        public const int FeverGaugeMax = 20, FeverBattles = 3, FeverCommand = 23;

        WrestlePlayerData.NetworkData InSession(Player p)
        {
            if (WrestleInfo().stt != (byte)WrestleStatus.IN_SESSION) throw new ServerError(E_ERROR.WRESTLE_UPDATING);
            if (p.wr == null || p.wr.reg == 0) throw new ServerError(E_ERROR.WRESTLE_NOT_REGISTERED);
            return p.wr;
        }

        // Koban buy the whole fever gauge (command 23's price), while not in fever and with fevers left.
        [Protocol(E_PROTOCOL.E_PROTOCOL_WRESTLE_EXEC_KOBAN_FEVER)]
        NetworkRecieveData WrestleExecKobanFever(Request q)
        {
            var p = q.Player;
            var w = InSession(p);
            if (w.fv != 0 || w.fv_rm == 0 || w.fv_gg >= FeverGaugeMax) throw new ServerError(E_ERROR.INVALID_DATA);
            PayKoban(p.gd.slf, ConfInt("KOBAN_COMMAND_" + FeverCommand, KobanPrice(FeverCommand)), false);
            w.fv_gg = FeverGaugeMax;
            return new NetworkReceiveData_WrestleExecKobanFever { gd = PartOf(p.gd, new[] { "slf" }), wrpd = w };
        }

        // A full gauge starts fever: a fever used, FeverBattles battles in fever, the gauge empties.
        [Protocol(E_PROTOCOL.E_PROTOCOL_START_WRESTLE_FEVER)]
        NetworkRecieveData StartWrestleFever(Request q)
        {
            var w = InSession(q.Player);
            if (w.fv != 0 || w.fv_rm == 0 || w.fv_gg < FeverGaugeMax) throw new ServerError(E_ERROR.INVALID_DATA);
            w.fv = 1;
            w.fv_rm--;
            w.fv_bt_rm = FeverBattles;
            w.fv_gg = 0;
            return new NetworkReceiveData_StartWrestleFever { wrpd = w };
        }

        WarPlayerData.NetworkData WarPlayer(Player p) { return p.war ??= new WarPlayerData.NetworkData { rb = 8 }; }

        // The two camps, the player counted in the side and lane taken.
        WarDaimyoData.NetworkData[] WarSides(Player p)
        {
            var w = WarPlayer(p);
            return Pvp.war.sides.Select(s =>
            {
                var c = JsonConvert.DeserializeObject<WarDaimyoData.NetworkData>(JsonConvert.SerializeObject(s));
                if (w.side == s.side)
                {
                    c.cnt_t = s.cnt_1 + s.cnt_2 + s.cnt_3 + 1;
                    if (w.ln == 1) c.cnt_1++; else if (w.ln == 2) c.cnt_2++; else if (w.ln == 3) c.cnt_3++;
                }
                else c.cnt_t = s.cnt_1 + s.cnt_2 + s.cnt_3;
                return c;
            }).ToArray();
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_WAR_DATA)]
        NetworkRecieveData GetWarData(Request q)
        {
            var p = q.Player;
            return new NetworkReceiveData_GetWarData { wid = WarInfo(), wpd = WarPlayer(p), wdad = WarSides(p) };
        }

        void WarInSession()
        {
            if (WarInfo().stt != (byte)WarStatus.IN_SESSION) throw new ServerError(E_ERROR.WAR_NOT_IN_SESSION);
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_JOIN_WAR_SIDE)]
        NetworkRecieveData WarJoinSide(Request q)
        {
            var p = q.Player;
            int side = (int?)q.Data["side"] ?? 0;
            WarInSession();
            var w = WarPlayer(p);
            if (w.side != 0) throw new ServerError(E_ERROR.WAR_PLAYER_ALREADY_IN_SIDE);
            if (side != 1 && side != 2) throw new ServerError(E_ERROR.SYSTEM_ERROR);
            w.side = (byte)side;
            w.rnk = Players.Count(o => o.war != null && o.war.side != 0);
            return new NetworkReceiveData_WarJoinSide { wid = WarInfo(), wpd = w, wdad = WarSides(p) };
        }

        // The three opponents of the lane (their decks: the NPC-like copies of the player's team).
        WarOpponentData.NetworkData[] WarOpponents(Player p)
        {
            var team = p.gd.dd?.FirstOrDefault();
            var ids = team == null ? new uint[0] : new[] { team.cid1, team.cid2, team.cid3, team.cid4, team.cid5 };
            var cards = ids.Select(id => id == 0 ? null : p.gd.cd.FirstOrDefault(c => c.uid == id)).ToArray();
            return Pvp.war.opponents.Select((o, i) => new WarOpponentData.NetworkData { uid = (900001 + i).ToString(), nm = o.nm, df = o.df,
                wdd = new WarDeckData.NetworkData { ldr = team?.ldr ?? 0, fid = team?.fid ?? 1, cards = cards } }).ToArray();
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_JOIN_WAR_LANE)]
        NetworkRecieveData WarJoinLane(Request q)
        {
            var p = q.Player;
            int lane = (int?)q.Data["lane"] ?? 0;
            WarInSession();
            var w = WarPlayer(p);
            if (w.side == 0 || lane < 1 || lane > 3) throw new ServerError(E_ERROR.SYSTEM_ERROR);
            if (w.btls != (byte)WarBattlePlayerStatus.NONE) throw new ServerError(E_ERROR.WAR_PLAYER_ALREADY_IN_LANE);
            w.ln = (byte)lane;
            w.btls = (byte)WarBattlePlayerStatus.CONSEC_BTL_NOT_STARTED;
            return new NetworkReceiveData_WarJoinLane { wid = WarInfo(), wpd = w, wpod = WarOpponents(p) };
        }
    }
}
