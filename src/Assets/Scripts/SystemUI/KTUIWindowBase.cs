// ZENNEDEXWindowBaseのKTUI名
public class KTUIWindowBase : ZENNEDEXWindowBase
{ }
