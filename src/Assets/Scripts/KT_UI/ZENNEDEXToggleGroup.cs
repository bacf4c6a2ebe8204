// KTUIToggleGroupのZENNEDEX名
public class ZENNEDEXToggleGroup : KTUIToggleGroup
{ }
