// KTUIDrawWindowのZENNEDEX名
public class ZENNEDEXDrawWindow : KTUIDrawWindow
{ }
