/// <summary>
/// Background row with required level, reward flag and set id, serialised in that order after the
/// id. GetName looks up a key with the id padded to three digits, so id 3 gives MSG_VILLAGE_BG_003.
/// </summary>
public class ConstBackgroundData : ConstBaseData
{
    public short nReqLevel;
    public byte nRewardFlag;
    public short nSetID;

    public ConstBackgroundData()
    {
        id = 0;
        nReqLevel = 0;
        nRewardFlag = 0;
        nSetID = 0;
    }
 
    protected override bool RW(DataRW data)
    {
        id = data.RW_MSU(id);
        nReqLevel = data.RW_MS(nReqLevel);
        nRewardFlag = data.RW_MS(nRewardFlag);
        nSetID = data.RW_MS(nSetID);
        return true;
    }

    public string GetName()
    {
        return LocalizationManager.GetValue("MSG_VILLAGE_BG_" + id.ToString("000"));
    }
}
