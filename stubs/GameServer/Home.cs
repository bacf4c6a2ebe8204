// Stand-in for the game's server: Home (CheckHome: badges, banners, login bonus and the other login-time popups), the location
// reward, the Others menu's badges and the event banners. What the server runs (banners, login bonus campaigns,
// announcements, location rewards, ranking and phase notices) is in data/home.json; the days' rewards are the master table
// LoginBonusRewardData.csv. Rewards go to the player's present box.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace GameServer
{
    public partial class Player
    {
        public List<PresentData.NetworkData> prs = new List<PresentData.NetworkData>();   // present box
        public Dictionary<int, int> lgb = new Dictionary<int, int>();   // login bonus campaign id -> the last day id got
        public string lgbDay;                                           // the day (yyyy/MM/dd) of the last login bonus
        public List<int> annSeen = new List<int>();                     // announcements shown
        public List<int> lrdGot = new List<int>();                      // location rewards claimed
        public int hn;                                                  // times the helper card was used since the last Home
        public RewardData.NetworkData hlpr;                             // the helper reward waiting for the next Home
        public int nwf;                                                 // new followers
        public List<string> shown = new List<string>();                 // one-time notices shown ("rank:<start>", "talk:<card>")
        public int wrph, waph;                                          // the wrestle and war phases the last Home saw

        public void AddPresent(RewardData.NetworkData r)
        {
            uint id = prs.Count == 0 ? 1u : prs.Max(x => x.id) + 1;
            var now = DateTime.Now;
            prs.Add(new PresentData.NetworkData { id = id, rt = r.rt, rid = r.rid, rn = r.num, src = r.src,
                ex = now.AddDays(30).ToString(Server.DateFormat), ct = now.ToString(Server.DateFormat) });
        }
    }

    public class HomeConf
    {
        public class Location : LocationRewardData.NetworkData { public RewardData.NetworkData rd; }
        public BannerData.NetworkData[] banners = new BannerData.NetworkData[0];
        public LoginBonusData.NetworkData[] loginBonus = new LoginBonusData.NetworkData[0];
        public int loginBonusSource = 1;
        public int[] announcements = new int[0];
        public Location[] locationRewards = new Location[0];
        public int[] lotteryFeatureCards = new int[0];
        public int prevRank;                    // the player's place in the last daimyo friendship ranking (0: none)
        public int wrestlePhase = -1, warPhase;  // running phases (wrpid, wapid)
        public EventBannerEventData[] eventBanners = new EventBannerEventData[0];
    }

    public partial class Server
    {
        public const string DateFormat = "yyyy/MM/dd HH:mm:ss";
        HomeConf home;
        public HomeConf Home
        {
            get
            {
                return home ??= DataFile<HomeConf>("home.json");
            }
        }

        // A settings file of data/ (or the defaults when there is none).
        T DataFile<T>(string file) where T : new()
        {
            var path = Path.Combine(DataDir, file);
            return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : new T();
        }

        List<ConstLoginBonusData> loginBonusDays;
        static readonly MethodInfo startReadCsv = typeof(ConstBaseData).GetMethod("StartReadCsv", BindingFlags.Instance | BindingFlags.NonPublic);

        // A day of the login bonus, as the master table has it (null: no such row).
        public ConstLoginBonusData LoginBonusDay(int id)
        {
            if (loginBonusDays == null)
            {
                loginBonusDays = new List<ConstLoginBonusData>();
                var path = Path.Combine(DataDir, "master", "LoginBonusRewardData.csv");
                startReadCsv.Invoke(new ConstLoginBonusData(), null);
                foreach (var line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
                {
                    if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                    var c = new ConstLoginBonusData();
                    if (c.ReadCsv(new DataRW(line.SplitCsv(',')))) loginBonusDays.Add(c);
                }
            }
            return loginBonusDays.FirstOrDefault(d => d.id == id);
        }

        // True the first time a notice is asked for this player.
        static bool Once(Player p, string notice)
        {
            if (p.shown.Contains(notice)) return false;
            p.shown.Add(notice);
            return true;
        }

        // The wrestle and war phases Home and the event hub announce (data/home.json may fix them).
        int WrestlePhaseNow() { return Home.wrestlePhase >= 0 ? Home.wrestlePhase : WrestleHomePhase(); }
        int WarPhaseNow() { return Home.warPhase > 0 ? Home.warPhase : WarHomePhase(); }

        // The phase notice: the phase now when the last Home saw an earlier one (the first Home only notes it); else 0.
        static int PhaseNotice(ref int seen, int phase)
        {
            int notice = seen > 0 && phase > seen ? phase : 0;
            if (phase > 0) seen = phase;
            return notice;
        }

        public static int MissionsToClaim(GameData.NetworkData gd)
        {
            return new[] { gd.ml, gd.dml, gd.wml, gd.sdml, gd.lml }.Where(l => l != null).SelectMany(l => l).Count(m => m.cl != 0 && m.rw == 0);
        }

        // The running login bonus campaigns on the first Home of a day: each moves on a day (a serial one starts over after a
        // missed day or after its last day), today's reward goes to the present box. Later the same day: none.
        List<LoginBonusData.NetworkData> LoginBonusToday(Player p, DateTime now)
        {
            var got = new List<LoginBonusData.NetworkData>();
            string today = now.ToString("yyyy/MM/dd");
            if (p.lgbDay == today) return got;
            bool missed = p.lgbDay != now.AddDays(-1).ToString("yyyy/MM/dd");
            p.lgbDay = today;
            foreach (var c in Home.loginBonus)
            {
                if (!string.IsNullOrEmpty(c.st) && DateTime.ParseExact(c.st, DateFormat, null) > now) continue;
                if (!string.IsNullOrEmpty(c.ed) && DateTime.ParseExact(c.ed, DateFormat, null) < now) continue;
                int last = p.lgb.TryGetValue(c.id, out var l) ? l : 0;
                if (last >= c.edid && c.tp != (int)LoginBonusType.SERIAL) continue;   // all days got
                int day = last < c.stid || last >= c.edid || c.tp == (int)LoginBonusType.SERIAL && missed ? c.stid : last + 1;
                var row = LoginBonusDay(day);
                if (row == null) continue;
                p.lgb[c.id] = day;
                p.AddPresent(new RewardData.NetworkData { rt = (byte)row.reward_type, rid = row.reward_id, num = row.reward_num, src = Home.loginBonusSource });
                if (day == c.edid && c.brt != 0)
                    p.AddPresent(new RewardData.NetworkData { rt = (byte)c.brt, rid = c.brid, num = c.brn, src = Home.loginBonusSource });
                var sent = JsonConvert.DeserializeObject<LoginBonusData.NetworkData>(JsonConvert.SerializeObject(c));
                sent.gid = day;
                got.Add(sent);
            }
            return got;
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_CHECK_HOME)]
        NetworkRecieveData CheckHome(Request q)
        {
            var p = q.Player;
            var now = DateTime.Now;
            var conf = Home;
            var r = new NetworkReceiveData_CheckHome
            {
                gd = PartOf(p.gd, new[] { "slf", "it", "pr" }),
                lgb = LoginBonusToday(p, now).ToArray(),
                bnd = conf.banners,
                lfid = conf.lotteryFeatureCards.Where(c => Once(p, "talk:" + c)).ToArray(),
                wrpid = WrestlePhaseNow(),
                wapid = WarPhaseNow(),
            };
            r.wrpn = PhaseNotice(ref p.wrph, r.wrpid);
            r.wapn = PhaseNotice(ref p.waph, r.wapid);
            if (p.hlpr != null)
            {
                r.hn = p.hn;
                r.hlpr = p.hlpr;
                p.AddPresent(p.hlpr);
                p.hn = 0;
                p.hlpr = null;
            }
            var unseen = conf.announcements.Where(a => !p.annSeen.Contains(a)).ToArray();
            r.ann = unseen.Length;
            r.anid = unseen;
            p.annSeen.AddRange(unseen);
            if (conf.prevRank > 0 && Once(p, "rank:" + now.Date.AddDays(-14).ToString("yyyyMMdd")))
            {
                r.prv_rnk = conf.prevRank;
                r.prv_rnk_st = now.Date.AddDays(-14).ToString(DateFormat);
                r.rnk_st = now.Date.AddDays(-7).ToString(DateFormat);
                r.rnk_ed = now.Date.AddDays(7).ToString(DateFormat);
            }
            r.lrd = conf.locationRewards.Where(l => !p.lrdGot.Contains(l.id))
                .Select(l => new LocationRewardData.NetworkData { id = l.id, llg = l.llg, llt = l.llt, nm = l.nm }).ToArray();
            r.prsn = p.prs.Count;
            r.msn = MissionsToClaim(p.gd);
            return r;
        }

        // The client claims when the device is within the reward's allowance (it checks the distance); once a player.
        [Protocol(E_PROTOCOL.E_PROTOCOL_CHECK_LOCATION_REWARD)]
        NetworkRecieveData CheckLocationReward(Request q)
        {
            var s = q.Send<NetworkSendData_CheckLocationReward>();
            var p = q.Player;
            var l = Home.locationRewards.FirstOrDefault(x => x.id == s.id);
            if (l == null || p.lrdGot.Contains(l.id)) throw new ServerError(E_ERROR.INVALID_DATA);
            if (s.clm != 0)
            {
                p.lrdGot.Add(l.id);
                p.AddPresent(l.rd);
            }
            return new NetworkReceiveData_CheckLocationReward { rd = l.rd };
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_MENU_DATA)]
        NetworkRecieveData GetMenuData(Request q)
        {
            var p = q.Player;
            return new NetworkRecieveData_GetMenuData
            {
                ann = Home.announcements.Count(a => !p.annSeen.Contains(a)),
                prsn = p.prs.Count,
                msn = MissionsToClaim(p.gd),
                nwf = p.nwf,
            };
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_EVENT_BANNER)]
        NetworkRecieveData GetEventBanner(Request q)
        {
            return new NetworkReceiveData_GetEventBanner { eb = Home.eventBanners };
        }
    }
}
