// Stand-in for the game's server: the lotteries (data/lotteries.json: LotteryData.NetworkData rows, each with the pool of
// card ids it draws from; id 0 is the tutorial's three-card draw, listed alone until the tutorial is finished) and the draw itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Player
    {
        public Dictionary<int, int> draws = new Dictionary<int, int>();   // lottery id -> times drawn
        public List<uint> tutorialCards;                                 // the tutorial draw's cards until confirmed
    }

    public class LotteryRow : LotteryData.NetworkData
    {
        public int[] pool = new int[0];
    }

    public partial class Server
    {
        List<LotteryRow> lotteries;
        Dictionary<int, ConstCardData> cards;

        public List<LotteryRow> Lotteries
        {
            get
            {
                return lotteries ??= DataFile<List<LotteryRow>>("lotteries.json");
            }
        }

        // The card master rows (data/master/CardData.csv), read with the game's own record class.
        Dictionary<int, ConstCardData> Cards
        {
            get
            {
                if (cards != null) return cards;
                cards = new Dictionary<int, ConstCardData>();
                typeof(ConstBaseData).GetMethod("StartReadCsv", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new ConstCardData(), null);
                var path = Path.Combine(DataDir, "master", "CardData.csv");
                foreach (var line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
                {
                    if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                    var c = new ConstCardData();
                    if (c.ReadCsv(new DataRW(line.SplitCsv(',')))) cards[c.id] = c;
                }
                return cards;
            }
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_ONGOING_LOTTERY)]
        NetworkRecieveData GetOngoingLottery(Request q)
        {
            var r = new NetworkReceiveData_GetOngoingLottery();
            var now = DateTime.Now;
            foreach (var l in Lotteries.Where(l => (l.id == 0) == (q.Player.gd.slf.ppt < 99) && Date(l.st) <= now && now < Date(l.ed)))
            {
                var n = JsonConvert.DeserializeObject<LotteryData.NetworkData>(JsonConvert.SerializeObject(l));
                q.Player.draws.TryGetValue(l.id, out n.pdc);
                r.ll.Add(n);
            }
            return r;
        }

        static DateTime Date(string s) { return DateTime.ParseExact(s, "yyyy/MM/dd HH:mm:ss", null); }

        // A draw: takes the price the way the client showed it (koban lottery single: 5 kichi, else 1 fuku, else koban;
        // paid lottery: paid koban; else nyapo), picks the cards from the pool, adds them. Ten from a koban lottery gives 11.
        // The tutorial draw (id 0, tutorial not finished) is free, 3 cards, and a redraw replaces the last one.
        [Protocol(E_PROTOCOL.E_PROTOCOL_LOTTERYGACHA)]
        NetworkRecieveData LotteryGacha(Request q)
        {
            var s = q.Send<NetworkSendData_LotteryGacha>();
            var p = q.Player;
            var slf = p.gd.slf;
            var l = Lotteries.FirstOrDefault(x => x.id == s.id);
            if (l == null || l.pool.Length == 0 || s.num <= 0) throw new ServerError(E_ERROR.INVALID_DATA);
            bool tutorial = s.id == 0;
            uint uid = (p.gd.cd ?? new CardData.NetworkData[0]).Select(c => c.uid).DefaultIfEmpty(0u).Max();   // new cards get new ids
            int count;
            if (tutorial)
            {
                if (slf.ppt != (int)TutorialState.REGISTERED && slf.ppt != (int)TutorialState.LOTTERY_CARDS) throw new ServerError(E_ERROR.INVALID_DATA);
                if (p.tutorialCards != null) p.gd.cd = (p.gd.cd ?? new CardData.NetworkData[0]).Where(c => !p.tutorialCards.Contains(c.uid)).ToArray();
                count = 3;
                slf.ppt = (int)TutorialState.LOTTERY_CARDS;
            }
            else
            {
                p.draws.TryGetValue(l.id, out int drawn);
                if (l.dc > 0 && drawn >= l.dc) throw new ServerError(E_ERROR.INVALID_DATA);
                bool ten = s.num >= 10;
                int price = l.pr * (ten ? 10 : 1);
                if (l.kbp != 0) PayKoban(slf, price, true);
                else if (l.kb != 0)
                {
                    if (p.gd.it == null) p.gd.it = new PlayerItemData.NetworkData();
                    if (!ten && p.gd.it.kc >= 5) p.gd.it.kc -= 5;
                    else if (!ten && p.gd.it.fc >= 1) p.gd.it.fc -= 1;
                    else PayKoban(slf, price, false);
                }
                else
                {
                    if (slf.lp < price) throw new ServerError(E_ERROR.INVALID_DATA);
                    slf.lp -= price;
                }
                count = ten ? (l.kb != 0 || l.kbp != 0 ? 11 : 10) : 1;
                p.draws[l.id] = drawn + 1;
            }
            var r = new NetworkReceiveData_LotteryGacha();
            var owned = new List<int>(p.gd.clc ?? new int[0]);   // the collection: bit (id - 1) of word (id - 1) / 32, as ConstCardData.IsComplete reads it
            var added = new List<CardData.NetworkData>();
            for (int i = 0; i < count; i++)
            {
                int id = l.pool[random.Next(l.pool.Length)];
                // The guaranteed rank: a ten's last card comes from the pool's cards of that rank or higher, if none came before.
                if (i == count - 1 && count >= 10 && l.rnkg > 0 && !r.cid.Any(c => Rank(c) >= l.rnkg))
                {
                    var high = l.pool.Where(c => Rank(c) >= l.rnkg).ToArray();
                    if (high.Length > 0) id = high[random.Next(high.Length)];
                }
                r.cid.Add(id);
                int word = (id - 1) / 32, bit = 1 << ((id - 1) % 32);
                while (owned.Count <= word) owned.Add(0);
                r.nc.Add((owned[word] & bit) == 0);
                owned[word] |= bit;
                added.Add(NewCard(++uid, id));
            }
            p.gd.cd = (p.gd.cd ?? new CardData.NetworkData[0]).Concat(added).ToArray();
            p.gd.clc = owned.ToArray();
            if (tutorial) p.tutorialCards = added.Select(c => c.uid).ToList();
            r.ag = tutorial || (l.dc > 0 && p.draws[l.id] >= l.dc) ? 0 : 1;
            r.gd = PartOf(p.gd, new[] { "slf", "cd", "clc", "it" });
            return r;
        }

        int Rank(int cardId) { return Cards.TryGetValue(cardId, out var c) ? c.nRank : 0; }

        // Koban: free koban first (kbnp), then paid (kbp); a paid lottery takes paid koban only.
        static void PayKoban(SelfData.NetworkData slf, int price, bool paidOnly)
        {
            if ((paidOnly ? slf.kbp : slf.kb) < price) throw new ServerError(E_ERROR.INVALID_DATA);
            int free = paidOnly ? 0 : Math.Min(slf.kbnp, price);
            slf.kbnp -= free;
            slf.kbp -= price - free;
            slf.kb = slf.kbp + slf.kbnp;
        }

        // A newly drawn card at level 1, its parameters and hp from the card master.
        CardData.NetworkData NewCard(uint uid, int id)
        {
            var n = new CardData.NetworkData { uid = uid, id = id };
            if (Cards.TryGetValue(id, out var c))
            {
                n.param = new[] { c.nAtk, c.nDef, c.nSpd, c.nVir, c.nStg };
                n.max_hp = n.hp = c.nHp;
                if (n.sk.Length > 0) n.sk[0] = c.nInitSkill;
            }
            return n;
        }
    }
}
