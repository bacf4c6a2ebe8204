// KTUIConfirmのZENNEDEX名(ZENNEDEXConfirm.Blocked = KTUIConfirm.Blocked)
public class ZENNEDEXConfirm : KTUIConfirm
{ }
