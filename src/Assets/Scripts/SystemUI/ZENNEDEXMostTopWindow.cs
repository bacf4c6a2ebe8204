// KTUIMostTopWindowのZENNEDEX名
public class ZENNEDEXMostTopWindow : KTUIMostTopWindow
{ }
