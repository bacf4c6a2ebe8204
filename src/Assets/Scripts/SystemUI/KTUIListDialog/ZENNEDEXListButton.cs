// KTUIListButtonのZENNEDEX名
public class ZENNEDEXListButton : KTUIListButton
{ }
