// KTUIPartsInfoのZENNEDEX名
public class ZENNEDEXPartsInfo : KTUIPartsInfo
{ }
