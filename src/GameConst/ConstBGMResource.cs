/*
 * Battle BGM resource row holding a file name, a loop correction in milliseconds and an intro-only
 * flag, serialised in that order after the id by one RW for both reading and writing.
 */
using System.Runtime.CompilerServices;

/// <summary>
/// バトルBGMリソース
/// \resources_raw\data\battlebgmresource.csv
/// </summary>

public class ConstBGMResource : ConstBaseData
{
    public string filename = string.Empty;  // BGMファイル名
    public int loopCorrect;     // ミリ秒
    public bool introOnly;

    public ConstBGMResource()
    {
    }

    protected override bool RW(DataRW data)
    {
        id = (int)data.RW_MS((uint)id);
        filename = data.RW(filename);
        loopCorrect = data.RW_MS(loopCorrect);
        introOnly = data.RW(introOnly);
        return true;
    }
}
