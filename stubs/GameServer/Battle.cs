// Stand-in for the game's server: mock battles (演習). The rival is the player's own five weakest cards under the name Kageyama;
// a match is won by the side whose cards' attack adds up higher (a draw when even). Rating starts at 1500: +16 a win, -16 a loss;
// the rank is among the player and the rival (1500).
using System;
using System.Linq;
using Newtonsoft.Json;

namespace GameServer
{
    public partial class Player
    {
        public MockPlayerData.NetworkData mock;      // mock battle standing (null: none played yet)
    }

    public partial class Server
    {
        const string MockRival = "Kageyama";

        MockPlayerData.NetworkData Mock(Player p)
        {
            return p.mock ??= new MockPlayerData.NetworkData { name = p.gd.slf.nm, mmr = 1500, wnn = 0 };
        }

        CardData.NetworkData[] MockRivalCards(Player p)
        {
            return OwnedCards(p).OrderBy(c => CardMaster(c).nAtk).ThenBy(c => c.uid).Take(5).ToArray();
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_MOCK_SETUP_DATA)]
        NetworkRecieveData GetMockSetupData(Request q)
        {
            var p = q.Player;
            var cards = MockRivalCards(p).Concat(new CardData.NetworkData[5]).Take(5).ToArray();
            return new NetworkReceiveData_GetMockSetupData
            {
                mpd = Mock(p), empd = new MockPlayerData.NetworkData { name = MockRival, mmr = 1500, wnn = 0 }, bf = 1, wt = 0,
                emdd = new MockDeckData.NetworkData { ldr = 1, fid = 1, cards = cards },
            };
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_MOCK_BATTLE_RESULT)]
        NetworkRecieveData GetMockBattleResult(Request q)
        {
            var p = q.Player;
            var s = q.Send<NetworkSendData_GetMockBattleResult>();
            var deck = p.gd.dd.FirstOrDefault(d => d.did == s.pd_id) ?? throw new ServerError(E_ERROR.INVALID_DATA, "no deck " + s.pd_id);
            int mine = new[] { deck.cid1, deck.cid2, deck.cid3, deck.cid4, deck.cid5 }.Where(u => u != 0).Sum(u => CardMaster(Card(p, u)).nAtk);
            int theirs = MockRivalCards(p).Sum(c => CardMaster(c).nAtk);
            byte res = mine > theirs ? (byte)1 : mine < theirs ? (byte)2 : (byte)3;
            var m = Mock(p);
            m.mmr += res == 1 ? 16 : res == 2 ? -16 : 0;
            if (res == 1) m.wnn++;
            uint id = (uint)(replays.Count + 1);
            string dt = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            replays[id] = (dt.Replace('/', '-'), JsonConvert.SerializeObject(new { result = res, weather = 0, land_type = 1, player_side = 1, player_formation = 0,
                opponent_formation = 0, player_leader = 1, opponent_leader = 1, player_healths = new[] { 1 }, opponent_healths = new[] { 1 }, total_turn = 0, turns = new object[0] }));
            return new NetworkRecieveData_GetMockBattleResult
            {
                res = res, n_rnk = m.mmr >= 1500 ? 1 : 2, mpd = m,
                rep = new ReportData.NetworkData { id = id, pid = p.id, dt = dt },
            };
        }
    }
}
