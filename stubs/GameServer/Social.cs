// Stand-in for the game's server: profiles, follows and favourites, the friend search, the ranking tables and the battle
// reports. The other players are the seeded ones of data/players; a player's ID on screen is its id.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace GameServer
{
    public partial class Player
    {
        public string cmt = "";                                          // self introduction
        public List<uint> follows = new List<uint>();                    // players this one follows
        public List<uint> favs = new List<uint>();                       // favourite follows
        public Dictionary<int, int> score = new Dictionary<int, int>();  // ranking type -> points
        public List<ReportData.NetworkData> reports = new List<ReportData.NetworkData>();
        public Dictionary<uint, Newtonsoft.Json.Linq.JToken> replays;    // seeded reports' replays, by report id
        public int lastSeen = 3600;                                       // seconds since last seen
    }

    // NetworkRecieveData_GetRankingData<T>'s fields (its generic property, gnr decoded, is the client's).
    public class RankingAnswer : NetworkRecieveData
    {
        public int pg, mpg, rnk, prv_rnk, tl;
        public byte st;
        public RankData.NetworkData[] rdl;
        public BannerData.NetworkData[] bnd;
        public string gnr;
    }

    public partial class Server
    {
        public const int MaxNameLength = 10, MaxIntroLength = 20;
        public int RankingPageSize = 3;   // small, so that the seeded players fill more than one page

        Player Other(string uid)
        {
            uint.TryParse(uid, out var id);
            return FindPlayer(id) ?? throw new ServerError(E_ERROR.SYSTEM_ERROR, "no player " + uid);
        }

        static CardData.NetworkData Helper(Player p) { return p.gd.cd?.FirstOrDefault(c => c.is_helper) ?? p.gd.cd?.FirstOrDefault(); }

        ProfileData.NetworkData ProfileOf(Player me, Player p)
        {
            return new ProfileData.NetworkData
            {
                uid = p.id.ToString(), name = p.gd.slf.nm, cmt = p.cmt, lvl = p.gd.slf.lv, aclg = Math.Max(1, p.gd.slf.lp),
                isf = (byte)(me.follows.Contains(p.id) ? 1 : 0), isfr = (byte)(p.follows.Contains(me.id) ? 1 : 0),
                cnf = (byte)(me != p && !me.follows.Contains(p.id) ? 1 : 0), hc = Helper(p),
                prd = Enum.GetValues(typeof(RankingType)).Cast<RankingType>().Where(t => p.score.ContainsKey((int)t)).Select(t =>
                    new ProfileRankData.NetworkData { type = (int)t, n_rnk = RankOf(p, (int)t), bnr = "banner_ranking_" + (int)t, lu = 10 }).ToArray(),
            };
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_PROFILE_DATA)]
        NetworkRecieveData GetProfile(Request q)
        {
            var uid = q.Send<NetworkSendData_GetProfile>().uid;
            return ProfileOf(q.Player, string.IsNullOrEmpty(uid) || uid == "0" ? q.Player : Other(uid));
        }

        // Name (1 to 10 characters) or intro (at most 20); a field left out keeps its value.
        [Protocol(E_PROTOCOL.E_PROTOCOL_SAVE_PROFILE_DATA)]
        NetworkRecieveData SaveProfile(Request q)
        {
            var s = q.Send<NetworkSendData_UpdateProfile>();
            if (s.name != null && (s.name.Trim().Length == 0 || s.name.Length > MaxNameLength)) throw new ServerError(E_ERROR.SYSTEM_ERROR);
            if (s.cmt != null && s.cmt.Length > MaxIntroLength) throw new ServerError(E_ERROR.SYSTEM_ERROR);
            if (s.name != null) q.Player.gd.slf.nm = s.name;
            if (s.cmt != null) q.Player.cmt = s.cmt;
            return ProfileOf(q.Player, q.Player);
        }

        // t_uid: follow or unfollow that player; p_uid: remove that follower.
        [Protocol(E_PROTOCOL.E_PROTOCOL_TOGGLE_FOLLOW_STATUS)]
        NetworkRecieveData ToggleFollow(Request q)
        {
            var s = q.Send<NetworkSendData_ToggleFollowStatus>();
            var me = q.Player;
            if (!string.IsNullOrEmpty(s.t_uid))
            {
                var t = Other(s.t_uid);
                if (t == me) return new NetworkReceiveData_ToggleFollowStatus();
                if (me.follows.Remove(t.id)) me.favs.Remove(t.id);
                else
                {
                    if (me.follows.Count >= me.gd.slf.fol) throw new ServerError(E_ERROR.OWNFOLLOWMAXED);
                    if (Players.Count(x => x.follows.Contains(t.id)) >= Math.Max(t.gd.slf.frl, 1)) throw new ServerError(E_ERROR.TARGETFOLLOWERMAXED);
                    me.follows.Add(t.id);
                    t.nwf++;
                }
            }
            else if (!string.IsNullOrEmpty(s.p_uid))
            {
                if (!Other(s.p_uid).follows.Remove(me.id)) return new NetworkReceiveData_ToggleFollowStatus();
            }
            else return new NetworkReceiveData_ToggleFollowStatus();
            return new NetworkReceiveData_ToggleFollowStatus { istg = 1 };
        }

        FriendData.NetworkData FriendOf(Player me, Player p)
        {
            return new FriendData.NetworkData
            {
                name = p.gd.slf.nm, lvl = p.gd.slf.lv, uid = p.id.ToString(), lu = (uint)p.lastSeen, hc = Helper(p),
                fav = (byte)(me.favs.Contains(p.id) ? 1 : 0), isf = (byte)(me.follows.Contains(p.id) ? 1 : 0),
                isfr = (byte)(p.follows.Contains(me.id) ? 1 : 0), cmt = p.cmt, cnf = (byte)(me != p && !me.follows.Contains(p.id) ? 1 : 0),
                add = DateTime.Now.ToString(DateFormat),
            };
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_FRIEND_DATA_LIST)]
        NetworkRecieveData GetFriendList(Request q)
        {
            var me = q.Player;
            return new NetworkReceiveData_GetFriendList
            {
                flw = me.follows.Select(FindPlayer).Where(p => p != null).Select(p => FriendOf(me, p)).ToArray(),
                flwr = Players.Where(p => p.follows.Contains(me.id)).Select(p => FriendOf(me, p)).ToArray(),
                nwf = me.nwf,
            };
        }

        // By ID (exact) or by a part of the name.
        [Protocol(E_PROTOCOL.E_PROTOCOL_SEARCH_FRIEND)]
        NetworkRecieveData SearchFriend(Request q)
        {
            var s = q.Send<NetworkSendData_SearchFriend>();
            var me = q.Player;
            var found = Players.Where(p => p != me && (!string.IsNullOrEmpty(s.uid) ? p.id.ToString() == s.uid
                : !string.IsNullOrEmpty(s.name) && (p.gd.slf.nm ?? "").Contains(s.name)));
            return new NetworkReceiveData_SearchFriend { fdl = found.Select(p => FriendOf(me, p)).ToArray() };
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_TOGGLE_FAVOURITE_STATUS)]
        NetworkRecieveData ToggleFavorite(Request q)
        {
            var t = Other(q.Send<NetworkSendData_ToggleFavoriteStatus>().t_uid);
            var me = q.Player;
            if (!me.follows.Contains(t.id)) return new NetworkReceiveData_ToggleFavoriteStatus();
            if (!me.favs.Remove(t.id)) me.favs.Add(t.id);
            return new NetworkReceiveData_ToggleFavoriteStatus { istg = 1 };
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_CLEAR_NEW_FOLLOWER_NOTIFY)]
        NetworkRecieveData ClearNewFollowerNotify(Request q)
        {
            q.Player.nwf = 0;
            return new NetworkRecieveData();
        }

        // A type's table: the players with points, best first.
        List<Player> Table(int type) { return Players.Where(p => p.score.ContainsKey(type)).OrderByDescending(p => p.score[type]).ThenBy(p => p.id).ToList(); }

        RankData.NetworkData RankOf(Player p, int type)
        {
            return new RankData.NetworkData { rnk = Table(type).IndexOf(p) + 1, name = p.gd.slf.nm, prm = p.score[type].ToString(), uid = p.id.ToString() };
        }

        // pg 0: the page holding the player's own row; a banner for each table that has rows. Wrestle's participants: the player's
        // league with its grade, dates and size; war: the players of the side (WarRankingType: left, right) by war points, with
        // the war's period and the player's standing in its own side.
        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_RANKING_DATA)]
        NetworkRecieveData GetRankingData(Request q)
        {
            var s = q.Send<NetworkSendData_GetRankingData>();
            var me = q.Player;
            var table = Table(s.rt).Select(p => RankOf(p, s.rt)).ToList();
            string gnr = "{}";
            if (s.rt == (int)RankingType.WRESTLE && s.srt == (int)RankingSubType.WRESTLE_PARTICIPATING)
            {
                var league = League(me);
                var info = WrestleInfo();
                table = league.Select(r => new RankData.NetworkData { rnk = r.wrpd.rnk, name = r.wrpd.name, prm = r.wrpd.bp.ToString(), uid = r.wrpd.uid }).ToList();
                var mine = league.First(r => r.own == 1).wrpd;
                gnr = JsonConvert.SerializeObject(new WrestleGenericParam.NetworkData { grade = mine.grade, mbp = mine.tbp, st = info.st, ed = info.ed, cnt = league.Length });
            }
            else if (s.rt == (int)RankingType.WAR)
            {
                var w = WarPlayer(me);
                var info = WarInfo();
                table = WarRanking(s.srt % 2 == 0 ? 1 : 2)
                    .Select((p, i) => new RankData.NetworkData { rnk = i + 1, name = p.gd.slf.nm, prm = p.war.twp.ToString(), uid = p.id.ToString() }).ToList();
                gnr = JsonConvert.SerializeObject(new WarGenericParam.NetworkData { pt = w.twp, side = w.side, rnk = w.side == 0 ? 0 : w.rnk,
                    ph = info.ph, st = info.st, ed = info.ed, dm_lf = info.dm_lf, dm_rg = info.dm_rg });
            }
            int own = table.FindIndex(r => r.uid == me.id.ToString());
            int pages = Math.Max(1, (table.Count + RankingPageSize - 1) / RankingPageSize);
            int pg = s.pg <= 0 ? (own < 0 ? 1 : own / RankingPageSize + 1) : Math.Min(s.pg, pages);
            return new RankingAnswer
            {
                pg = pg, mpg = pages, st = (byte)(own < 0 ? 0 : 2), rnk = own + 1, tl = 3 * 24 * 60,
                rdl = table.Skip((pg - 1) * RankingPageSize).Take(RankingPageSize).ToArray(),
                bnd = Enum.GetValues(typeof(RankingType)).Cast<int>().Where(t => Table(t).Count > 0)
                    .Select(t => new BannerData.NetworkData { type = (int)BannerType.RANKING, id = t, bnr = "banner_ranking_" + t }).ToArray(),
                gnr = gnr,
            };
        }

        // The seeded reports' replays join the replay table (their ids come first: the fights' replays number on from them).
        void SeedReplays()
        {
            foreach (var p in Players.Where(p => p.replays != null))
                foreach (var r in p.reports.Where(r => p.replays.ContainsKey(r.id)))
                    replays[r.id] = (r.dt.Replace('/', '-'), p.replays[r.id].ToString(Newtonsoft.Json.Formatting.None));
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_GETREPORT)]
        NetworkRecieveData GetReport(Request q)
        {
            bool all = q.Send<NetworkSendData_GetReport>().all != 0;
            return new NetworkRecieveData_GetReport { rd = q.Player.reports.Where(r => all || (r.flg & 1) == 0).ToArray() };
        }

        // Flags: read 1, protect 2, public 32. A protected report is not deleted.
        [Protocol(E_PROTOCOL.E_PROTOCOL_EDITREPORT)]
        NetworkRecieveData EditReports(Request q)
        {
            var s = q.Send<NetworkSendData_EditReport>();
            var rs = q.Player.reports.Where(r => s.rid != null && s.rid.Contains(r.id)).ToList();
            foreach (var r in rs)
            {
                switch ((EditReport)s.act)
                {
                    case global::EditReport.READ: r.flg |= 1; break;
                    case global::EditReport.UNREAD: r.flg &= unchecked((byte)~1); break;
                    case global::EditReport.PROTECT: r.flg |= 2; break;
                    case global::EditReport.UNPROTECT: r.flg &= unchecked((byte)~2); break;
                    case global::EditReport.OPENPUBLIC: r.flg |= 32; break;
                    case global::EditReport.CLOSEPUBLIC: r.flg &= unchecked((byte)~32); break;
                    case global::EditReport.DELETE: if ((r.flg & 2) == 0) q.Player.reports.Remove(r); break;
                }
            }
            return new NetworkRecieveData_GetReport { rd = rs.ToArray() };
        }
    }
}
