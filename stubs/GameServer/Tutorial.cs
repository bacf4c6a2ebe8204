// Stand-in for the game's server: the tutorial's first steps (name registration, confirming the first three cards).
using System;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        // The name of a new player (tutorial INIT -> REGISTERED). err 1: no name.
        [Protocol(E_PROTOCOL.E_PROTOCOL_REGIST_PLAYER)]
        NetworkRecieveData PlayerNameRegist(Request q)
        {
            var s = q.Send<NetworkSendData_PlayerNameRegist>();
            var slf = q.Player.gd.slf;
            if (string.IsNullOrWhiteSpace(s.name)) return new NetworkReceiveData_PlayerNameRegist { err = 1 };
            slf.nm = s.name;
            if (slf.ppt < (int)TutorialState.REGISTERED) slf.ppt = (int)TutorialState.REGISTERED;
            q.Player.more["cmt"] = s.cmt;
            return new NetworkReceiveData_PlayerNameRegist { gd = PartOf(q.Player.gd, new[] { "slf" }) };
        }

        // Keeps the tutorial draw's cards (LOTTERY_CARDS -> CARDS_CONFIRMED). err 1: nothing drawn yet.
        [Protocol(E_PROTOCOL.E_PROTOCOL_CONFIRM_CARDS)]
        NetworkRecieveData ConfirmCards(Request q)
        {
            var p = q.Player;
            if (p.gd.slf.ppt != (int)TutorialState.LOTTERY_CARDS) return new NetworkReceiveData_ConfirmCards { err = 1 };
            p.gd.slf.ppt = (int)TutorialState.CARDS_CONFIRMED;
            p.tutorialCards = null;
            return new NetworkReceiveData_ConfirmCards { gd = PartOf(p.gd, new[] { "slf" }) };
        }
    }
}
