// KTUIDragMoveのZENNEDEX名
public class ZENNEDEXDragMove : KTUIDragMove
{ }
