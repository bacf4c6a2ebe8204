// KTUIListBoxのZENNEDEX名
public class ZENNEDEXListBox : KTUIListBox
{ }
