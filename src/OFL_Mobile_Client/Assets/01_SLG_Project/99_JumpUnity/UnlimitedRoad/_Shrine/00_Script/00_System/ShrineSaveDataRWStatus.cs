/*
 * Describes one save or load pass: the mode it runs in, an extra parameter, and the data version
 * tied to that mode.
 */
using UnityEngine;

public class ShrineSaveDataRWStatus
{
    public enum Mode
    {
        None,
        BattleAfterInitData,
        BattleProgressData,
        BattleBeforeStage,
        SaveData,
    }

    private Mode m_eMode { get; set; }
    private int m_nParam { get; set; }

    public int m_nVersion { get; set; }
    private int nVersionBattleNow = 1;
    private int nVersionSaveDataNow = 1;

    public ShrineSaveDataRWStatus(Mode eMode, int nParam = 0)
    {
        m_eMode = eMode;
        m_nParam = nParam;

        // SaveData mode takes the save-data version and every other mode takes the battle version;
        // both are 1 here.
        m_nVersion = (eMode == Mode.SaveData) ? nVersionSaveDataNow : nVersionBattleNow;
    }

    public bool isSaveData()
    {
        return (m_eMode == Mode.SaveData);
    }
}
