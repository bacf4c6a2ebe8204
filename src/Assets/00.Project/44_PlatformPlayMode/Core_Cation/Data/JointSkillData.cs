/// <summary>
/// Holds a skill index and its count, and copies both to and from a NetworkData carrying si and sc.
/// CreateSendData is the mirror of RecieveData, so a round trip keeps both values. The extension
/// class finds an entry in an array by skill index.
/// </summary>
public class JointSkillData : SavedBaseData
{
	public int skillIndex;         // スキルのindex番号
	public int skillCount;			// スキルの個数

	public JointSkillData() {
		skillIndex = 0;
		skillCount = 0;
	}

	/// <summary>
	/// 受信データを自分に反映する.
	/// </summary>
	/// <param name="data">受信データ</param>
	/// <returns>反映完了時、自分自身を返す</returns>
	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		// The cast gives null for any type other than JointSkillData.NetworkData, and the next
		// line then throws.
		var data = _data as NetworkData;
		skillIndex = data.si;
		skillCount = data.sc;
		return this;
	}

	/// <summary>
	/// 送信用データを生成.
	/// </summary>
	/// <returns>送信用データ</returns>
	public override NetworkData_Base CreateSendData()
	{
		var sendData = new NetworkData() {
			si = this.skillIndex,
			sc = this.skillCount,
		};
		return sendData;
	}

	public class NetworkData : NetworkData_Base
	{
		public int si;
		public int sc;

		public NetworkData()
		{
			si = 0;
			sc = 0;
		}
	}

}

public static class JointSkillDataArrayExtension
{
	/// <summary>
	/// Linear search that returns the first non-null entry whose skillIndex matches. For {null,
	/// A(2), B(2)} with index 2 it returns A. A null array or no match returns null.
	/// </summary>
	public static JointSkillData GetJointSkillFromSkillIndex(this JointSkillData[] jointSkillList, int skillIndex)
	{
		if (jointSkillList == null)
		{
			return null;
		}
		for (int i = 0; i < jointSkillList.Length; i++)
		{
			if (jointSkillList[i] != null && jointSkillList[i].skillIndex == skillIndex)
			{
				return jointSkillList[i];
			}
		}
		return null;
	}
}
