// Stand-in for the game's server: the player's cards and teams (lock, helper, dismissal, team saving, team actions).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace GameServer
{
    public partial class Server
    {
        public const int TeamCount = 5, MaxTeamCost = 20;   // raw cost (the screen shows half: 10)

        readonly Dictionary<Type, object> masterRows = new Dictionary<Type, object>();

        // A master table's rows by id, read from its CSV with the game's own record class (as MasterData does).
        public Dictionary<int, R> Rows<R>(string table) where R : ConstBaseData, new()
        {
            if (masterRows.TryGetValue(typeof(R), out var o)) return (Dictionary<int, R>)o;
            typeof(ConstBaseData).GetMethod("StartReadCsv", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new R(), null);
            var rows = new Dictionary<int, R>();
            var path = Path.Combine(DataDir, "master", table + ".csv");
            foreach (var line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
            {
                if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                var data = new DataRW(line.SplitCsv(','));
                var r = new R();
                if (r.ReadCsv(data) && !data.isError) rows[r.id] = r;
            }
            masterRows[typeof(R)] = rows;
            return rows;
        }

        ConstCardData CardMaster(CardData.NetworkData c)
        {
            Rows<ConstCardData>("CardData").TryGetValue(c.id, out var m);
            return m ?? new ConstCardData();
        }

        static List<CardData.NetworkData> OwnedCards(Player p) { return (p.gd.cd ?? new CardData.NetworkData[0]).Where(c => c != null && c.uid != 0).ToList(); }

        static CardData.NetworkData Card(Player p, uint uid)
        {
            var c = OwnedCards(p).FirstOrDefault(x => x.uid == uid);
            if (c == null) throw new ServerError(E_ERROR.DATA_NOT_FOUND, "card " + uid);
            return c;
        }

        static DeckData.NetworkData[] Decks(Player p)
        {
            var dd = p.gd.dd ?? new DeckData.NetworkData[0];
            if (dd.Length < TeamCount) Array.Resize(ref dd, TeamCount);
            for (int i = 0; i < TeamCount; i++) if (dd[i] == null) dd[i] = new DeckData.NetworkData { did = (byte)(i + 1) };
            return p.gd.dd = dd;
        }

        static uint[] TeamCards(DeckData.NetworkData d) { return new[] { d.cid1, d.cid2, d.cid3, d.cid4, d.cid5 }; }

        static bool InTeam(Player p, uint uid) { return uid != 0 && Decks(p).Any(d => TeamCards(d).Contains(uid)); }

        // Card status 1 ("editing"): the card is in a team.
        static void UpdateCardStatus(Player p)
        {
            foreach (var c in OwnedCards(p)) c.st = (byte)(InTeam(p, c.uid) ? 1 : 0);
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_SET_CARD_PROTECT)]
        NetworkRecieveData SetCardProtect(Request q)
        {
            var s = q.Send<NetworkSendData_SetCardProtect>();
            var c = Card(q.Player, s.uid);
            c.is_protect = s.protect;
            return new NetworkReceiveData_SetCardProtect { cd = c };
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_MASS_PROTECT)]
        NetworkRecieveData MassProtect(Request q)
        {
            var s = q.Send<NetworkSendData_MassProtect>();
            if (s.uid == null || s.protect == null || s.uid.Length != s.protect.Length) throw new ServerError(E_ERROR.INVALID_DATA);
            for (int i = 0; i < s.uid.Length; i++) Card(q.Player, s.uid[i]).is_protect = s.protect[i];
            return new NetworkReceiveData_MassProtect { gd = new GameData.NetworkData { cd = OwnedCards(q.Player).ToArray() } };
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_SET_CARD_HELPER)]
        NetworkRecieveData SetCardHelper(Request q)
        {
            var s = q.Send<NetworkSendData_SetCardHelper>();
            Card(q.Player, s.uid);
            foreach (var c in OwnedCards(q.Player)) c.is_helper = c.uid == s.uid;
            q.Player.gd.slf.hid = s.uid;
            return new NetworkReceiveData_SetCardHelper { gd = new GameData.NetworkData { slf = q.Player.gd.slf, cd = OwnedCards(q.Player).ToArray() } };
        }

        // Dismissal: each card gives the zeni of CardDeleteData row 0 and the property points of row property+1, by its rank.
        // Locked, teamed and helper cards are refused (the card list does not offer them).
        [Protocol(E_PROTOCOL.E_PROTOCOL_DELETE)]
        NetworkRecieveData Delete(Request q)
        {
            var s = q.Send<NetworkSendData_Delete>();
            var p = q.Player;
            if (s.uid == null || s.uid.Length == 0 || s.uid.Distinct().Count() != s.uid.Length) throw new ServerError(E_ERROR.INVALID_DATA);
            var gone = s.uid.Select(u => Card(p, u)).ToList();
            if (gone.Any(c => c.is_protect || InTeam(p, c.uid) || c.uid == p.gd.slf.hid)) throw new ServerError(E_ERROR.INVALID_DATA, "locked, teamed or helper card");
            var del = Rows<ConstCardDeleteData>("CardDeleteData");
            int Amount(int row, int rank) { return del.TryGetValue(row, out var d) ? d.GetDeleteAmount(rank) : 0; }
            var slf = p.gd.slf;
            foreach (var c in gone)
            {
                var m = CardMaster(c);
                slf.zn += Amount((int)ConstParam.IDX.ZENI, m.nRank);
                int add = Amount(m.nProperty + 1, m.nRank);
                switch (m.nProperty)
                {
                    case 0: slf.pf += add; break;
                    case 1: slf.pe += add; break;
                    case 2: slf.pwi += add; break;
                    case 3: slf.pwa += add; break;
                    case 4: slf.ps += add; break;
                }
            }
            p.gd.cd = OwnedCards(p).Where(c => !s.uid.Contains(c.uid)).ToArray();
            return new NetworkReceiveData_Delete { gd = new GameData.NetworkData { slf = slf, cd = p.gd.cd } };
        }

        // A team: 2 to 5 owned cards, no card or base card twice, raw cost at most 20, owned joint skills.
        [Protocol(E_PROTOCOL.E_PROTOCOL_SETDECKDATA)]
        NetworkRecieveData SetDeckData(Request q)
        {
            var s = q.Send<NetworkSendData_SetDeckData>();
            var p = q.Player;
            if (s.dd == null || s.did < 1 || s.did > TeamCount) throw new ServerError(E_ERROR.INVALID_DATA);
            var ids = TeamCards(s.dd).Where(u => u != 0).ToList();
            var cards = ids.Select(u => Card(p, u)).ToList();
            var masters = cards.Select(CardMaster).ToList();
            if (cards.Count < 2 || ids.Distinct().Count() != ids.Count || masters.Select(m => m.nCardBaseId).Distinct().Count() != masters.Count
                || masters.Sum(m => m.nCost) > MaxTeamCost || (s.dd.ldr != 0 && TeamCards(s.dd).ElementAtOrDefault(s.dd.ldr - 1) == 0))
                throw new ServerError(E_ERROR.INVALID_DATA, "team not valid");
            var skills = new[] { s.dd.jsid1, s.dd.jsid2, s.dd.jsid3, s.dd.jsid4, s.dd.jsid5 }.Where(j => j != 0).ToList();
            if (skills.Any(j => p.gd.jsd == null || !p.gd.jsd.Any(x => x != null && x.si == j && x.sc > 0))) throw new ServerError(E_ERROR.INVALID_DATA, "joint skill not owned");
            var dd = Decks(p);
            s.dd.did = (byte)s.did;
            dd[s.did - 1] = s.dd;
            UpdateCardStatus(p);
            return new NetworkRecieveData_SetDeckData { gd = new GameData.NetworkData { dd = dd, cd = OwnedCards(p).ToArray() } };
        }

        // Team action flag (1: out on a dungeon); clearing it also restores the cards' health.
        [Protocol(E_PROTOCOL.E_PROTOCOL_SETDECKCARDACTION)]
        NetworkRecieveData SetDeckCardAction(Request q)
        {
            var s = q.Send<NetworkSendData_SetDeckCardAction>();
            foreach (var uid in s.cid ?? new uint[0])
            {
                if (uid == 0) continue;
                var c = Card(q.Player, uid);
                c.is_act = (s.af & 1) != 0;
                if (!c.is_act) c.hp = c.max_hp;
            }
            return new NetworkRecieveData_SetDeckCardAction { gd = new GameData.NetworkData { cd = OwnedCards(q.Player).ToArray() } };
        }
    }
}
