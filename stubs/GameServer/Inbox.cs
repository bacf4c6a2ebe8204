// Stand-in for the game's server: the present box (a page at a time, filtered and sorted on the server's list; claiming moves
// the rewards into the player's state) and the missions (claiming one or a tab's cleared ones sends the rewards to the box).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        public const int PresentPageSize = 100;   // Present.MAX_SHOW_QUANTITY

        // The present's bit in the box's filter (PresentFilterDialog.FilterEnum; the getTypeFilterPos mapping of Present).
        static int PresentTypeBit(int rewardType)
        {
            switch ((RewardTypeEnum)rewardType)
            {
                case RewardTypeEnum.KOBAN: return (int)PresentFilterDialog.FilterEnum.KOBAN;
                case RewardTypeEnum.CARD: return (int)PresentFilterDialog.FilterEnum.BUSHO;
                case RewardTypeEnum.ZENI: return (int)PresentFilterDialog.FilterEnum.ZENI;
                case RewardTypeEnum.NYAPO: return (int)PresentFilterDialog.FilterEnum.NYAPO;
                case RewardTypeEnum.PROP: return (int)PresentFilterDialog.FilterEnum.GORON;
                case RewardTypeEnum.TRAINER:
                case RewardTypeEnum.REFINE_TRAINER:
                case RewardTypeEnum.LIMIT_BREAK_TRAINER:
                case RewardTypeEnum.TRAINER_RANDOM:
                case RewardTypeEnum.TRAINER_RANDOM_UNUSED: return (int)PresentFilterDialog.FilterEnum.MIKO;
                default: return (int)PresentFilterDialog.FilterEnum.OTHER;
            }
        }

        // A present shows when its type's bit and its expiry's bit (EXP: it expires, NOEXP: it does not) are both on.
        public static bool PresentPasses(PresentData.NetworkData x, int filter)
        {
            int exp = string.IsNullOrEmpty(x.ex) ? (int)PresentFilterDialog.FilterEnum.NOEXP : (int)PresentFilterDialog.FilterEnum.EXP;
            return (filter >> PresentTypeBit(x.rt) & 1) != 0 && (filter >> exp & 1) != 0;
        }

        // The box's page pg (clamped) of the filtered list, oldest first (rvs: newest first).
        static (PresentData.NetworkData[] list, int pg, int pages) PresentPage(Player p, int pg, int filter, bool reverse)
        {
            var all = p.prs.Where(x => PresentPasses(x, filter)).OrderBy(x => x.id).ToList();
            if (reverse) all.Reverse();
            int pages = Math.Max(1, (all.Count + PresentPageSize - 1) / PresentPageSize);
            pg = Math.Clamp(pg, 1, pages);
            return (all.Skip((pg - 1) * PresentPageSize).Take(PresentPageSize).ToArray(), pg, pages);
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_PRESENT_DATA_LIST)]
        NetworkRecieveData GetPresentDataList(Request q)
        {
            var s = q.Send<NetworkSendData_GetPresentDataList>();
            var (list, pg, pages) = PresentPage(q.Player, s.pg, s.flt, s.rvs != 0);
            return new NetworkRecieveData_GetPresentDataList { prsl = list, pg = pg, ttpg = pages };
        }

        // Claims the presents asked for (at most 100); one that would pass the most owned (a card beyond the storage) stays
        // in the box and sets mxerr. Answers with the page asked for after the claim.
        [Protocol(E_PROTOCOL.E_PROTOCOL_CLAIM_PRESENT)]
        NetworkRecieveData ClaimPresent(Request q)
        {
            var s = q.Send<NetworkSendData_ClaimPresent>();
            var p = q.Player;
            var r = new NetworkReceiveData_ClaimPresent();
            var got = new List<RewardData.NetworkData>();
            foreach (var id in (s.prsids ?? new uint[0]).Distinct().Take(100))
            {
                var x = p.prs.FirstOrDefault(y => y.id == id);
                if (x == null) continue;
                var rd = new RewardData.NetworkData { rt = x.rt, rid = x.rid, num = x.rn, src = x.src };
                if (!Give(p, rd)) { r.mxerr = 1; continue; }
                p.prs.Remove(x);
                got.Add(rd);
            }
            // grouped totals, as the result dialog lists them
            r.crl = got.GroupBy(g => (g.rt, g.rid)).Select(g => new RewardData.NetworkData { rt = g.Key.rt, rid = g.Key.rid, num = g.Sum(x => x.num), src = g.First().src }).ToArray();
            (r.prsl, r.pg, r.ttpg) = PresentPage(p, s.pg, s.flt, s.rvs != 0);
            r.ttpr = p.prs.Count;
            r.gd = PartOf(p.gd, new[] { "slf", "cd", "clc", "it" });
            return r;
        }

        // Puts a reward into the player's state; false when it would pass the most owned (cards beyond the storage).
        public bool Give(Player p, RewardData.NetworkData r)
        {
            var slf = p.gd.slf;
            var it = p.gd.it ??= new PlayerItemData.NetworkData();
            switch ((RewardTypeEnum)r.rt)
            {
                case RewardTypeEnum.KOBAN: slf.kbnp += r.num; slf.kb = slf.kbp + slf.kbnp; break;
                case RewardTypeEnum.ZENI: slf.zn += r.num; break;
                case RewardTypeEnum.NYAPO: slf.lp += r.num; break;
                case RewardTypeEnum.PROP:
                    switch (r.rid) { case 1: slf.pf += r.num; break; case 2: slf.pe += r.num; break; case 3: slf.pwi += r.num; break; case 4: slf.pwa += r.num; break; default: slf.ps += r.num; break; }
                    break;
                case RewardTypeEnum.ITEM:   // the item ids ItemMain lists: 1 kichi, 2 fuku, 3 scout feed, 4 skill teach, 5 skill refine,
                    short n = (short)r.num; // 6 limit break, 7-9 food recovery small, medium, large
                    switch (r.rid)
                    {
                        case 1: it.kc += n; break; case 2: it.fc += n; break; case 3: it.sf += n; break;
                        case 4: it.stt += n; break; case 5: it.srt += n; break; case 6: it.lbt += n; break;
                        case 7: it.frs += n; break; case 8: it.frm += n; break; case 9: it.frl += n; break;
                    }
                    break;
                case RewardTypeEnum.CARD:
                    var cards = p.gd.cd ?? new CardData.NetworkData[0];
                    if (cards.Length + r.num > slf.cdl) return false;
                    uint uid = cards.Length == 0 ? 0u : cards.Max(c => c.uid);
                    var owned = (p.gd.clc ?? new int[0]).ToList();
                    int word = (r.rid - 1) / 32;
                    while (owned.Count <= word) owned.Add(0);
                    owned[word] |= 1 << ((r.rid - 1) % 32);
                    p.gd.clc = owned.ToArray();
                    p.gd.cd = cards.Concat(Enumerable.Range(1, r.num).Select(i => NewCard(uid + (uint)i, r.rid))).ToArray();
                    break;
            }
            return true;
        }

        // The mission lists by the client's mission type (1: start-dash, normal, daily, weekly, 5: limited).
        static MissionData.NetworkData[][] MissionLists(GameData.NetworkData gd)
        {
            return new[] { gd.sdml, gd.ml, gd.dml, gd.wml, gd.lml }.Select(l => l ?? new MissionData.NetworkData[0]).ToArray();
        }

        // Claims one cleared mission (mid) or every cleared one of the type (mid 0): each reward goes to the present box.
        [Protocol(E_PROTOCOL.E_PROTOCOL_CLAIM_MISSION_REWARDS)]
        NetworkRecieveData ClaimMissionRewards(Request q)
        {
            var s = q.Send<NetworkSendData_ClaimMissionRewards>();
            var p = q.Player;
            var lists = MissionLists(p.gd);
            if (s.mt < 1 || s.mt > lists.Length) throw new ServerError(E_ERROR.INVALID_DATA);
            var ids = new int[lists.Length][];
            for (int i = 0; i < ids.Length; i++) ids[i] = new int[0];
            var claim = lists[s.mt - 1].Where(m => m.cl != 0 && m.rw == 0 && (s.mid == 0 || m.id == s.mid)).ToArray();
            foreach (var m in claim)
            {
                m.rw = 1;
                p.AddPresent(new RewardData.NetworkData { rt = m.rt, rid = m.rid, num = m.rn, src = 4 });   // source 4: a mission
            }
            ids[s.mt - 1] = claim.Select(m => m.id).ToArray();
            return new NetworkReceiveData_ClaimMissionRewards { id = ids, gd = PartOf(p.gd, new[] { "md" }) };
        }
    }
}
