// KTUIAspectCorrectのZENNEDEX名
public class ZENNEDEXAspectCorrect : KTUIAspectCorrect
{ }
