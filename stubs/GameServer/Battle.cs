// Stand-in for the game's server: mock battles (演習). The rival is the player's own five weakest cards under the name Kageyama;
// a match is fought as FightDeck fights, and its replay stored (a draw when both sides stand after its turns). Rating starts at 1500: +16 a win, -16 a loss;
// the rank is among the player and the rival (1500).
using System;
using System.Linq;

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
            var (id, dt, won, _, hp, allies) = FightDeck(p, deck, MockRivalCards(p).Select(CardMaster).Select(Unit), 0, 1);
            byte res = Result(won, hp, allies);
            var m = Mock(p);
            m.mmr += res == 1 ? 16 : res == 2 ? -16 : 0;
            if (res == 1) m.wnn++;
            return new NetworkRecieveData_GetMockBattleResult
            {
                res = res, n_rnk = m.mmr >= 1500 ? 1 : 2, mpd = m,
                rep = new ReportData.NetworkData { id = id, pid = p.id, dt = dt },
            };
        }
    }
}
