// Stand-in for the game's server: the koban shop (data/shop.json: the commands each list sells, KobanCommandType names), its
// purchases, the birth date gate, the store's receipts (only the store stand-in's test purchases) and food tickets.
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
        public int birthYear, birthMonth;                            // 0: not registered (blt 0)
        public List<string> receipts = new List<string>();          // store transactions already credited
    }

    public class ShopRow : ShopData.NetworkData
    {
        public string type;                                          // itc, exc, fdc, swc, war
        public string cmd { set { cid = (int)Enum.Parse<KobanCommandType>(value); } }
    }

    public partial class Server
    {
        List<ShopRow> shop;
        List<ConstBillingItemData> billing;

        // The billing master rows (data/master/BillingItem.csv), read with the game's own record class.
        List<ConstBillingItemData> BillingItems
        {
            get
            {
                if (billing != null) return billing;
                billing = new List<ConstBillingItemData>();
                typeof(ConstBaseData).GetMethod("StartReadCsv", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new ConstBillingItemData(), null);
                var path = Path.Combine(DataDir, "master", "BillingItem.csv");
                foreach (var line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
                {
                    if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                    var c = new ConstBillingItemData();
                    if (c.ReadCsv(new DataRW(line.SplitCsv(',')))) billing.Add(c);
                }
                return billing;
            }
        }

        public List<ShopRow> Shop
        {
            get
            {
                return shop ??= DataFile<List<ShopRow>>("shop.json");
            }
        }

        // The count the player holds of what a command sells (curc), or -1 when it is not kept here.
        int Held(Player p, int cid)
        {
            var it = p.gd.it ?? (p.gd.it = new PlayerItemData.NetworkData());
            switch ((KobanCommandType)cid)
            {
                case KobanCommandType.SCOUT_FEED: return it.sf;
                case KobanCommandType.REFINE_TRAINER_UNCOMMON:
                case KobanCommandType.REFINE_TRAINER_RARE:
                case KobanCommandType.REFINE_TRAINER_SUPERRARE:
                    int i = cid - (int)KobanCommandType.REFINE_TRAINER_UNCOMMON;
                    return p.gd.rtd != null && i < p.gd.rtd.Length ? p.gd.rtd[i] : 0;
                case KobanCommandType.INCREASE_CARD_LIMIT: return p.gd.slf.cdl;
                case KobanCommandType.RECOVER_FOOD: return p.gd.slf.fo;
                case KobanCommandType.INCREASE_BUILD_CAT: return Village(p) != null ? (int)Village(p)["cl"] : 0;
                case KobanCommandType.WRESTLE_STEW: return p.wr == null ? -1 : Stew(p).stew;
                case KobanCommandType.WAR_RICEBALL: return p.war == null ? -1 : WarPlayer(p).rb;
            }
            if (cid >= (int)KobanCommandType.BUILDING_FIRE && cid <= (int)KobanCommandType.BUILDING_NP)
                return Village(p)?["bnu"] is JArray bnu && BuildingType(cid) < bnu.Count ? (int)bnu[BuildingType(cid)] : 0;
            return -1;
        }

        static int BuildingType(int cid) { return cid - (int)KobanCommandType.BUILDING_FIRE + 2; }   // FIRE..NP: building types 2..8
        static JObject Village(Player p) { return p.more.TryGetValue("vlg", out var v) ? v as JObject : null; }

        static void Add(Player p, int cid, int n)
        {
            var it = p.gd.it;
            switch ((KobanCommandType)cid)
            {
                case KobanCommandType.SCOUT_FEED: it.sf = (short)(it.sf + n); return;
                case KobanCommandType.INCREASE_CARD_LIMIT: p.gd.slf.cdl += n; return;
                case KobanCommandType.RECOVER_FOOD: p.gd.slf.fo += n; return;
                case KobanCommandType.INCREASE_BUILD_CAT: Village(p)["cl"] = (int)Village(p)["cl"] + n; return;
            }
            if (cid >= (int)KobanCommandType.REFINE_TRAINER_UNCOMMON && cid <= (int)KobanCommandType.REFINE_TRAINER_SUPERRARE)
            {
                int i = cid - (int)KobanCommandType.REFINE_TRAINER_UNCOMMON;
                if (p.gd.rtd == null || p.gd.rtd.Length <= i) Array.Resize(ref p.gd.rtd, Math.Max(4, i + 1));
                p.gd.rtd[i] += n;
            }
            else if (Village(p)?["bnu"] is JArray bnu) bnu[BuildingType(cid)] = (int)bnu[BuildingType(cid)] + n;
        }

        ShopData.NetworkData Row(Player p, ShopRow r)
        {
            var n = JsonConvert.DeserializeObject<ShopData.NetworkData>(JsonConvert.SerializeObject(r));
            n.curc = Held(p, r.cid);
            if (r.cid == (int)KobanCommandType.RECOVER_FOOD) n.lim = p.gd.slf.fm;
            n.mx = n.curc + n.num <= n.lim ? 1 : 0;
            return n;
        }

        // A list of koban commands (or, for "bkc", the billing items with blt: whether the birth date is registered).
        [Protocol(E_PROTOCOL.E_PROTOCOL_KOBAN_COMMAND_DATA)]
        NetworkRecieveData GetShopKobanCommandData(Request q)
        {
            var type = q.Send<NetworkSendData_GetShopKobanCommandData>().type;
            var p = q.Player;
            var r = new NetworkReceiveData_GetShopKobanCommandData { blt = p.birthYear != 0 ? 1 : 0 };
            if (type == "bkc")
                r.dtl = BillingItems.Select(b => new ShopData.NetworkData
                {
                    cid = b.id, num = b.nAmount, pc = b.priceAndroid, lim = b.nLimit, mx = 1, st = "2020/01/01 00:00:00", ed = "2099/12/31 23:59:59"
                }).ToArray();
            else r.dtl = Shop.Where(s => s.type == type && Held(p, s.cid) >= 0).Select(s => Row(p, s)).ToArray();
            return r;
        }

        // Buys num packs of a command: refused (sc 0) past its limit or with too little koban.
        [Protocol(E_PROTOCOL.E_PROTOCOL_EXECUTE_KOBAN_COMMAND)]
        NetworkRecieveData ExecuteKobanCommand(Request q)
        {
            var s = q.Send<NetworkSendData_ExecuteKobanCommand>();
            var p = q.Player;
            var row = Shop.FirstOrDefault(r => r.cid == s.cid && r.type != "swc" && r.type != "war");   // stew, riceballs: their own protocols
            if (row == null || s.num <= 0 || Held(p, s.cid) < 0) throw new ServerError(E_ERROR.INVALID_DATA, "no koban command " + s.cid);
            int n = row.num * s.num, price = row.pc * s.num, lim = row.cid == (int)KobanCommandType.RECOVER_FOOD ? p.gd.slf.fm + row.num : row.lim;
            var r = new NetworkReceiveData_ExecuteKobanCommand { lim = row.lim };
            if (Held(p, s.cid) + n <= lim && p.gd.slf.kb >= price)
            {
                PayKoban(p.gd.slf, price, false);
                Add(p, s.cid, n);
                r.sc = 1;
            }
            r.curc = Held(p, s.cid);
            r.gd = PartOf(p.gd, new[] { "slf", "it", "rtd" });
            return r;
        }

        // The birth date, once (a second one is refused).
        [Protocol(E_PROTOCOL.E_PROTOCOL_SET_PLAYER_DOB)]
        NetworkRecieveData SetAge(Request q)
        {
            var s = q.Send<NetworkSendData_SetAge>();
            var p = q.Player;
            bool ok = p.birthYear == 0 && s.yr > 1900 && s.yr <= DateTime.Now.Year && s.mth >= 1 && s.mth <= 12;
            if (ok) { p.birthYear = s.yr; p.birthMonth = s.mth; }
            return new NetworkRecieveData_SetAge { sc = (byte)(ok ? 1 : 0), blt = p.birthYear != 0 ? 1 : 0 };
        }

        // A store receipt: credited once, and only one the store stand-in made for a test-paid purchase (GPA.TEST-n).
        [Protocol(E_PROTOCOL.E_PROTOCOL_CHARGE_ANDROID)]
        NetworkRecieveData ChargeAndroid(Request q)
        {
            var p = q.Player;
            var r = new NetworkRecieveData_ChargeAndroid();
            try
            {
                var receipt = JObject.Parse(q.Send<NetworkSendData_ChargeAndroid>().receipt ?? "{}");
                var tid = (string)receipt["TransactionID"];
                var product = (string)JObject.Parse((string)JObject.Parse((string)receipt["Payload"])["json"])["productId"];
                var item = BillingItems.FirstOrDefault(b => b.androidProductId == product);
                if ((string)receipt["Store"] == "GooglePlay" && tid != null && tid.StartsWith("GPA.TEST-") && item != null && !p.receipts.Contains(tid))
                {
                    p.receipts.Add(tid);
                    p.gd.slf.kbp += item.nPaidAmt;
                    p.gd.slf.kbnp += item.nNonPaidAmt;
                    p.gd.slf.kb = p.gd.slf.kbp + p.gd.slf.kbnp;
                    r.sc = true;
                }
            }
            catch (JsonException) { }
            r.gd = PartOf(p.gd, new[] { "slf" });
            return r;
        }

        // Food from tickets (items 7, 8, 9: 10, 20, 30 food each), as many as held.
        [Protocol(E_PROTOCOL.E_PROTOCOL_EXEC_FOOD_RECOVERY_TICKET)]
        NetworkRecieveData ExecFoodRecoveryTicket(Request q)
        {
            var s = q.Send<NetworkSendData_ExecFoodRecoveryTicket>();
            var p = q.Player;
            var it = p.gd.it ?? (p.gd.it = new PlayerItemData.NetworkData());
            if (s.id < 7 || s.id > 9 || s.num <= 0) throw new ServerError(E_ERROR.INVALID_DATA, "no food ticket " + s.id);
            int held = s.id == 7 ? it.frs : s.id == 8 ? it.frm : it.frl;
            if (held < s.num) throw new ServerError(E_ERROR.INVALID_DATA, "too few tickets");
            held -= s.num;
            if (s.id == 7) it.frs = (short)held; else if (s.id == 8) it.frm = (short)held; else it.frl = (short)held;
            p.gd.slf.fo += (s.id - 6) * 10 * s.num;
            return new NetworkReceiveData_ExecFoodRecoveryTicket { gd = PartOf(p.gd, new[] { "slf", "it" }) };
        }
    }
}
