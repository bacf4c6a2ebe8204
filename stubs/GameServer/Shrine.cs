// Stand-in for the game's server: the shrine dungeon (a request detail's stages from RequestDungeonData): entering, resuming,
// the end of each side's turn, map items, the next stage, continue, scout and the result; and the koban price list.
// The board rules run on the client; the server keeps the stage and the units as the client last sent them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServer
{
    // The player's dungeon in progress (null: none).
    public class Dungeon
    {
        public ShrineBattleData.NetworkData ds;
        public ShrineUnitData.NetworkData[] du;     // 0-4 the deck, 5 the helper, 6-11 the enemies (unit id = index + 1)
        public int deck;                            // 1-based
        public CardData.NetworkData helper;         // the helper's card (unit 6)
    }

    // ShrineUnitData.NetworkData_Mini as it arrives (that class has no constructor a reader can use).
    public class UnitMini
    {
        public byte id, iaf;
        public short tid, otid;
    }

    public partial class Player
    {
        public Dungeon dungeon;
        public NetworkReceiveData_SaveShrineResult shrineResult;   // a dungeon won at its last god's purification, until its result is asked
    }

    public partial class Server
    {
        readonly Dictionary<Type, object> tables = new Dictionary<Type, object>();

        // A master table as the server reads it (the same CSV rows the client gets in 02.bin).
        ConstBaseDataArray<R> Table<R>(string name) where R : ConstBaseData, new()
        {
            if (!tables.TryGetValue(typeof(R), out var t))
            {
                var a = new ConstBaseDataArray<R>();
                a.AllocAsRootData(MasterData.Table<R>(Path.Combine(DataDir, "master", name + ".csv")), 1);
                tables[typeof(R)] = t = a;
            }
            return (ConstBaseDataArray<R>)t;
        }

        static IEnumerable<R> Rows<R>(ConstBaseDataArray<R> a) where R : ConstBaseData, new()
        {
            for (int i = 0; i < a.Length; i++) if (a[i] != null) yield return a[i];
        }

        ConstRequestDungeonData StageRow(int rid, int stageNum)
        {
            return Rows(Table<ConstRequestDungeonData>("RequestDungeonData")).FirstOrDefault(r => r.request_detail_id == rid && r.stage == stageNum);
        }

        // Koban prices by command id: the shop's price of a command it sells (data/shop.json), else 50 to continue a lost
        // dungeon stage (2) and 10 for the rest; server.conf KOBAN_COMMAND_<id> overrides.
        [Protocol(E_PROTOCOL.E_PROTOCOL_GETKOBANCOMMAND)]
        NetworkRecieveData GetKobanCommand(Request q)
        {
            var cid = q.Send<NetworkSendData_GetKobanCommand>().cid ?? new int[0];
            return new NetworkReceiveData_GetKobanCommand
            {
                cd = cid.Select(id => new KobanCommandData.NetworkData { id = id, pc = ConfInt("KOBAN_COMMAND_" + id, KobanPrice(id)), num = 1 }).ToArray()
            };
        }

        int KobanPrice(int id) { return Shop.FirstOrDefault(r => r.cid == id)?.pc ?? (id == 2 ? 50 : 10); }

        NetworkRecieveData_ProceedShrineStage StageAnswer(Player p)
        {
            return new NetworkRecieveData_ProceedShrineStage
            {
                gd = PartOf(p.gd, new[] { "slf", "cd", "pr", "rqtd" }),
                sc = (byte)(p.dungeon != null ? 1 : 0),
                hc = p.dungeon?.helper ?? new CardData.NetworkData(),
                ds = p.dungeon != null ? p.dungeon.ds : new ShrineBattleData.NetworkData { dl = new DropListData[0], siaf = new byte[20], wth = new byte[64] },
                du = p.dungeon != null ? p.dungeon.du : Enumerable.Range(0, 12).Select(i => new ShrineUnitData.NetworkData()).ToArray(),
            };
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_PROCEED_SHRINE_STAGE)]
        NetworkRecieveData ProceedShrineStage(Request q)
        {
            var s = q.Send<NetworkSendData_ProceedShrineStage>();
            var p = q.Player;
            if (StageRow(s.rid, 1) == null) throw new ServerError(E_ERROR.INVALID_DATA, "no dungeon " + s.rid);
            p.gd.slf.fo = Math.Max(0, p.gd.slf.fo - (Table<ConstRequestDetailData>("RequestDetailData")[s.rid]?.rice_start ?? 0));   // the stage's rice
            p.dungeon = new Dungeon { deck = Math.Max(1, (int)s.did), du = new ShrineUnitData.NetworkData[12] };
            p.dungeon.ds = new ShrineBattleData.NetworkData { rid = s.rid, did = (byte)p.dungeon.deck, dl = new DropListData[0] };   // did: 1-based (CationDaimyoResultController.deckId)
            var deck = p.gd.dd?.FirstOrDefault(d => d.did == p.dungeon.deck) ?? p.gd.dd?.FirstOrDefault();
            uint[] cards = deck == null ? new uint[0] : new[] { deck.cid1, deck.cid2, deck.cid3, deck.cid4, deck.cid5 };
            // the helper: the one the helper list offered under the id asked for (another player's, or an NPC helper), else one of
            // the player's cards outside the deck
            var owner = Players.FirstOrDefault(o => o != p && o.id == s.hid && o.gd.cd != null);
            p.dungeon.helper = (owner != null ? OfferedHelper(owner) : Events.npcHelpers.FirstOrDefault(h => s.hid != 0 && h.cd.uid == s.hid)?.cd)
                ?? p.gd.cd?.FirstOrDefault(c => !cards.Contains(c.uid)) ?? p.gd.cd?.FirstOrDefault();
            for (int i = 0; i < 6; i++)
            {
                var c = i == 5 ? p.dungeon.helper : i < cards.Length && cards[i] != 0 ? p.gd.cd?.FirstOrDefault(x => x.uid == cards[i]) : null;
                short hp = c == null ? (short)0 : (c.max_hp > 0 ? c.max_hp : (short)100);
                bool leader = c != null && (deck.ldr == i + 1 || (deck.ldr == 0 && i == 0));
                p.dungeon.du[i] = new ShrineUnitData.NetworkData { id = (byte)(i + 1), uid = c?.uid ?? 0, hp = hp, max_hp = hp, ldr = (byte)(leader ? 1 : 0) };
            }
            if (p.gd.pr != null) p.gd.pr.cr = (short)s.rid;        // the request in progress (the event screen offers to resume it)
            EnterStage(p, 1);
            TutorialDungeon(p, s.rid, 1);
            return StageAnswer(p);
        }

        // Puts the stage's enemies and the living units on the stage's start tiles.
        public void EnterStage(Player p, int stageNum)
        {
            var d = p.dungeon;
            var row = StageRow(d.ds.rid, stageNum);
            var stage = Table<ConstShrineStageData>("ShrineStageData")[row.stage_id] ?? throw new ServerError(E_ERROR.INVALID_DATA, "no stage " + row.stage_id);
            d.ds.stg_n = stageNum;
            d.ds.stg_id = row.stage_id;
            d.ds.t_rm = row.turn;
            d.ds.wth = new byte[64];
            for (int i = 0; i < 64; i++) d.ds.wth[i] = (byte)random.Next(2);
            d.ds.siaf = Enumerable.Repeat((byte)1, 20).ToArray();
            var items = Table<ConstStageArrangementData>("StageArrangementData").GetStageMapItemFromStageID(row.stage_id);
            d.ds.wc_rm_1 = items == null ? 0 : Enumerable.Range(1, 20).Count(i => Item(items, i).item == (int)StageArrangementItemType.NEKOGAMI);
            d.ds.wc_rm_2 = 0;
            int[] ally = { stage.allyPos1, stage.allyPos2, stage.allyPos3, stage.allyPos4, stage.allyPos5, stage.allyPos6 };
            int[] foe = { stage.enemyPos1, stage.enemyPos2, stage.enemyPos3, stage.enemyPos4, stage.enemyPos5, stage.enemyPos6 };
            for (int i = 0; i < 6; i++)
            {
                var u = d.du[i];
                u.iaf = 0;
                u.tid = u.otid = (short)ally[i];
                int npc = row.getNpc(i + 1);
                var n = Table<ConstShrineNpcData>("ShrineNpcData")[npc];
                var boss = Rows(Table<ConstShrineBossData>("ShrineBossData")).FirstOrDefault(b => b.nDungeonId == row.id && b.nShrineNpcDataId == npc);
                short hp = (short)(n == null ? 0 : n.nMaxHp);
                d.du[i + 6] = new ShrineUnitData.NetworkData
                {
                    id = (byte)(i + 7), npc_id = n == null ? 0 : npc, hp = hp, max_hp = hp, ldr = (byte)(n != null && n.isLeaderType() ? 1 : 0),
                    bid = (short)(boss?.id ?? 0), tid = (short)foe[i], otid = (short)foe[i],
                };
            }
        }

        static (int pos, int item) Item(ConstStageArrangementData a, int i)
        {
            var t = typeof(ConstStageArrangementData);
            return ((int)t.GetField("pos_" + i).GetValue(a), (int)t.GetField("item_" + i).GetValue(a));
        }

        Dungeon CurrentDungeon(Request q)
        {
            return q.Player.dungeon ?? throw new ServerError(E_ERROR.INVALID_DATA, "no dungeon");
        }

        // Where the client says its units stand, and whether they have acted.
        static List<UnitMini> Minis(Request q)
        {
            return q.Data["du_m"]?.ToObject<List<UnitMini>>() ?? new List<UnitMini>();
        }

        static void Apply(Dungeon d, List<UnitMini> minis)
        {
            foreach (var m in minis)
            {
                if (m.id < 1 || m.id > 12) continue;
                var u = d.du[m.id - 1];
                u.iaf = m.iaf;
                u.tid = m.tid;
                u.otid = m.otid;
            }
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_DUNGEON_RESUME)]
        NetworkRecieveData DungeonResume(Request q)
        {
            return StageAnswer(q.Player);
        }

        // The end of one side's turn. After the enemies' turn a round is over: one turn less, and everyone acts again.
        [Protocol(E_PROTOCOL.E_PROTOCOL_DUNGEON_END_ACTION)]
        NetworkRecieveData DungeonEndAction(Request q)
        {
            var minis = Minis(q);
            var d = CurrentDungeon(q);
            Apply(d, minis);
            if (minis.Count > 0 && minis.All(m => m.id > 6) && minis.All(m => m.iaf > 0 || d.du[m.id - 1].hp <= 0))
            {
                d.ds.t_rm = Math.Max(0, d.ds.t_rm - 1);
                foreach (var u in d.du) { u.iaf = 0; u.otid = u.tid; }
            }
            return new NetworkRecieveData_DungeonEndAction { ds = d.ds, du = d.du, sc = 1 };
        }

        // A unit acts on a map item: the shrine god is purified (pr 1), a rock breaks, a treasure box gives its drop (pr = slot + 1).
        [Protocol(E_PROTOCOL.E_PROTOCOL_INTERACT_ITEM)]
        NetworkRecieveData InteractItem(Request q)
        {
            int tile = (int?)q.Data["t_id"] ?? 0;
            var d = CurrentDungeon(q);
            Apply(d, Minis(q));
            var items = Table<ConstStageArrangementData>("StageArrangementData").GetStageMapItemFromStageID(d.ds.stg_id);
            int slot = items == null ? 0 : Enumerable.Range(1, 20).FirstOrDefault(i => Item(items, i).pos == tile && d.ds.siaf[i - 1] > 0);
            if (slot == 0) throw new ServerError(E_ERROR.INVALID_DATA, "no item on tile " + tile);
            int pr = 0;
            switch ((StageArrangementItemType)Item(items, slot).item)
            {
                case StageArrangementItemType.NEKOGAMI:
                    d.ds.wc_rm_1 = Math.Max(0, d.ds.wc_rm_1 - 1);
                    pr = 1;
                    break;
                case StageArrangementItemType.TREASUREBOX:
                    var drops = Table<ConstRequestDropData>("RequestDropData")[d.ds.rid];
                    var filled = drops == null ? new int[0] : Enumerable.Range(0, ConstRequestDropData.DROP_NUM).Where(i => drops.drop_type[i] > 0).ToArray();
                    if (filled.Length > 0)
                    {
                        int i = filled[random.Next(filled.Length)];
                        d.ds.dl = d.ds.dl.Append(drops.getDropData(i)).ToArray();
                        pr = i + 1;
                    }
                    break;
            }
            d.ds.siaf[slot - 1] = 0;
            var r = Newtonsoft.Json.JsonConvert.DeserializeObject<NetworkRecieveData_InteractItem>(Newtonsoft.Json.JsonConvert.SerializeObject(
                new NetworkRecieveData_InteractItem { ds = d.ds, du = d.du, pr = pr }));   // the stage as the client plays it out
            // the last god purified wins a purify stage: the win is recorded as the client goes on from it (next stage or result)
            if (pr == 1 && d.ds.wc_rm_1 == 0 && Table<ConstShrineStageData>("ShrineStageData")[d.ds.stg_id]?.nWinCondition == 4)
            {
                if (StageRow(d.ds.rid, d.ds.stg_n + 1) == null) q.Player.shrineResult = EndDungeon(q.Player, d.ds.rid, true);
                else { EnterStage(q.Player, d.ds.stg_n + 1); TutorialDungeon(q.Player, d.ds.rid, d.ds.stg_n); }
            }
            return r;
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_DUNGEON_NEXT_STAGE)]
        NetworkRecieveData DungeonNextStage(Request q)
        {
            var s = q.Send<NetworkSendData_DungeonNextStage>();
            var d = CurrentDungeon(q);
            if (StageRow(d.ds.rid, s.stg_n + 1) == null) throw new ServerError(E_ERROR.INVALID_DATA, "no stage after " + s.stg_n);
            EnterStage(q.Player, s.stg_n + 1);
            TutorialDungeon(q.Player, d.ds.rid, s.stg_n + 1);
            return new NetworkRecieveData_DungeonNextStage { ds = d.ds, du = d.du, sc = 1 };
        }

        // After a lost stage: the koban price of command 2 buys the deck back to full health for the same stage.
        [Protocol(E_PROTOCOL.E_PROTOCOL_CONTINUE_DUNGEON)]
        NetworkRecieveData ContinueDungeon(Request q)
        {
            var p = q.Player;
            var d = CurrentDungeon(q);
            int price = ConfInt("KOBAN_COMMAND_2", KobanPrice(2));
            if (p.gd.slf.kb < price) throw new ServerError(E_ERROR.INVALID_DATA, "not enough koban");
            p.gd.slf.kb -= price;
            if (p.gd.slf.kbp >= price) p.gd.slf.kbp -= price; else { p.gd.slf.kbnp -= price - p.gd.slf.kbp; p.gd.slf.kbp = 0; }
            var row = StageRow(d.ds.rid, d.ds.stg_n);
            d.ds.t_rm = row.turn;
            foreach (var u in d.du.Take(6)) { u.hp = u.max_hp; u.iaf = 0; }
            return new NetworkReceiveData_ContinueDungeon { gd = PartOf(p.gd, new[] { "slf" }), ds = d.ds, du = d.du };
        }

        // The scout of the boss the last fight left pending (its row found by its NPC, as Scout.Init finds it). Refused (ds 0): nothing
        // is spent. Tried: the fish fed are spent, and it succeeds at the rate the scout window shows (Scout.UpdateSuccessRate): the
        // boss's nRewardProb plus ScoutFeedRankData 1's chance for the card's rank per fish. The scouted card joins the player's cards
        // and the dungeon's drops (as the client lists it).
        [Protocol(E_PROTOCOL.E_PROTOCOL_DO_DUNGEON_SCOUT)]
        NetworkRecieveData DoDungeonScout(Request q)
        {
            var s = q.Send<NetworkSendData_DoDungeonScout>();
            var p = q.Player;
            var d = CurrentDungeon(q);
            var boss = Rows(Table<ConstShrineBossData>("ShrineBossData")).FirstOrDefault(b => b.nShrineNpcDataId == s.sid);
            if (boss == null || d.ds.sid != s.sid) throw new ServerError(E_ERROR.INVALID_DATA, "no scout of " + s.sid);
            if (s.itc < 0 || s.itc > p.gd.it.sf) throw new ServerError(E_ERROR.INVALID_DATA, "not enough scout feed");
            d.ds.sid = 0;
            bool scouted = false;
            if (s.ds > 0)
            {
                int card = Table<ConstNpcCardData>("NpcCardData")[Table<ConstShrineNpcData>("ShrineNpcData")[s.sid].nNpcDataId].nCardId;
                int rate = boss.nRewardProb + Table<ConstScoutFeedRankData>("ScoutFeedRankData")[1].GetProbability(Rank(card)) * s.itc;
                p.gd.it.sf -= (short)s.itc;
                scouted = random.Next(10000) < rate;
                if (scouted)
                {
                    p.gd.cd = p.gd.cd.Append(NewCard(p.gd.cd.Select(c => c.uid).DefaultIfEmpty(0u).Max() + 1, card)).ToArray();
                    d.ds.dl = d.ds.dl.Append(new DropListData(2, card, 1)).ToArray();
                }
            }
            return new NetworkReceiveData_DoDungeonScout { sc = scouted ? 1 : 0, sid = s.sid, it = p.gd.it };
        }

        // The dungeon ends (cleared or given up): its drops are the player's, and it is no longer in progress. A dungeon won by
        // its last god's purification ended then: its result as recorded.
        [Protocol(E_PROTOCOL.E_PROTOCOL_SAVESHRINERESULT)]
        NetworkRecieveData SaveShrineResult(Request q)
        {
            var s = q.Send<NetworkSendData_SaveShrineResult>();
            var p = q.Player;
            var won = p.dungeon == null ? p.shrineResult : null;     // not one left from before the dungeon in progress
            p.shrineResult = null;
            return won ?? EndDungeon(p, s.rid, s.cl > 0);
        }

        NetworkReceiveData_SaveShrineResult EndDungeon(Player p, int rid, bool cl)
        {
            var dl = p.dungeon?.ds.dl ?? new DropListData[0];
            if (cl && p.dungeon != null) TutorialDungeon(p, p.dungeon.ds.rid, 0, true);
            p.dungeon = null;
            if (p.gd.pr != null) p.gd.pr.cr = 0;
            var (apt, fcl) = EndRequest(p, rid, cl);
            return new NetworkReceiveData_SaveShrineResult { gd = PartOf(p.gd, new[] { "slf", "pr" }), dl = cl ? dl : new DropListData[0], aid = new int[0], apt = apt, fcl = fcl };
        }
    }
}

