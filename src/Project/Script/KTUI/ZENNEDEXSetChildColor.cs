// KTUISetChildColorのZENNEDEX名
public class ZENNEDEXSetChildColor : KTUISetChildColor
{ }
