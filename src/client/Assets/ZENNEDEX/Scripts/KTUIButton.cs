// ZENNEDEXButtonのKTUI名(KTUIButton.szOnlyArrowedButton / backCancelCloseListも同じもの)
public class KTUIButton : ZENNEDEXButton
{ }