namespace GameServer
{
    public partial class Server
    {
        readonly Dictionary<uint, (string dt, string json)> replays = new Dictionary<uint, (string, string)>();

        // A unit's stats for a fight: its card's (the player's cards) or its NPC card's.
        (int cat, int skill, int[] p) Fighter(Player pl, Dungeon d, ShrineUnitData.NetworkData u)
        {
            if (u.id > 6)
            {
                var n = Table<ConstShrineNpcData>("ShrineNpcData")[u.npc_id];
                var c = n == null ? null : Table<ConstNpcCardData>("NpcCardData")[n.nNpcDataId];
                if (c == null) return (0, 1, new[] { 100, 100, 100, 100, 100 });
                return (c.nCardId, c.nSkillIndex1 > 0 ? c.nSkillIndex1 : 1, new[] { c.nAtk, c.nDef, c.nSpd, c.nVir, c.nStg });
            }
            var card = u.id == 6 ? d.helper : pl.gd.cd?.FirstOrDefault(x => x.uid == u.uid);
            var cc = card == null ? null : Table<ConstCardData>("CardData")[card.id];
            int[] p = card?.param != null && card.param.Any(v => v > 0) ? card.param
                : cc == null ? new[] { 100, 100, 100, 100, 100 } : new[] { cc.nAtk, cc.nDef, cc.nSpd, cc.nVir, cc.nStg };
            return (card?.id ?? 0, cc != null && cc.nSkillIndex_1 > 0 ? cc.nSkillIndex_1 : 1, p);
        }

