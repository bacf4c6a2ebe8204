// Stand-in for the game's server: the developer protocols. Skipping the tutorial and reading the running phases are
// answered; a debug charge or a debug data write is refused (no koban or other data without a paid purchase or play).
namespace GameServer
{
    public partial class Server
    {
        [Protocol(E_PROTOCOL.E_PROTOCOL_DEBUG_SKIP_TUTORIAL)]
        NetworkRecieveData DebugSkipTutorial(Request q)
        {
            q.Player.gd.slf.ppt = 99;
            return new NetworkReceiveData_FinishTutorial { gd = PartOf(q.Player.gd, new[] { "slf" }) };
        }

        [Protocol(E_PROTOCOL.E_PROTOCOL_GET_DEBUG_DATA)]
        NetworkRecieveData GetDebugData(Request q) => new NetworkReceiveData_GetDebugData { wrid = WrestleInfo(), wid = WarInfo() };

        [Protocol(E_PROTOCOL.E_PROTOCOL_DEBUG_CHARGE)]
        NetworkRecieveData DebugCharge(Request q) => throw new ServerError(E_ERROR.INVALID_DATA, "no debug charges");

        [Protocol(E_PROTOCOL.E_PROTOCOL_DEBUG_DATA)]
        NetworkRecieveData DebugData(Request q) => throw new ServerError(E_ERROR.INVALID_DATA, "no debug data writes");
    }
}
