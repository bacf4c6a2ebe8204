// ZENNEDEXBarのKTUI名
public class KTUIBar : ZENNEDEXBar
{ }
