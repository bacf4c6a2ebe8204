// KTUIToggleのZENNEDEX名
public class ZENNEDEXToggle : KTUIToggle
{ }
