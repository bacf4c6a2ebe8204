// Stand-in for the game's server: recruiting (employing) cards for property points.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        public const int EmployablePerCard = 5, EmployPricePerRank = 10;

        readonly Dictionary<Player, Dictionary<int, int>> employed = new Dictionary<Player, Dictionary<int, int>>();

        // The offers (the regular tab): each released card, priced EmployPricePerRank x rank points of its own property,
        // EmployablePerCard times per player. Offer id = card id.
        List<EmployData.NetworkData> EmployOffers(Player p)
        {
            if (!employed.TryGetValue(p, out var done)) employed[p] = done = new Dictionary<int, int>();
            return Rows<ConstCardData>("CardData").Values.Where(m => m.id > 0 && m.nReleaseFlag != 0).OrderBy(m => m.id).Select(m =>
            {
                var prop = new int[5];
                prop[Math.Min(Math.Max((int)m.nProperty, 0), 4)] = EmployPricePerRank * m.nRank;
                done.TryGetValue(m.id, out var n);
                return new EmployData.NetworkData { id = m.id, cid = m.id, ex = string.Empty, prop = prop, en = EmployablePerCard - n, men = EmployablePerCard };
            }).Where(e => e.en > 0).ToList();
        }

        static int[] Points(SelfData.NetworkData s) { return new[] { s.pf, s.pe, s.pwi, s.pwa, s.ps }; }

        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_EMPLOY_DATA)]
        NetworkRecieveData GetEmployData(Request q)
        {
            return new NetworkReceiveData_GetEmployData { epl = EmployOffers(q.Player), lepl = new List<EmployData.NetworkData>(), cepl = new List<EmployData.NetworkData>() };
        }

        // num copies of the offer's card, paid with property points; refused beyond the employable count, the points owned
        // or the card storage.
        [Protocol(E_PROTOCOL.E_PROTOCOL_DO_EMPLOY)]
        NetworkRecieveData DoEmploy(Request q)
        {
            var s = q.Send<NetworkSendData_DoEmploy>();
            var p = q.Player;
            var offer = EmployOffers(p).FirstOrDefault(e => e.id == s.id);
            var slf = p.gd.slf;
            var have = Points(slf);
            if (offer == null || s.num < 1 || s.num > offer.en || Enumerable.Range(0, 5).Any(i => offer.prop[i] * s.num > have[i])
                || OwnedCards(p).Count + s.num > slf.cdl)
                throw new ServerError(E_ERROR.INVALID_DATA, "employ");
            slf.pf -= offer.prop[0] * s.num; slf.pe -= offer.prop[1] * s.num; slf.pwi -= offer.prop[2] * s.num; slf.pwa -= offer.prop[3] * s.num; slf.ps -= offer.prop[4] * s.num;
            uint uid = OwnedCards(p).Select(c => c.uid).DefaultIfEmpty(0u).Max();
            p.gd.cd = OwnedCards(p).Concat(Enumerable.Range(1, s.num).Select(i => NewCard(uid + (uint)i, offer.cid))).ToArray();
            var done = employed[p];
            done.TryGetValue(offer.id, out var n);
            done[offer.id] = n + s.num;
            return new NetworkReceiveData_DoEmploy { gd = new GameData.NetworkData { slf = slf, cd = p.gd.cd }, epl = EmployOffers(p) };
        }
    }
}
