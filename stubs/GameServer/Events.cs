// Stand-in for the game's server: events and requests. The running requests are the player's rqtd (RequestTypeData);
// a stage (request detail) is open when it is its request's first or the one before it is cleared (pr.cf bits);
// helpers are the other players' helper cards and the NPC helpers of data/events.json. EndRequest: a stage's rewards.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace GameServer
{
    public class EventsConf
    {
        public HelperData.NetworkData[] npcHelpers = new HelperData.NetworkData[0];
    }

    public partial class Server
    {
        EventsConf events;
        public EventsConf Events
        {
            get
            {
                return events ??= DataFile<EventsConf>("events.json");
            }
        }

        static bool Cleared(Player p, int detailId)
        {
            var cf = p.gd.pr?.cf;
            return detailId > 0 && cf != null && (cf[(detailId - 1) / 32] & (1u << ((detailId - 1) % 32))) != 0;
        }

        // A request stage ends (its battle or its dungeon): it is challenged; a clear gives its exp (the levels it covers, each
        // with PlayerLevelData's max rice), its zeni and its points: friendship (daimyo requests) or contribution (events);
        // a first clear sets its clear bit. Answers what the result screen is told: the points (apt) and the first clear (fcl).
        public (int apt, byte fcl) EndRequest(Player p, int detailId, bool clear)
        {
            var d = Table<ConstRequestDetailData>("RequestDetailData")[detailId];
            var pr = p.gd.pr;
            int w = (detailId - 1) / 32;
            uint bit = 1u << ((detailId - 1) % 32);
            if (d == null || pr == null) return (0, 0);
            pr.chf[w] |= bit;
            if (!clear) return (0, 0);
            bool first = !Cleared(p, detailId);
            pr.cf[w] |= bit;
            var slf = p.gd.slf;
            var levels = Table<ConstPlayerLevelData>("PlayerLevelData");
            slf.zn += d.zeni;
            slf.ex += d.exp;
            while (slf.lv < slf.mlv && levels[slf.lv + 1] != null && slf.ex >= levels.getTotalExpOfLevel(slf.lv + 1)) slf.fm = levels[++slf.lv].nMaxFood;
            if (d.request_id <= ConstRequestData.REQUEST_LIMIT) p.gd.dr.fl[d.request_id - 1] += d.affection_pt;
            else foreach (var r in p.gd.rqtd.Where(r => r.id == d.request_id)) r.rel += d.affection_pt;
            return (d.affection_pt, (byte)(first ? 1 : 0));
        }

        // A daimyo battle stage (rd_id): takes its rice, deck pd_id fights the stage's NPC team (NpcDeckData[npc_id]) as the
        // tutorial's battle is fought, its replay is stored, and EndRequest gives the stage's rewards.
        NetworkRecieveData DaimyoBattle(Player p, NetworkSendData_GetDaimyoBattleResultData s)
        {
            var d = Table<ConstRequestDetailData>("RequestDetailData")[s.rd_id];
            var npc = d == null || d.type != 1 ? null : Table<ConstNpcDeckData>("NpcDeckData")[d.npc_id];
            var deck = p.gd.dd?.FirstOrDefault(x => x.did == s.pd_id);
            if (npc == null || deck == null || !OpenStages(p).Contains(d.id)) throw new ServerError(E_ERROR.INVALID_DATA, "no such battle");
            p.gd.slf.fo = Math.Max(0, p.gd.slf.fo - d.rice_start);
            var (id, dt, won, units, hp, allies) = FightDeck(p, deck, Enumerable.Range(0, 5).Select(i => Table<ConstNpcCardData>("NpcCardData")[npc.GetNpcId(i)])
                .Where(n => n != null).Select(n => (n.nCardId, new[] { n.nMaxHp, n.nAtk, n.nDef, n.nSpd, n.nVir, n.nStg })), npc.weather, Math.Max(1, npc.leader));
            var (apt, fcl) = EndRequest(p, d.id, won);
            int[] Hp(IEnumerable<int> h) => h.Concat(new int[5]).Take(5).ToArray();
            return new NetworkRecieveData_GetDaimyoBattleResultData
            {
                gd = PartOf(p.gd, new[] { "slf", "pr" }), rep = new ReportData.NetworkData { id = id, pid = p.id, dt = dt }, dl = new DropListData[0],
                cl = (byte)(won ? 1 : 0), fcl = fcl, aid = new int[0], sc = 1, apt = apt,
                pu_st_hp = Hp(units.Take(allies).Select(u => u.p[0])), eu_st_hp = Hp(units.Skip(allies).Select(u => u.p[0])),
                pu_ed_hp = Hp(hp.Take(allies)), eu_ed_hp = Hp(hp.Skip(allies)),
            };
        }

        // The open stages of the running requests: a request's first stage, and each stage whose previous one is cleared.
        public IEnumerable<int> OpenStages(Player p)
        {
            var running = (p.gd.rqtd ?? new RequestTypeData.NetworkData[0]).Select(r => r.id).ToHashSet();
            var rows = Rows(Table<ConstRequestDetailData>("RequestDetailData")).Where(r => r.id > 0 && running.Contains(r.request_id)).ToList();
            foreach (var r in rows)
                if (r.detail_id == 1 || rows.Any(x => x.request_id == r.request_id && x.detail_id == r.detail_id - 1 && Cleared(p, x.id))) yield return r.id;
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_ONGOING_REQUEST_TYPES)]
        NetworkRecieveData GetOngoingRequestTypes(Request q)
        {
            var p = q.Player;
            var wr = WrestleInfo();
            var wa = WarInfo();
            var war = new NetworkReceiveData_GetWarData();     // the war rewards due, as the war screen would get them
            WarRewards(p, wa, war);
            return new NetworkRecieveData_GetOngoingRequestTypes
            {
                rtd = p.gd.rqtd ?? new RequestTypeData.NetworkData[0],
                gd = PartOf(p.gd, new[] { "slf", "pr" }),
                wrid = wr, wrpd = wr == null ? null : WrestlePlayer(p), wrrd = p.wr == null ? null : PhaseRewards(p, wr),
                wrpn = (byte)PhaseNotice(ref p.wrph, WrestlePhaseNow()),
                waid = wa, wapd = wa == null ? null : p.war ?? new WarPlayerData.NetworkData(), warprd = war.warprd, warrd = war.warrd,
                wapn = (byte)PhaseNotice(ref p.waph, WarPhaseNow()),
                mock = 1, mpd = Mock(p),
            };
        }

        // type 1: the daimyo requests (ids up to 16); otherwise the request eid.
        [Protocol(E_PROTOCOL.E_PROTOCOL_GETAVAILABLEREQUESTS)]
        NetworkRecieveData GetAvailableRequests(Request q)
        {
            var s = q.Send<NetworkSendData_GetAvailableRequests>();
            var p = q.Player;
            var details = Table<ConstRequestDetailData>("RequestDetailData");
            var rid = OpenStages(p).Where(id => s.type == 1 ? details[id].request_id <= ConstRequestData.REQUEST_LIMIT : details[id].request_id == s.eid).ToArray();
            if (rid.Length == 0) throw new ServerError(204);
            return new NetworkRecieveData_GetAvailableRequests { rid = rid, dr = p.gd.dr ?? new DaimyoRelationData.NetworkData() };
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_HELPER_LIST)]
        NetworkRecieveData GetHelperList(Request q)
        {
            var p = q.Player;
            var list = new List<HelperData.NetworkData>();
            foreach (var o in Players.Where(o => o != p && o.gd.cd != null))
            {
                var c = OfferedHelper(o);
                if (c != null) list.Add(new HelperData.NetworkData { cd = c, hpid = o.id.ToString(), nm = o.gd.slf.nm, lv = o.gd.slf.lv, si = "", lu = DateTime.Now.AddHours(-2).ToString(DateFormat),
                    tg = (byte)(p.follows.Contains(o.id) ? 1 : 0), flw = (byte)(o.follows.Contains(p.id) ? 1 : 0), fav = (byte)(p.favs.Contains(o.id) ? 1 : 0) });
            }
            list.AddRange(Events.npcHelpers);
            return new NetworkReceiveData_GetHelperList { hl = list.ToArray(), ct = DateTime.Now.ToString(DateFormat) };
        }

        // A player's helper card as the helper list offers it: a copy under the player's id (card uids are per player; the
        // dungeon asks for the chosen helper by this id).
        CardData.NetworkData OfferedHelper(Player o)
        {
            var c = o.gd.cd.FirstOrDefault(x => x.uid == o.gd.slf.hid) ?? o.gd.cd.FirstOrDefault();
            if (c == null) return null;
            c = JsonConvert.DeserializeObject<CardData.NetworkData>(JsonConvert.SerializeObject(c));
            c.uid = o.id;
            return c;
        }
    }
}
