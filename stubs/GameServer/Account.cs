// Stand-in for the game's server: login, the player's data (GetData) and the data take-over.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        // A new publish session (install) gets a new player at the tutorial's start; a known one its player.
        [Protocol(E_PROTOCOL.E_PROTOCOL_CATION_LOGIN, NoSession = true)]
        NetworkRecieveData Login(Request q)
        {
            var s = q.Send<NetworkSendData_CationLogin>();
            if (string.IsNullOrEmpty(s.publish_session)) throw new ServerError(E_ERROR.INVALID_DATA);
            var p = Players.FirstOrDefault(x => x.publish.Contains(s.publish_session));
            if (p == null)
            {
                p = NewPlayer(s.publish_session);
            }
            else if (!string.IsNullOrEmpty(s.player_id) && s.player_id != "0" && s.player_id != p.id.ToString())
            {
                throw new ServerError((int)CationGameController.UserBatchStatus.Ng);
            }
            return new NetworkReceiveData_CationLogin
            {
                login = true,
                player_id = p.id.ToString(),
                session_id = NewSession(p),
                inquiry_user_id = p.id.ToString(),
                agree_ver = ConfInt("AGREE_VER", 1),
                user_agree_ver = ConfInt("AGREE_VER", 1),
                l_c_version = ConfInt("LATEST_VERSION", 0),
            };
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_GETDATA)]
        NetworkRecieveData GetData(Request q)
        {
            return new NetworkRecieveData_GetData { gd = PartOf(q.Player.gd, q.Send<NetworkSendData_GetDataMulti>().getList) };
        }

        // The part of the player's data a getList asks for: a command names a GameData.NetworkData field ("slf", "cd", "dd", ...),
        // "md" the mission lists; the older commands the client still lists ("pl", "eq", ...) have no field and give nothing.
        public static GameData.NetworkData PartOf(GameData.NetworkData gd, IEnumerable<string> list)
        {
            var part = new GameData.NetworkData();
            foreach (var command in list ?? Enumerable.Empty<string>())
            {
                foreach (var name in command == "md" ? new[] { "ml", "dml", "wml", "sdml", "lml" } : new[] { command })
                {
                    var f = typeof(GameData.NetworkData).GetField(name);
                    if (f != null) f.SetValue(part, f.GetValue(gd));
                }
            }
            return part;
        }

        // The install's player by its publish session (or player id), for requests sent from Title before login.
        Player InstallPlayer(string publish, string playerId)
        {
            return Players.FirstOrDefault(x => x.publish.Contains(publish ?? string.Empty)) ?? Players.FirstOrDefault(x => x.id.ToString() == playerId);
        }

        // Data take-over, sent from Title: the transfer id and password of this install's player (issued on the first ask).
        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_DATA_CONTINUE_CODE, NoSession = true)]
        NetworkRecieveData GetDataContinueCode(Request q)
        {
            var s = q.Send<NetworkSendData_GetDataContinueCode>();
            var p = InstallPlayer(s.publish_session, s.player_id) ?? throw new ServerError(E_ERROR.INVALID_DATA);
            if (string.IsNullOrEmpty(p.uid)) p.uid = p.id.ToString();
            if (string.IsNullOrEmpty(p.pw)) p.pw = NewPassword();
            return new NetworkReceiveData_GetDataContinueCode { uid = p.uid, pw = p.pw, exp = DateTime.Now.AddDays(30).ToString("yyyy/MM/dd HH:mm") };
        }

        Player TransferPlayer(string uid, string pw)
        {
            return string.IsNullOrEmpty(uid) ? null : Players.FirstOrDefault(x => x.uid == uid && x.pw == pw);
        }

        // The player a transfer id and password name (sc = 0: none).
        [Protocol(E_PROTOCOL.E_PROTOCOL_INPUT_DATA_CONTINUE_CODE, NoSession = true)]
        NetworkRecieveData InputDataContinueCode(Request q)
        {
            var s = q.Send<NetworkSendData_InputDataContinueCode>();
            var p = TransferPlayer(s.uid, s.pw);
            var r = new NetworkReceiveData_InputDataContinueCode();
            if (p != null)
            {
                r.sc = 1;
                r.lvl = (short)p.gd.slf.lv;
                r.name = p.gd.slf.nm;
                r.kb = p.gd.slf.kb;
                r.kbp = p.gd.slf.kbp;
            }
            return r;
        }

        // Ties the install's new publish session to that player: its next login is that player.
        [Protocol(E_PROTOCOL.E_PROTOCOL_EXEC_DATA_CONTINUE, NoSession = true)]
        NetworkRecieveData ExecDataContinue(Request q)
        {
            var s = q.Send<NetworkSendData_ExecDataContinue>();
            var p = TransferPlayer(s.uid, s.pw);
            var r = new NetworkReceiveData_ExecDataContinue();
            if (p != null && !string.IsNullOrEmpty(s.publish_session))
            {
                foreach (var x in Players) x.publish.Remove(s.publish_session);
                p.publish.Add(s.publish_session);
                r.sc = 1;
                r.player_id = p.id;
                r.kb = p.gd.slf.kb;
                r.kbp = p.gd.slf.kbp;
            }
            return r;
        }
    }
}
