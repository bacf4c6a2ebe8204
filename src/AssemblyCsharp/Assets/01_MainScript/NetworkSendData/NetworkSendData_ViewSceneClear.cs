/// <summary> 一度だけ見た（表示した）シーンのフラグ立て </summary>
public class NetworkSendData_ViewSceneClear : NetworkSendData
{
	/// <summary>
	/// Integer form of the TutorialFirstView scene being marked as viewed.
	/// </summary>
	public int scid;

    public NetworkSendData_ViewSceneClear(TutorialFirstView firstViewScene)
    {
		// The enum value is sent as its underlying integer.
		this.scid = (int)firstViewScene;
    }

	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_VIEW_SCENE_CLEAR;
	}
}
