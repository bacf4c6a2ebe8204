/*
 * Splits one line of separated text into fields. Double-quoted spans may contain the separator,
 * and one outer pair of quotes is stripped from each field.
 */
using System.Text;
using System.Collections;

public static class SplitCsv_Extension
{
	/// <summary>
	/// 列のセパレーターで分割した結果を返します。
	/// </summary>
	/// <param name="text">対象文字列</param>
	/// <param name="separater">区切り文字</param>
	/// <returns></returns>
	public static string[] SplitCsv(this string text, char separater = ',')
	{
		if (text == null) return null;

		int length = text.Length;
		// Empty input gives one empty field, while null gives null.
		if (length <= 0) return new string[] { string.Empty };

		int index;
		bool done = false; // 範囲指定フラグ
		StringBuilder sb = new StringBuilder();
		ArrayList retVal = new ArrayList();
		bool afterQuotation = false; // 直前がクォーテーション
						 // 文字数カウント
		for (index = 0; index < length; index++)
		{
			char c = text[index];

			// Inside quotes every character is kept, so a,"b,c",d splits into a, then b,c, then d.
			if (done)
			{
				if (c == '"') // クォーテーション
				{
					done = false; // 範囲指定終了フラグを立てる
					afterQuotation = true;
				}
				sb.Append(c);
			}
			else
			{
				if (c == '"')
				{
					done = true; // 範囲指定フラグを立てる
					// A quote that directly follows a closing quote is dropped, so the doubled
					// quote in "x""y" yields the field x"y.
					if (!afterQuotation) sb.Append(c);
				}
				else if (c == separater)
				{
					retVal.Add(((string)sb.ToString()).RemoveQuotation());
					sb.Length = 0; // Clear
				}
				else sb.Append(c);

				afterQuotation = false;
			}
		}
		// The last field has no trailing separator, so it is added after the loop. A trailing
		// comma therefore yields a final empty field.
		retVal.Add(((string)sb.ToString()).RemoveQuotation());

		// 戻り値用の配列を作成
		int count = retVal.Count;
		string[] result = new string[count];

		// 戻り値を配列に入れる
		for (index = 0; index < count; index++)
		{
			result[index] = retVal[index] as string;
		}

		return result;
	}

	/// <summary>
	/// クォーテーションを除去した文字列を返します。
	/// </summary>
	/// <param name="text">対象文字列</param>
	/// <returns></returns>
	public static string RemoveQuotation(this string text)
	{
		if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
		{
			return text.Substring(1, text.Length - 2);
		}
		return text;
	}
}
