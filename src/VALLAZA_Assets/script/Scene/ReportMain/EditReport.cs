// 報告書の操作 (NetworkSendData_EditReport.act)
public enum EditReport
{
	/// <summary>
	/// Each even value undoes the odd one before it; DELETE stands alone.
	/// </summary>
	READ = 1,
	UNREAD = 2,
	PROTECT = 3,
	UNPROTECT = 4,
	OPENPUBLIC = 5,
	CLOSEPUBLIC = 6,
	DELETE = 7,
}
