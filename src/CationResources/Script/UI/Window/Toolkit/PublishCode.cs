// 配信元コード (NetworkSendData.pl と同じ値)
public enum PublishCode
{
	ANDROID = 13,
}
