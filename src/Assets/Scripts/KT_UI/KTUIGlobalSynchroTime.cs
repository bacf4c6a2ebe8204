// ZENNEDEXGlobalSynchroTimeのKTUI名(KTUIGlobalSynchroTime.Instanceも同じもの)
public class KTUIGlobalSynchroTime : ZENNEDEXGlobalSynchroTime
{ }
