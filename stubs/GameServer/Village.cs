// Stand-in for the game's server: the village. A player's village is its "vlg" (the GetVillageData answer's
// shape); a player without one gets a new village with no buildings. Prices: GetKobanCommand (Shrine.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Player
    {
        public Dictionary<int, string> vcmd = new Dictionary<int, string>();   // village construction: command id -> end time
    }

    public partial class Server
    {
        // BuildingLevelData.csv rows: id, building type, level, build seconds, resource id, rate (castle: bonus %; others: a day)
        int[][] buildingLevels;
        int[] BuildingLevel(int type, int lv)
        {
            buildingLevels ??= File.ReadAllLines(Path.Combine(DataDir, "master", "BuildingLevelData.csv")).Where(l => l.Length > 0 && l[0] != '#')
                .Select(l => l.Split(',').Select(int.Parse).ToArray()).ToArray();
            return buildingLevels.FirstOrDefault(r => r[1] == type && r[2] == lv);
        }

        // Constructions whose time is up end (the building's level goes up); the others show the seconds left.
        static void RunConstruction(Player p, NetworkReceiveData_GetVillageData v)
        {
            foreach (var b in v.bd.Where(b => b.cm != null && b.cm.cm != 0))
            {
                var end = p.vcmd.TryGetValue(b.cm.cid, out var e) ? DateTime.ParseExact(e, DateFormat, null) : DateTime.Now;
                b.cm.tl = Math.Max(0, (int)(end - DateTime.Now).TotalSeconds);
                if (b.cm.tl == 0) EndConstruction(p, b);
            }
        }

        static void EndConstruction(Player p, VillageBuildingData.ReceiveData b)
        {
            if (b.cm.cm == 2) b.lv++;
            p.vcmd.Remove(b.cm.cid);
            b.cm = new VillageCommandData.ReceiveData();
        }

        static NetworkReceiveData_GetVillageData VillageOf(Player p)
        {
            return p.more.TryGetValue("vlg", out var v) ? v.ToObject<NetworkReceiveData_GetVillageData>() : new NetworkReceiveData_GetVillageData
            {
                va = new VillageAvatar[0], bg = new[] { 1 }, bid = 1, lv = 1, prlv = 1, bl = new int[0], bd = new VillageBuildingData.ReceiveData[0],
                bnu = new int[20], cl = 2, tlr = new short[0], kbp = new int[0],
            };
        }

        static void SaveVillage(Player p, NetworkReceiveData_GetVillageData v)
        {
            v.str_now = null; v.name = null;
            p.more["vlg"] = JObject.FromObject(v);
        }

        NetworkReceiveData_GetVillageData VillageAnswer(Player p)
        {
            var r = VillageOf(p);
            RunConstruction(p, r);
            SaveVillage(p, r);
            r.str_now = DateTime.Now.ToString(DateFormat);
            r.name = p.gd.slf.nm;
            return r;
        }

        // The player's own village (uid empty), or another player's by id.
        [Protocol(E_PROTOCOL.E_PROTOCOL_GETVILLAGEDATA)]
        NetworkRecieveData GetVillageData(Request q)
        {
            string uid = q.Send<NetworkSendData_GetVillageData>().uid;
            if (string.IsNullOrEmpty(uid)) return VillageAnswer(q.Player);
            var other = uint.TryParse(uid, out var id) ? FindPlayer(id) : null;
            if (other == null) throw new ServerError(E_ERROR.INVALID_DATA, "no player " + uid);
            return VillageAnswer(other);
        }

        // The edits of build mode: each building's place and stored flag, new buildings (BUILD commands), the background.
        [Protocol(E_PROTOCOL.E_PROTOCOL_SETVILLAGEDATA)]
        NetworkRecieveData SetVillageData(Request q)
        {
            var s = q.Send<NetworkSendData_SetVillageData>();
            var p = q.Player;
            var v = VillageOf(p);
            if (v.bg.Contains(s.bid)) v.bid = s.bid;
            var list = v.bd.ToList();
            foreach (var b in s.bd ?? new VillageBuildingData.SendData[0])
            {
                var own = list.FirstOrDefault(x => x.uid == b.uid && b.uid != 0);
                if (own == null) continue;
                own.px = b.px; own.py = b.py; own.ih = b.ih; own.aid = b.aid;
            }
            foreach (var c in s.cl ?? new VillageCommandData.SendData[0])
            {
                if (c.cm != 1 || c.bt <= 0 || c.bt >= v.bnu.Length || list.Count(x => x.tp == c.bt) >= v.bnu[c.bt]) continue;
                list.Add(new VillageBuildingData.ReceiveData { uid = list.Count == 0 ? 1 : list.Max(x => x.uid) + 1, tp = c.bt, px = c.p1, py = c.p2,
                    aid = Math.Max(1, c.aid), lv = 1, rc = DateTime.Now.ToString(DateFormat) });
            }
            // upgrades: one a free builder (cl builders), up to the building's max level
            foreach (var c in (s.cl ?? new VillageCommandData.SendData[0]).Where(c => c.cm == 2))
            {
                var b = list.FirstOrDefault(x => x.uid == c.uid);
                var next = b == null ? null : BuildingLevel(b.tp, b.lv + 1);
                if (next == null || (b.cm != null && b.cm.cm != 0) || list.Count(x => x.cm != null && x.cm.cm != 0) >= v.cl) continue;
                int cid = p.vcmd.Count == 0 ? list.Max(x => x.cm?.cid ?? 0) + 1 : Math.Max(p.vcmd.Keys.Max(), list.Max(x => x.cm?.cid ?? 0)) + 1;
                b.cm = new VillageCommandData.ReceiveData { cid = cid, cm = 2, tl = next[3] };
                p.vcmd[cid] = DateTime.Now.AddSeconds(next[3]).ToString(DateFormat);
            }
            v.bd = list.ToArray();
            SaveVillage(p, v);
            return VillageAnswer(p);
        }

        // Finish a construction now for koban (FINISH_BUILD's price, whatever the time left).
        [Protocol(E_PROTOCOL.E_PROTOCOL_VILLAGE_FINISH_COMMAND)]
        NetworkRecieveData VillageFinishCommand(Request q)
        {
            var s = q.Send<NetworkSendData_VillageFinishCommand>();
            var p = q.Player;
            var v = VillageOf(p);
            var b = v.bd.FirstOrDefault(x => x.cm != null && x.cm.cm != 0 && x.cm.cid == s.pr);
            int price = ConfInt("KOBAN_COMMAND_" + (int)KobanCommandType.FINISH_BUILD, KobanPrice((int)KobanCommandType.FINISH_BUILD));
            var r = new NetworkReceiveData_VillageFinishCommand();
            if (b != null && p.gd.slf.kb >= price)
            {
                PayKoban(p.gd.slf, price, false);
                EndConstruction(p, b);
                SaveVillage(p, v);
                r.sc = 1;
            }
            r.bnu = v.bnu; r.bd = v.bd; r.va = v.va; r.lv = v.lv; r.bl = v.bg;
            r.gd = PartOf(p.gd, new[] { "slf" });
            return r;
        }

        // Stop a construction: the building stays at its level.
        [Protocol(E_PROTOCOL.E_PROTOCOL_VILLAGE_CANCEL_COMMAND)]
        NetworkRecieveData VillageCancelCommand(Request q)
        {
            var s = q.Send<NetworkSendData_VillageCancelCommand>();
            var p = q.Player;
            var v = VillageOf(p);
            var b = v.bd.FirstOrDefault(x => x.cm != null && x.cm.cm != 0 && x.cm.cid == s.id);
            var r = new NetworkReceiveData_VillageCancelCommand();
            if (b != null)
            {
                p.vcmd.Remove(b.cm.cid);
                b.cm = new VillageCommandData.ReceiveData();
                SaveVillage(p, v);
                r.sc = 1;
            }
            return r;
        }

        // One more slot for a building type, for its koban price (kbp[type]), up to the master's nMaxNum + nMaxPaidNum.
        [Protocol(E_PROTOCOL.E_PROTOCOL_VILLAGE_INCREASE_BUILDING)]
        NetworkRecieveData VillageIncreaseBuilding(Request q)
        {
            var s = q.Send<NetworkSendData_VillageIncreaseBuilding>();
            var p = q.Player;
            var v = VillageOf(p);
            var row = File.ReadAllLines(Path.Combine(DataDir, "master", "BuildingData.csv")).Where(l => l.Length > 0 && l[0] != '#')
                .Select(l => l.Split(',').Select(int.Parse).ToArray()).FirstOrDefault(r => r[0] == s.bt);
            int price = s.bt > 0 && s.bt < v.kbp.Length ? v.kbp[s.bt] : 0;
            var a = new NetworkReceiveData_VillageIncreaseBuilding();
            if (row != null && price > 0 && v.bnu[s.bt] < row[2] + row[3] && p.gd.slf.kb >= price)
            {
                PayKoban(p.gd.slf, price, false);
                v.bnu[s.bt]++;
                SaveVillage(p, v);
                a.sc = 1;
            }
            a.bnu = v.bnu;
            a.gd = PartOf(p.gd, new[] { "slf" });
            return a;
        }

        // Resources made since each building's last collection: (rate a day) x (castle bonus %), at most one day's worth.
        [Protocol(E_PROTOCOL.E_PROTOCOL_COLLECT_RESOURCE)]
        NetworkRecieveData CollectResource(Request q)
        {
            var s = q.Send<NetworkSendData_CollectResource>();
            var p = q.Player;
            var v = VillageOf(p);
            var now = DateTime.Now;
            var castle = v.bd.FirstOrDefault(b => b.tp == 1);
            int bonus = castle == null ? 0 : BuildingLevel(1, castle.lv)[5];
            var done = new List<VillageBuildingData.ReceiveData>();
            var amounts = new List<int>();
            foreach (var b in v.bd.Where(b => (s.bid ?? new int[0]).Contains(b.uid) && b.tp != 1))
            {
                var lvRow = BuildingLevel(b.tp, b.lv);
                if (lvRow == null || lvRow[4] == 0) continue;
                int n = ResourceMade(lvRow[5], bonus, DateTime.ParseExact(b.rc, DateFormat, null), now);
                AddResource(p.gd.slf, lvRow[4], n);
                b.rc = now.ToString(DateFormat);
                done.Add(b);
                amounts.Add(n);
            }
            SaveVillage(p, v);
            return new NetworkReceiveData_CollectResource { bid = done.Select(b => b.uid).ToArray(), ra = amounts.ToArray(),
                rc = done.Select(b => b.rc).ToArray(), gd = PartOf(p.gd, new[] { "slf" }) };
        }

        // The spa's visitor (vcid, a released card) leaves zeni made like a resource building's; the next released card visits.
        [Protocol(E_PROTOCOL.E_PROTOCOL_COLLECT_VISITOR_RESOURCE)]
        NetworkRecieveData CollectVisitorResource(Request q)
        {
            var p = q.Player;
            var v = VillageOf(p);
            var spa = v.bd.FirstOrDefault(b => b.uid == q.Send<NetworkSendData_CollectVisitorResource>().bid && b.tp == 11);
            if (spa == null) throw new ServerError(E_ERROR.INVALID_DATA, "no spa");
            var castle = v.bd.FirstOrDefault(b => b.tp == 1);
            var cards = Rows(Table<ConstCardData>("CardData")).Where(c => c.nReleaseFlag > 0).Select(c => c.id).ToArray();
            int visitor = spa.vcid > 0 ? spa.vcid : cards[0];
            int n = ResourceMade(BuildingLevel(11, spa.lv)[5], castle == null ? 0 : BuildingLevel(1, castle.lv)[5], DateTime.ParseExact(spa.rc, DateFormat, null), DateTime.Now);
            AddResource(p.gd.slf, 8, n);
            spa.rc = DateTime.Now.ToString(DateFormat);
            spa.vcid = cards[(Array.IndexOf(cards, visitor) + 1) % cards.Length];
            SaveVillage(p, v);
            return new NetworkReceiveData_CollectVisitorResource { cid = visitor, vb = spa, rt = 8, ra = n, gd = PartOf(p.gd, new[] { "slf" }) };
        }

        public static int ResourceMade(int perDay, int bonus, DateTime collected, DateTime now)
        {
            double n = (now - collected.AddSeconds(5)).TotalMinutes / (1440.0 / perDay);
            if (bonus > 100) n = n * bonus / 100;
            return (int)Math.Max(0, Math.Min(n, perDay * bonus / 100.0));
        }

        static void AddResource(SelfData.NetworkData slf, int id, int n)
        {
            switch (id)
            {
                case 1: slf.pf = Math.Min(99999, slf.pf + n); break;
                case 2: slf.pe = Math.Min(99999, slf.pe + n); break;
                case 3: slf.pwi = Math.Min(99999, slf.pwi + n); break;
                case 4: slf.pwa = Math.Min(99999, slf.pwa + n); break;
                case 5: slf.ps = Math.Min(99999, slf.ps + n); break;
                case 7: slf.lp = Math.Min(9999999, slf.lp + n); break;
                case 8: slf.zn = Math.Min(9999999, slf.zn + n); break;
            }
        }

        // One more builder for koban (INCREASE_BUILD_CAT), up to 5.
        [Protocol(E_PROTOCOL.E_PROTOCOL_VILLAGE_INCREASE_BUILD_CAT)]
        NetworkRecieveData VillageIncreaseBuildCat(Request q)
        {
            var p = q.Player;
            var v = VillageOf(p);
            int price = ConfInt("KOBAN_COMMAND_" + (int)KobanCommandType.INCREASE_BUILD_CAT, KobanPrice((int)KobanCommandType.INCREASE_BUILD_CAT));
            var r = new NetworkReceiveData_VillageIncreaseBuildCat();
            if (v.cl < 5 && p.gd.slf.kb >= price)
            {
                PayKoban(p.gd.slf, price, false);
                v.cl++;
                SaveVillage(p, v);
                r.sc = 1;
            }
            r.cl = v.cl;
            r.gd = PartOf(p.gd, new[] { "slf" });
            return r;
        }
    }
}
