// Stand-in for the game's server: the options' client settings (auto-protect flags) and the enquiry form's player details.

namespace GameServer
{
    public partial class Server
    {
        // Options sends the auto-protect flags in p_sr (kiwami) and p_ur (kirameki); the answer carries the changed player data.
        [Protocol(E_PROTOCOL.E_PROTOCOL_SET_CLIENT_SETTINGS)]
        NetworkRecieveData SetClientSettings(Request q)
        {
            var s = q.Send<NetworkSendData_SetClientSettings>();
            q.Player.gd.slf.p_sr = s.p_sr;
            q.Player.gd.slf.p_ur = s.p_ur;
            return new NetworkReceiveData_SetClientSettings { gd = new GameData.NetworkData { slf = q.Player.gd.slf } };
        }

        // Sent from Title before login: the install's player by its publish session (or player id).
        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_PLAYER_ENQUIRY_DETAILS, NoSession = true)]
        NetworkRecieveData GetPlayerEnquiryDetails(Request q)
        {
            var s = q.Send<NetworkSendData_GetPlayerEnquiryDetails>();
            var p = InstallPlayer(s.publish_session, s.player_id);
            var r = new NetworkReceiveData_GetPlayerDisplayId();
            if (p != null)
            {
                r.uid = p.id.ToString();
                r.name = p.gd.slf.nm ?? string.Empty;
            }
            return r;
        }
    }
}
