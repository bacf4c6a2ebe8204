// ZENNEDEXYesNoのKTUI名(KTUIYesNo.Blocked, KTUIYesNo.ButtonIDも同じもの)
public class KTUIYesNo : ZENNEDEXYesNo
{ }