        // A fight on the map: the two units trade blows (the one who acts first), damage = attack - defence / 2 (at least 10),
        // for up to three rounds or until one falls. The answer carries the end HPs, the drops and the replay's report.
        [Protocol(E_PROTOCOL.E_PROTOCOL_GETSHRINEBATTLERESULTDATA)]
        NetworkRecieveData GetShrineBattleResultData(Request q)
        {
            var d = CurrentDungeon(q);
            Apply(d, Minis(q));
            if (TutorialGroupBattle(q, d) is NetworkRecieveData lesson) return lesson;
            int init = (int?)q.Data["init_id"] ?? 0, tgt = (int?)q.Data["tgt_id"] ?? 0;
            if (init < 1 || init > 12 || tgt < 1 || tgt > 12) throw new ServerError(E_ERROR.INVALID_DATA, "no such unit");
            var a = d.du[init - 1];
            var b = d.du[tgt - 1];
            var pu = a.id <= 6 ? a : b;
            var eu = a.id <= 6 ? b : a;
            var pf = Fighter(q.Player, d, pu);
            var ef = Fighter(q.Player, d, eu);
            int pStart = pu.hp, eStart = eu.hp;
            int[] hp = { 0, pu.hp, eu.hp };    // [1] the player's unit (replay unit 1), [2] the enemy (replay unit 6)
            var turns = new List<object>();
            int scene = 0;
            for (int round = 1; round <= 3 && hp[1] > 0 && hp[2] > 0; round++)
            {
                var scenes = new List<object>();
                foreach (int side in a.id <= 6 ? new[] { 1, 2 } : new[] { 2, 1 })
                {
                    if (hp[1] <= 0 || hp[2] <= 0) break;
                    var (att, def) = side == 1 ? (pf, ef) : (ef, pf);
                    int dmg = Math.Min(hp[3 - side], Math.Max(10, att.p[0] - def.p[1] / 2));
                    hp[3 - side] -= dmg;
                    scenes.Add(new
                    {
                        scene = ++scene, active = side == 1 ? 1 : 6, partner = 0, skill = att.skill, x = 0, y = 0, dot = 0, charge = 0,
                        state = 0, extra = 0,
                        targets = new[] { new { id = side == 1 ? 6 : 1, damage = dmg, effect = 0, dot = 0 }, new { id = 0, damage = 0, effect = 0, dot = 0 },
                            new { id = 0, damage = 0, effect = 0, dot = 0 } },
                    });
                }
                turns.Add(new { turn = round, scenes });
            }
            pu.hp = (short)hp[1];
            eu.hp = (short)hp[2];
            int result = hp[2] <= 0 ? 1 : hp[1] <= 0 ? 2 : 3;
            var drops = new List<DropListData>();
            var sid = new List<int>();
            if (eu.hp <= 0)     // the fallen stay on their tile in the answer: the client takes them off the map
            {
                var boss = Table<ConstShrineBossData>("ShrineBossData")[eu.bid];
                if (boss != null && boss.type == 2) { if (random.Next(10000) < boss.nScoutProb) sid.Add(eu.npc_id); }     // the boss offers itself
                else if (boss != null && boss.type == 1 && random.Next(10000) < boss.nRewardProb) drops.Add(new DropListData(boss.nRewardType, boss.nRewardId, boss.nRewardNum));
                else
                {
                    var dr = Table<ConstRequestDropData>("RequestDropData")[d.ds.rid];
                    var slots = dr == null ? new int[0] : Enumerable.Range(0, ConstRequestDropData.DROP_NUM).Where(i => dr.drop_type[i] > 0).ToArray();
                    if (slots.Length > 0 && random.Next(2) == 0) drops.Add(dr.getDropData(slots[random.Next(slots.Length)]));
                }
                d.ds.dl = d.ds.dl.Concat(drops).ToArray();
                if (sid.Count > 0) d.ds.sid = sid[0];
            }
            var stats = Enumerable.Range(0, 10).Select(i => new { cat = 0, maxhealth = 0, atk = 0, def = 0, spd = 0, vir = 0, stg = 0 }).ToArray();
            stats[0] = new { cat = pf.cat, maxhealth = (int)pu.max_hp, atk = pf.p[0], def = pf.p[1], spd = pf.p[2], vir = pf.p[3], stg = pf.p[4] };
            stats[5] = new { cat = ef.cat, maxhealth = (int)eu.max_hp, atk = ef.p[0], def = ef.p[1], spd = ef.p[2], vir = ef.p[3], stg = ef.p[4] };
            var replay = new
            {
                result, weather = (int?)q.Data["weather"] ?? 0, land_type = (int?)q.Data["bf"] ?? 0, player_side = 1, player_formation = 1,
                opponent_formation = 1, player_leader = 1, opponent_leader = 1, player_healths = new[] { pStart }, opponent_healths = new[] { eStart },
                stats, total_turn = turns.Count, turns,
            };
            uint id = (uint)(replays.Count + 1);
            string dt = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            replays[id] = (dt.Replace('/', '-'), Newtonsoft.Json.JsonConvert.SerializeObject(replay));
            return new NetworkRecieveData_GetShrineBattleResultData
            {
                gd = PartOf(q.Player.gd, new[] { "slf" }),
                pu_st_hp = Slots(d, q.Data["pu_id"], pu, pStart), eu_st_hp = Slots(d, q.Data["eu_id"], eu, eStart),
                pu_ed_hp = Slots(d, q.Data["pu_id"], pu, pu.hp), eu_ed_hp = Slots(d, q.Data["eu_id"], eu, eu.hp),
                rep = new ReportData.NetworkData { id = id, pid = q.Player.id, dt = dt },
                dl = drops.ToArray(), du = d.du, sid = sid.ToArray(),
            };
        }

