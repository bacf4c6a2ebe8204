// 依頼の分類 (ConstRequestData.type)
public enum RequestCategoryType
{
	NONE = 0,
	LECTURE = 5,	// 指南依頼
}
