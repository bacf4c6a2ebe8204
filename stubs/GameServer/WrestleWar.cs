// Stand-in for the game's server: Wrestle (registration, phases, fever, matches, stew) and War (sides, lanes, chains of battles,
// riceballs, rewards). The tournament and the war in session are in data/wrestle_war.json; their dates are counted from the
// day the server starts, so the status and the phase follow the clock (WrestleStatusAt, WarStatusAt). A player's wrestle and
// war state is kept on the Player.
using System;
using System.Collections.Generic;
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
        public WarPlayerDeckData.NetworkData warDeck; // the team of the chain of battles under way (units and their hp)
        public int warStreak;                        // wins in the chain (kept for its result until the next chain)
        public byte warFp;                           // the chain was started at full power
        public System.Collections.Generic.List<WarBattleHistoryMatchDetailData.NetworkData> warMatches = new System.Collections.Generic.List<WarBattleHistoryMatchDetailData.NetworkData>();
        public DateTime stewAt, riceballAt;          // since when stew and riceballs regenerate
        public int warRewarded;                      // the last war day whose rewards were given (-1: the war's end too)
        public int wrOpponent;                       // the league row the next match is against
    }

    public class WrestleWarConf
    {
        public class Rival { public string name; public int bp; public byte ldr = 1; public int[] team = new int[0]; }   // team: its cards' CardData ids
        public class Wrestle : WrestleInfoData.NetworkData
        {
            public int startInDays = 1, regDays = 2, days = 3, grade = 4;
            public Rival[] league = new Rival[0];    // the seeded players of the player's league
        }
        public class Opponent { public uint pid; public int df; }   // a player of data/players and the difficulty of fighting it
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
                return pvp ??= DataFile<WrestleWarConf>("wrestle_war.json");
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

        // The entry's stew, regenerated to now.
        static WrestlePlayerData.NetworkData Stew(Player p)
        {
            p.wr.stew = Regen(p.wr.stew, ref p.stewAt, out p.wr.srs, StewSeconds, StewMax, DateTime.Now);
            return p.wr;
        }

        WrestlePlayerData.NetworkData WrestlePlayer(Player p)
        {
            if (p.wr != null) return Stew(p);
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
            d.did = (byte)s.did;
            Decks(p)[s.did - 1] = d;                 // the team registered is kept as the player's team did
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

        // A seeded rival's team: its cards as newly drawn ones.
        CardData.NetworkData[] RivalCards(WrestleWarConf.Rival r)
        {
            return r.team.Select((id, i) => NewCard((uint)(i + 1), id)).ToArray();
        }

        WrestleWarConf.Rival Rival(WrestleEntryPlayerData.NetworkData row) { return Pvp.wrestle.league[int.Parse(row.wrpd.uid) - 800001]; }

        // The player's league: the seeded rivals (each with its team's leader as helper) and the player, ranked by battle points
        // (the player first on a tie).
        public WrestleEntryPlayerData.NetworkData[] League(Player p)
        {
            var me = WrestlePlayer(p);
            var cards = p.gd.cd ?? new CardData.NetworkData[0];
            var rows = Pvp.wrestle.league.Select((r, i) => new WrestleEntryPlayerData.NetworkData
            {
                wrpd = new WrestlePlayerData.NetworkData { uid = (800001 + i).ToString(), name = r.name, reg = 1, grade = me.grade, bp = r.bp, tbp = r.bp },
                hc = RivalCards(r).ElementAtOrDefault(r.ldr - 1) ?? new CardData.NetworkData(),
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
        // koban by place (to the present box), and the tier up or down by the grade's lines in WrestleRankingData as the main
        // screen draws them: up within the top grade_up, down past rank max(count - grade_down, grade_remain + grade_up).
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
                var lines = Table<ConstWrestleRankingData>("WrestleRankingData").getWrestleRankingDataFromVersionAndGrade(info.rkv, start);
                if (rank <= lines.grade_up) p.wr.grade++;
                else if (league.Length > lines.grade_remain + lines.grade_up && rank > Math.Max(league.Length - lines.grade_down, lines.grade_remain + lines.grade_up)) p.wr.grade--;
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

        public const int StewMax = 20, StewSeconds = 600, RiceballMax = 8, RiceballSeconds = 1800;

        // Regeneration as the client counts it: one per `every` seconds below the cap; `rs` the seconds since the last one.
        public static short Regen(short n, ref DateTime since, out int rs, int every, int cap, DateTime now)
        {
            rs = 0;
            if (n >= cap || since == default) { since = now; return n; }
            int secs = (int)(now - since).TotalSeconds, got = secs / every;
            if (n + got >= cap) { since = now; return (short)cap; }
            since = since.AddSeconds(got * every);
            rs = secs - got * every;
            return (short)(n + got);
        }

        // The next match: the rival placed just below the player (the one above when the player is last), with its own team.
        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_WRESTLE_SETUP_DATA)]
        NetworkRecieveData GetWrestleSetupData(Request q)
        {
            var p = q.Player;
            InSession(p);
            var league = League(p);
            int me = Array.FindIndex(league, r => r.own == 1);
            var opp = league[me + 1 < league.Length ? me + 1 : Math.Max(0, me - 1)];
            p.wrOpponent = opp.wrpd.rnk;
            var rival = Rival(opp);
            return new NetworkReceiveData_GetWrestleSetupData { wrpd = Stew(p), wrid = WrestleInfo(), e_wrpd = opp.wrpd, bf = 1, wt = 0,
                e_wrdd = new WrestleDeckData.NetworkData { ldr = rival.ldr, fid = 1, cards = RivalCards(rival).Concat(new CardData.NetworkData[5]).Take(5).ToArray() } };
        }

        // A match of team pd_id against the set-up rival's team, fought as FightDeck fights (a draw when both sides stand after its
        // turns): stew 1 (power-up 3, 2 in fever). Points: 10 a win, 3 a loss or a draw, x3 powered up, x2 in fever; one match
        // fewer still required; out of fever the gauge grows by one.
        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_WRESTLE_BATTLE_RESULT)]
        NetworkRecieveData GetWrestleBattleResult(Request q)
        {
            var p = q.Player;
            var s = q.Send<NetworkSendData_GetWrestleBattleResult>();
            var w = InSession(p);
            var deck = p.gd.dd?.FirstOrDefault(d => d.did == s.pd_id) ?? throw new ServerError(E_ERROR.INVALID_DATA, "no deck " + s.pd_id);
            Stew(p);
            int cost = s.fp > 0 ? (w.fv != 0 ? 2 : 3) : 1;
            if (w.stew < cost) throw new ServerError(E_ERROR.INVALID_DATA);
            if (w.stew >= StewMax) p.stewAt = DateTime.Now;
            w.stew -= (short)cost;
            var opp = League(p).FirstOrDefault(r => r.wrpd.rnk == p.wrOpponent && r.own == 0) ?? League(p).First(r => r.own == 0);
            var rival = Rival(opp);
            var (id, dt, won, _, hp, allies) = FightDeck(p, deck, RivalCards(rival).Select(CardMaster).Select(Unit), 0, rival.ldr);
            byte res = Result(won, hp, allies);
            bool fever = w.fv != 0;
            int bp = (res == 1 ? 10 : 3) * (s.fp > 0 ? 3 : 1) * (fever ? 2 : 1);
            w.bp += bp;
            w.tbp += bp;
            if (w.bcr > 0) w.bcr--;
            if (fever && --w.fv_bt_rm <= 0) { w.fv = 0; w.fv_bt_rm = 0; }
            else if (!fever) w.fv_gg = Math.Min(FeverGaugeMax, w.fv_gg + 1);
            League(p);
            return new NetworkRecieveData_GetWrestleBattleResult { gd = PartOf(p.gd, new[] { "slf" }), res = res, bp = bp, fev = (byte)(fever ? 1 : 0), wrpd = w,
                rep = new ReportData.NetworkData { id = id, pid = p.id, dt = dt } };
        }

        // The player's war standing: riceballs regenerated, and the place in the side by war points (as the war ranking counts it).
        WarPlayerData.NetworkData WarPlayer(Player p)
        {
            var w = p.war ??= new WarPlayerData.NetworkData { rb = RiceballMax };
            w.rb = Regen(w.rb, ref p.riceballAt, out w.rbrs, RiceballSeconds, RiceballMax, DateTime.Now);
            if (w.side != 0) w.rnk = WarRanking(w.side).ToList().IndexOf(p) + 1;
            return w;
        }

        // The players of a war side by war points (the war ranking's order).
        IEnumerable<Player> WarRanking(int side) { return Players.Where(o => o.war != null && o.war.side == side).OrderByDescending(o => o.war.twp).ThenBy(o => o.id); }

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
            var info = WarInfo();
            var r = new NetworkReceiveData_GetWarData { wid = info, wpd = WarPlayer(p), wdad = WarSides(p) };
            WarRewards(p, info, r);
            return r;
        }

        RewardData.NetworkData Koban(Player p, int n)
        {
            var r = new RewardData.NetworkData { rt = (byte)RewardTypeEnum.KOBAN, num = n, src = 1 };
            p.AddPresent(r);
            return r;
        }

        // The rewards of each war day that ended since the last notice (for a player with a side, from the day of joining), to
        // the present box: the top-seven reward at 7th place or better in the side, and 5 koban a cell the side holds. At the
        // war's end: the placement reward, and the victory reward of the side holding more cells (a draw gives both sides one).
        void WarRewards(Player p, WarInfoData.NetworkData info, NetworkReceiveData_GetWarData r)
        {
            var w = WarPlayer(p);
            bool over = info.stt == (byte)WarStatus.FINISHED;
            int ended = over ? Pvp.war.days : info.ph - 1;
            if (w.side == 0 || p.warRewarded < 0) { p.warRewarded = over ? -1 : Math.Max(p.warRewarded, ended); return; }
            int dm = w.side == 1 ? info.dm_lf : info.dm_rg, cells = 0, left = 0;
            for (int i = 0; i < 18; i++) if ((info.tr_flag & (1 << i)) == 0) left++;
            cells = w.side == 1 ? left : 18 - left;
            var list = new System.Collections.Generic.List<WarPhaseRewardData.NetworkData>();
            for (int ph = p.warRewarded + 1; ph <= ended; ph++)
                list.Add(new WarPhaseRewardData.NetworkData
                {
                    wrrw = w.rnk >= 1 && w.rnk <= 7 ? new WarRankRewardData.NetworkData { rdl = new[] { Koban(p, 50) }, rnk = w.rnk, dm = dm } : null,
                    wocrw = new WarOccupyRewardData.NetworkData { rdl = new[] { Koban(p, 5 * cells) }, num = cells, dm = dm },
                });
            r.warprd = list.ToArray();
            p.warRewarded = ended;
            if (!over) return;
            int win = left > 9 ? 1 : left < 9 ? 2 : 0;
            r.warrd = new WarRewardData.NetworkData
            {
                wrrw = new WarRankRewardData.NetworkData { rdl = new[] { Koban(p, Math.Max(10, 110 - 10 * w.rnk)) }, rnk = w.rnk, dm = dm },
                wdwrw = win == 0 || win == w.side ? new WarDaimyoWinRewardData.NetworkData { rdl = new[] { Koban(p, win == 0 ? 50 : 100) }, dm = win == 0 ? 0 : dm } : null,
            };
            p.warRewarded = -1;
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
            p.warRewarded = WarInfo().ph - 1;
            return new NetworkReceiveData_WarJoinSide { wid = WarInfo(), wpd = WarPlayer(p), wdad = WarSides(p) };
        }

        // The three opponents of the lane: the players the war's data names, each with its own first team.
        WarOpponentData.NetworkData[] WarOpponents(Player p)
        {
            return Pvp.war.opponents.Select(o =>
            {
                var op = FindPlayer(o.pid);
                var team = op.gd.dd?.FirstOrDefault();
                var ids = team == null ? new uint[0] : TeamCards(team);
                var cards = ids.Select(id => id == 0 ? null : op.gd.cd.FirstOrDefault(c => c.uid == id)).ToArray();
                return new WarOpponentData.NetworkData { uid = op.id.ToString(), nm = op.gd.slf.nm, df = o.df,
                    wdd = new WarDeckData.NetworkData { ldr = team?.ldr ?? 0, fid = team?.fid ?? 1, cards = cards } };
            }).ToArray();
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

        WarPlayerDeckData.NetworkData WarDeck(Player p)
        {
            return p.warDeck ?? new WarPlayerDeckData.NetworkData { cards = Enumerable.Range(0, 5).Select(i => new WarUnitData.NetworkData()).ToArray() };
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_WAR_PREP_DATA)]
        NetworkRecieveData GetWarPrepData(Request q)
        {
            var p = q.Player;
            WarInSession();
            return new NetworkReceiveData_GetWarPrepData { wpd = WarPlayer(p), wid = WarInfo(), wpdd = WarDeck(p), wpod = WarOpponents(p), stk = p.warStreak, fp = p.warFp };
        }

        // A battle of the chain against the opponent of difficulty dif. The first one takes riceballs (1, or 3 at full power)
        // and the team pd_id at full hp. The team's standing units fight the opponent's team from the hp they have left, as
        // FightDeck fights, on the lane's weather; the replay is stored and the hp left goes on to the next battle. A win (points
        // 10 x dif, doubled at full power) goes on with the streak, a draw (both sides standing) goes on, a loss ends the chain.
        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_WAR_BATTLE_RESULT)]
        NetworkRecieveData GetWarBattleResult(Request q)
        {
            var p = q.Player;
            var s = q.Send<NetworkSendData_GetWarBattleResult>();
            WarInSession();
            var w = WarPlayer(p);
            var opp = WarOpponents(p).FirstOrDefault(o => o.df == s.dif);
            if (opp == null || (w.btls != (byte)WarBattlePlayerStatus.CONSEC_BTL_NOT_STARTED && w.btls != (byte)WarBattlePlayerStatus.IN_CONSEC_BTL))
                throw new ServerError(E_ERROR.INVALID_DATA);
            if (w.btls == (byte)WarBattlePlayerStatus.CONSEC_BTL_NOT_STARTED)
            {
                var d = p.gd.dd?.ElementAtOrDefault(s.pd_id - 1);
                int cost = s.fp > 0 ? 3 : 1;
                if (d == null || w.rb < cost) throw new ServerError(E_ERROR.INVALID_DATA);
                if (w.rb == RiceballMax) p.riceballAt = DateTime.Now;
                w.rb -= (short)cost;
                var units = new[] { d.cid1, d.cid2, d.cid3, d.cid4, d.cid5 }.Select(id => p.gd.cd.FirstOrDefault(c => id != 0 && c.uid == id)).Select(c =>
                    c == null ? new WarUnitData.NetworkData() : new WarUnitData.NetworkData { id = c.id, uid = c.uid, hp = c.max_hp, max_hp = c.max_hp }).ToArray();
                p.warDeck = new WarPlayerDeckData.NetworkData { did = s.pd_id, ldr = d.ldr, fid = d.fid, cards = units, jsid1 = d.jsid1, jsid2 = d.jsid2, jsid3 = d.jsid3, jsid4 = d.jsid4, jsid5 = d.jsid5 };
                p.warFp = s.fp;
                p.warStreak = 0;
                p.warMatches.Clear();
                w.btls = (byte)WarBattlePlayerStatus.IN_CONSEC_BTL;
            }
            var team = p.warDeck.cards.Where(u => u.hp > 0).ToList();
            var (id, dt, won, _, hp, allies) = Fight(team.Select(u => Table<ConstCardData>("CardData")[u.id]).Select((c, i) => (c.id, new[] { (int)team[i].hp, c.nAtk, c.nDef, c.nSpd, c.nVir, c.nStg })).ToList(),
                opp.wdd.cards.Where(c => c != null).Select(CardMaster).Select(Unit),
                (Pvp.war.wt_flg >> (w.ln - 1)) & 1, team.IndexOf(p.warDeck.cards[Math.Max(1, (int)p.warDeck.ldr) - 1]) + 1, Math.Max(1, (int)opp.wdd.ldr));
            for (int i = 0; i < allies; i++) team[i].hp = (short)hp[i];
            byte res = Result(won, hp, allies);
            int bp = 0;
            if (res == 1)
            {
                p.warStreak++;
                bp = 10 * s.dif * (p.warFp > 0 ? 2 : 1);
                w.twp += bp;
                if (w.ln == 1) w.pt_1 += (uint)bp; else if (w.ln == 2) w.pt_2 += (uint)bp; else w.pt_3 += (uint)bp;
            }
            else if (res == 2) w.btls = (byte)WarBattlePlayerStatus.CONSEC_BTL_ENDED;
            var ol = opp.wdd.cards.ElementAtOrDefault(Math.Max(1, (int)opp.wdd.ldr) - 1);
            p.warMatches.Add(new WarBattleHistoryMatchDetailData.NetworkData { ename = opp.nm, ldr_cid = ol?.id ?? 0, res = res });
            return new NetworkRecieveData_GetWarBattleResult { gd = PartOf(p.gd, new[] { "slf" }), res = res, bp = bp, wpd = WarPlayer(p), wpdd = p.warDeck,
                rep = new ReportData.NetworkData { id = id, pid = p.id, dt = dt } };
        }

        // The ended chain's matches and streak; the player may take a lane again.
        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_WAR_STREAK_RESULT)]
        NetworkRecieveData GetWarStreakResult(Request q)
        {
            var p = q.Player;
            WarInSession();
            var w = WarPlayer(p);
            if (w.btls != (byte)WarBattlePlayerStatus.CONSEC_BTL_ENDED) throw new ServerError(E_ERROR.INVALID_DATA);
            w.btls = (byte)WarBattlePlayerStatus.NONE;
            p.warDeck = null;
            return new NetworkReceiveData_GetWarStreakResult { gd = PartOf(p.gd, new[] { "slf" }), wid = WarInfo(), wpd = w, mtdtl = p.warMatches.ToArray(), stk = p.warStreak };
        }

        // num packs of the shop's stew or riceball command for koban, up to the cap.
        int KobanPacks(Player p, KobanCommandType cmd, int num, int held, int cap)
        {
            var row = Shop.FirstOrDefault(r => r.cid == (int)cmd);
            if (row == null || num <= 0 || held + row.num * num > cap) throw new ServerError(E_ERROR.INVALID_DATA);
            PayKoban(p.gd.slf, row.pc * num, false);
            return row.num * num;
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_WRESTLE_EXEC_KOBAN_STEW)]
        NetworkRecieveData WrestleExecKobanStew(Request q)
        {
            var p = q.Player;
            var w = InSession(p);
            int n = KobanPacks(p, KobanCommandType.WRESTLE_STEW, (int?)q.Data["num"] ?? 0, w.stew, StewMax);
            w.stew += (short)n;
            return new NetworkReceiveData_WrestleExecKobanStew { gd = PartOf(p.gd, new[] { "slf" }), wrpd = Stew(p) };
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_WAR_EXEC_KOBAN_RICEBALL)]
        NetworkRecieveData WarExecKobanRiceball(Request q)
        {
            var p = q.Player;
            var w = WarPlayer(p);
            int n = KobanPacks(p, KobanCommandType.WAR_RICEBALL, (int?)q.Data["num"] ?? 0, w.rb, RiceballMax);
            w.rb += (short)n;
            return new NetworkReceiveData_WarExecKobanRiceball { gd = PartOf(p.gd, new[] { "slf" }), wpd = WarPlayer(p) };
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_WAR_CLEAR_STREAK)]
        NetworkRecieveData WarClearStreak(Request q)
        {
            q.Player.warStreak = 0;
            return new NetworkReceiveData_WarClearStreak { gd = PartOf(q.Player.gd, new[] { "slf" }) };
        }
    }
}
