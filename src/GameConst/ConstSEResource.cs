/// <summary>
/// SEリソース（エフェクト用）
/// </summary>

public class ConstSEResource : ConstBaseData
{
    public string filename = string.Empty;  // SEファイル名

    public ConstSEResource()
    {
    }

    /// <summary>
    /// Fields are handled in the fixed order id then filename, which has to match the table's
    /// binary layout.
    /// </summary>
    protected override bool RW(DataRW data)
    {
        id = (int)data.RW_MS((uint)id);
        filename = data.RW(filename);
        return true;
    }
}
