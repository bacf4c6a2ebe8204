/// <summary>
/// Serializes one row made of an id, passed through a uint cast, and a name.
/// </summary>
public class ConstDebugEffectResourceName : ConstBaseData
{
    public string name = string.Empty;

	protected override bool RW(DataRW data) {
		id = (int)data.RW_MS((uint)id);
		name = data.RW(name);
		return true;
	}
}
