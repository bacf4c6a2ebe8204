/// <summary>
/// Login bonus entry read by RW in the order id, version id, day, notice flag, reward type, reward
/// id and reward count.
/// </summary>
public class ConstLoginBonusData : ConstBaseData
{
    public short version_id;
    public short day;
    public byte notice_reward;
    public int reward_type;
    public int reward_id;
    public int reward_num;

    public ConstLoginBonusData() {}

    protected override bool RW(DataRW data)
    {
        id = data.RW_MSU(id);
        version_id = data.RW_MS(version_id);
        day = data.RW_MS(day);
        notice_reward = data.RW_MS(notice_reward);
        reward_type = data.RW_MS(reward_type);
        reward_id = data.RW_MS(reward_id);
        reward_num = data.RW_MS(reward_num);
        return true;
    }
}
