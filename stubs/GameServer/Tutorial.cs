// Stand-in for the game's server: the tutorial (name registration, the first three cards, the request battle against the
// bandits, the tutorial dungeon's state and its lesson's group battle, the end) and the first-visit guides (tut_f bit scid - 1).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Player
    {
        public ReportData.NetworkData tutorialReport;   // the request battle's report (its replay is shown until the request is cleared)
    }

    public partial class Server
    {
        // The name of a new player (tutorial INIT -> REGISTERED). err 1: no name.
        [Protocol(E_PROTOCOL.E_PROTOCOL_REGIST_PLAYER)]
        NetworkRecieveData PlayerNameRegist(Request q)
        {
            var s = q.Send<NetworkSendData_PlayerNameRegist>();
            var slf = q.Player.gd.slf;
            if (string.IsNullOrWhiteSpace(s.name)) return new NetworkReceiveData_PlayerNameRegist { err = 1 };
            slf.nm = s.name;
            if (slf.ppt < (int)TutorialState.REGISTERED) slf.ppt = (int)TutorialState.REGISTERED;
            q.Player.more["cmt"] = s.cmt;
            return new NetworkReceiveData_PlayerNameRegist { gd = PartOf(q.Player.gd, new[] { "slf" }) };
        }

        // Keeps the tutorial draw's cards (LOTTERY_CARDS -> CARDS_CONFIRMED). err 1: nothing drawn yet.
        [Protocol(E_PROTOCOL.E_PROTOCOL_CONFIRM_CARDS)]
        NetworkRecieveData ConfirmCards(Request q)
        {
            var p = q.Player;
            if (p.gd.slf.ppt != (int)TutorialState.LOTTERY_CARDS) return new NetworkReceiveData_ConfirmCards { err = 1 };
            p.gd.slf.ppt = (int)TutorialState.CARDS_CONFIRMED;
            // the five decks: the three cards are the first, the first of them its leader
            var uids = p.tutorialCards.Concat(new uint[5]).ToArray();
            p.gd.dd = Enumerable.Range(1, 5).Select(i => new DeckData.NetworkData { did = (byte)i, ldr = 1, fid = (byte)i }).ToArray();
            p.gd.dd[0].cid1 = uids[0];
            p.gd.dd[0].cid2 = uids[1];
            p.gd.dd[0].cid3 = uids[2];
            p.tutorialCards = null;
            return new NetworkReceiveData_ConfirmCards { gd = PartOf(p.gd, new[] { "slf", "dd" }) };
        }

        // Where a tutorial resumes: the cards of the draw not yet confirmed, the request battle's report.
        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_TUTORIAL_PROGRESS)]
        NetworkRecieveData PlayerTutorialData(Request q)
        {
            var p = q.Player;
            var r = new NetworkReceiveData_PlayerTutorialData { rep = p.tutorialReport };
            if (p.tutorialCards != null) r.cid = p.tutorialCards.Select(u => p.gd.cd.First(c => c.uid == u).id).ToList();
            return r;
        }

        // The tutorial's request battle (deck 1 against the bandits of NpcCardData 1-3; CARDS_CONFIRMED -> REQUEST_BATTLE),
        // fought here and shown as a replay. Other daimyo battles: DaimyoBattle (Events.cs).
        [Protocol(E_PROTOCOL.E_PROTOCOL_GETDAIMYOBATTLERESULTDATA)]
        NetworkRecieveData GetDaimyoBattleResultData(Request q)
        {
            var s = q.Send<NetworkSendData_GetDaimyoBattleResultData>();
            var p = q.Player;
            if (s.rd_id != 0) return DaimyoBattle(p, s);
            if (p.gd.slf.ppt != (int)TutorialState.CARDS_CONFIRMED) throw new ServerError(E_ERROR.INVALID_DATA, "no such battle");
            var deck = p.gd.dd.First(d => d.did == s.pd_id);
            var (id, dt, won, units, hp, allies) = FightDeck(p, deck, Enumerable.Range(1, 3).Select(i => Table<ConstNpcCardData>("NpcCardData")[i])
                .Select(n => (n.nCardId, new[] { n.nMaxHp / 4, n.nAtk / 2, n.nDef / 2, n.nSpd, n.nVir, n.nStg })), 0, 1);
            p.tutorialReport = new ReportData.NetworkData { id = id, pid = p.id, dt = dt };
            p.gd.slf.ppt = (int)TutorialState.REQUEST_BATTLE;
            int[] Hp(IEnumerable<int> h) => h.Concat(new int[5]).Take(5).ToArray();
            return new NetworkRecieveData_GetDaimyoBattleResultData
            {
                gd = PartOf(p.gd, new[] { "slf" }), rep = p.tutorialReport, dl = new DropListData[0], cl = (byte)(won ? 1 : 0), aid = new int[0],
                pu_st_hp = Hp(units.Take(allies).Select(u => u.p[0])), eu_st_hp = Hp(units.Skip(allies).Select(u => u.p[0])),
                pu_ed_hp = Hp(hp.Take(allies)), eu_ed_hp = Hp(hp.Skip(allies)),
            };
        }

        // Deck `deck` against `enemies` (card id; hp, atk, def, spd, vir, stg), each side striking by speed for up to 5 turns;
        // the replay is stored under a new id. The tutorial's request battle and the daimyo battles (Events.cs) are fought so.
        (uint id, string dt, bool won, List<(int cat, int[] p)> units, int[] hp, int allies) FightDeck(Player p, DeckData.NetworkData deck,
            IEnumerable<(int cat, int[] p)> enemies, int weather, int opponentLeader)
        {
            var units = new List<(int cat, int[] p)>();
            foreach (var uid in new[] { deck.cid1, deck.cid2, deck.cid3, deck.cid4, deck.cid5 }.Where(u => u != 0))
                units.Add(Unit(Table<ConstCardData>("CardData")[p.gd.cd.First(x => x.uid == uid).id]));
            return Fight(units, enemies, weather, Math.Max((byte)1, deck.ldr), opponentLeader);
        }

        // A card as a unit of the fight (card id; hp, atk, def, spd, vir, stg).
        static (int cat, int[] p) Unit(ConstCardData c) { return (c.id, new[] { Math.Max(1, (int)c.nHp), c.nAtk, c.nDef, c.nSpd, c.nVir, c.nStg }); }

        // A fight's result as the battle answers give it: 1 won, 2 lost (no ally stands), 3 a draw (both sides stand after its turns).
        static byte Result(bool won, int[] hp, int allies) { return won ? (byte)1 : hp.Take(allies).All(h => h <= 0) ? (byte)2 : (byte)3; }

        // `units` (the allies) against `enemies`, as FightDeck; `leader`, `opponentLeader`: 1-based.
        (uint id, string dt, bool won, List<(int cat, int[] p)> units, int[] hp, int allies) Fight(List<(int cat, int[] p)> units,
            IEnumerable<(int cat, int[] p)> enemies, int weather, int leader, int opponentLeader)
        {
            int allies = units.Count;
            units.AddRange(enemies);
            int No(int i) => i < allies ? i + 1 : i - allies + 6;
            var hp = units.Select(u => u.p[0]).ToArray();
            var turns = new List<object>();
            int scene = 0;
            for (int t = 1; t <= 5 && hp.Take(allies).Any(h => h > 0) && hp.Skip(allies).Any(h => h > 0); t++)
            {
                var scenes = new List<object>();
                foreach (int a in Enumerable.Range(0, units.Count).OrderByDescending(i => units[i].p[3]))
                {
                    int b = Enumerable.Range(0, units.Count).FirstOrDefault(i => (i < allies) != (a < allies) && hp[i] > 0, -1);
                    if (hp[a] <= 0 || b < 0) continue;
                    int dmg = Math.Min(hp[b], Math.Max(10, units[a].p[1] - units[b].p[2] / 2));
                    hp[b] -= dmg;
                    var none = new { id = 0, damage = 0, effect = 0, dot = 0 };
                    scenes.Add(new { scene = ++scene, active = No(a), partner = 0, skill = 1, x = 0, y = 0, dot = 0, charge = 0, state = 0, extra = 0,
                        targets = new[] { new { id = No(b), damage = dmg, effect = 0, dot = 0 }, none, none } });
                }
                turns.Add(new { turn = t, scenes });
            }
            bool won = hp.Skip(allies).All(h => h <= 0);
            var stats = new object[10];
            for (int i = 0; i < 10; i++) stats[i] = new { cat = 0, maxhealth = 0, atk = 0, def = 0, spd = 0, vir = 0, stg = 0 };
            for (int i = 0; i < units.Count; i++)
            {
                var u = units[i].p;
                stats[No(i) - 1] = new { cat = units[i].cat, maxhealth = u[0], atk = u[1], def = u[2], spd = u[3], vir = u[4], stg = u[5] };
            }
            var replay = new
            {
                result = won ? 1 : 2, weather, land_type = 1, player_side = 1, player_formation = 1, opponent_formation = 1,
                player_leader = leader, opponent_leader = opponentLeader,
                player_healths = units.Take(allies).Select(u => u.p[0]).ToArray(), opponent_healths = units.Skip(allies).Select(u => u.p[0]).ToArray(),
                stats, total_turn = turns.Count, turns,
            };
            uint id = (uint)(replays.Count + 1);
            string dt = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            replays[id] = (dt.Replace('/', '-'), Newtonsoft.Json.JsonConvert.SerializeObject(replay));
            return (id, dt, won, units, hp, allies);
        }

        // Event preparation after the request battle (REQUEST_BATTLE -> REQUEST_CLEARED; later calls leave the state).
        [Protocol(E_PROTOCOL.E_PROTOCOL_CLEAR_TUTORIAL_REQUEST)]
        NetworkRecieveData ClearTutorialRequest(Request q)
        {
            var slf = q.Player.gd.slf;
            if (slf.ppt == (int)TutorialState.REQUEST_BATTLE) slf.ppt = (int)TutorialState.REQUEST_CLEARED;
            return new NetworkRecieveData_ClearTutorialRequest { gd = PartOf(q.Player.gd, new[] { "slf" }) };
        }

        // The tutorial dungeon's state as its stages go (called by the shrine's protocols): entering stage 1 or 2, clearing it.
        void TutorialDungeon(Player p, int rid, int stage, bool cleared = false)
        {
            var slf = p.gd.slf;
            if (rid != GameDefine.TUTORIAL_DUNGEON_ID || slf.ppt < (int)TutorialState.REQUEST_CLEARED || slf.ppt > (int)TutorialState.IN_DUNGEON_2) return;
            slf.ppt = cleared ? (int)TutorialState.DUNGEON_CLEARED : stage == 1 ? (int)TutorialState.IN_DUNGEON_1 : (int)TutorialState.IN_DUNGEON_2;
            if (cleared || stage != 1 || p.dungeon == null) return;
            // the lessons' fixed party of five (so the enemies are units 7-9): the player's own card of each id, else a new one;
            // their board: stage 4 (no map items), general 2 on the lit tile 22, enemies 9 and 7 on the tiles the lessons light (9, 2).
            // Stage 2 (free play) is ShrineStageData 5: the same board, the shrine god on tile 17 beside general 1
            var d = p.dungeon;
            var st = Table<ConstShrineStageData>("ShrineStageData")[TutorialStageId];
            int[] tiles = { st.allyPos1, st.allyPos2, st.allyPos3, st.allyPos4, st.allyPos5, st.allyPos6,
                st.enemyPos1, st.enemyPos2, st.enemyPos3, st.enemyPos4, st.enemyPos5, st.enemyPos6 };
            d.ds.stg_id = TutorialStageId;
            d.ds.wc_rm_1 = 0;
            uint uid = p.gd.cd.Select(c => c.uid).DefaultIfEmpty(0u).Max();
            for (int i = 0; i < 12; i++)
            {
                var u = d.du[i];
                u.tid = u.otid = (short)tiles[i];
                if (i > 5) continue;
                var c = i == 5 ? null : p.gd.cd.FirstOrDefault(x => x.id == TutorialParty[i]);
                if (i < 5 && c == null) p.gd.cd = p.gd.cd.Append(c = NewCard(++uid, TutorialParty[i])).ToArray();
                u.uid = c?.uid ?? 0;
                u.hp = u.max_hp = (short)(c == null ? 0 : c.max_hp > 0 ? c.max_hp : 100);
                u.ldr = (byte)(i == 2 ? 1 : 0);     // general 3 leads: its attack in the second lesson is a group battle
            }
        }

        // The second lesson's group battle (the tutorial dungeon's first stage): the two groups fight it out (as FightDeck), so the
        // leader's attack ends the stage. Other fights: GetShrineBattleResultData (Shrine.cs), which calls this first.
        NetworkRecieveData TutorialGroupBattle(Request q, Dungeon d)
        {
            int[] pid = q.Data["pu_id"]?.ToObject<int[]>() ?? new int[0], eid = q.Data["eu_id"]?.ToObject<int[]>() ?? new int[0];
            if (d.ds.rid != GameDefine.TUTORIAL_DUNGEON_ID || d.ds.stg_n != 1 || pid.Count(i => i > 0) + eid.Count(i => i > 0) < 3) return null;
            var pu = pid.Where(i => i > 0).Select(i => d.du[i - 1]).ToList();
            var eu = eid.Where(i => i > 0).Select(i => d.du[i - 1]).ToList();
            (int cat, int[] p) Unit(ShrineUnitData.NetworkData u) { var f = Fighter(q.Player, d, u); return (f.cat, new[] { (int)u.hp }.Concat(f.p).ToArray()); }
            int[] St(int[] ids) => ids.Select(i => i > 0 ? (int)d.du[i - 1].hp : 0).Concat(new int[5]).Take(5).ToArray();
            var r = new NetworkRecieveData_GetShrineBattleResultData { pu_st_hp = St(pid), eu_st_hp = St(eid), dl = new DropListData[0], sid = new int[0] };
            var (id, dt, _, _, hp, allies) = Fight(pu.Select(Unit).ToList(), eu.Select(Unit), (int?)q.Data["weather"] ?? 0,
                Math.Max(1, pu.FindIndex(u => u.ldr > 0) + 1), Math.Max(1, eu.FindIndex(u => u.ldr > 0) + 1));
            for (int i = 0; i < hp.Length; i++) (i < allies ? pu[i] : eu[i - allies]).hp = (short)hp[i];
            r.pu_ed_hp = St(pid);
            r.eu_ed_hp = St(eid);
            r.rep = new ReportData.NetworkData { id = id, pid = q.Player.id, dt = dt };
            r.gd = PartOf(q.Player.gd, new[] { "slf" });
            r.du = d.du;
            return r;
        }

        const int TutorialStageId = 4;
        static readonly int[] TutorialParty = { 203, 86, 50, 51, 1344 };

        // The ending talk at Home: the tutorial is finished (DUNGEON_CLEARED -> 99); before its end: an error.
        [Protocol(E_PROTOCOL.E_PROTOCOL_FINISHTUTORIAL)]
        NetworkRecieveData FinishTutorial(Request q)
        {
            var slf = q.Player.gd.slf;
            if (slf.ppt != (int)TutorialState.DUNGEON_CLEARED) throw new ServerError(E_ERROR.INVALID_DATA, "the tutorial is not at its end");
            slf.ppt = 99;
            return new NetworkReceiveData_FinishTutorial { gd = PartOf(q.Player.gd, new[] { "slf" }) };
        }

        // A first-visit guide was shown: its bit is set so that it shows once.
        [Protocol(E_PROTOCOL.E_PROTOCOL_VIEW_SCENE_CLEAR)]
        NetworkRecieveData ViewSceneClear(Request q)
        {
            q.Player.gd.slf.tut_f |= 1u << (q.Send<NetworkSendData_ViewSceneClear>().scid - 1);
            return new NetworkReceiveData_ViewSceneClear { gd = PartOf(q.Player.gd, new[] { "slf" }) };
        }
    }
}
