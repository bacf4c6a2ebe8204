// ZENNEDEXBoundObjectのKTUI名
public class KTUIBoundObject : ZENNEDEXBoundObject
{ }