        // Each side's HPs by the group's slots (a group battle names up to five units a side; the two fighters trade blows, the
        // others keep their health); a single battle's fighter is slot 1.
        static int[] Slots(Dungeon d, Newtonsoft.Json.Linq.JToken ids, ShrineUnitData.NetworkData fighter, int fighterHp)
        {
            var id = ids?.ToObject<int[]>() ?? new int[5];
            return Enumerable.Range(0, 5).Select(i => i >= id.Length || id[i] < 1 || id[i] > 12 ? (i == 0 ? fighterHp : 0)
                : id[i] == fighter.id ? fighterHp : d.du[id[i] - 1].hp).ToArray();
        }

        // The replay of a fight this server decided (rid: its report id).
        [Protocol(E_PROTOCOL.E_PROTOCOL_DOWNLOAD_REPLAY)]
        NetworkRecieveData DownloadReplay(Request q)
        {
            uint.TryParse((string)q.Data["rid"], out uint id);
            if (!replays.TryGetValue(id, out var r)) throw new ServerError(E_ERROR.INVALID_DATA, "no replay " + id);
            return new NetworkRecieveData_DownloadReplay { rp = r.json, hd = new CationBattleReplayFactory.Header.NetworkData { rid = id, dt = r.dt } };
        }
    }
}
