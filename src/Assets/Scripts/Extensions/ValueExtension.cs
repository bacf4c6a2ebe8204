/*
 * Small extensions for Unity colors and vectors and for arrays, plus a table-driven CRC32.
 */
using UnityEngine;

// 値・配列の拡張
public static class ValueExtension
{
	// 値のコピー (元を書き換えないための明示)
	public static Vector3 Duplicate(this Vector3 v)
	{
		return new Vector3(v.x, v.y, v.z);
	}

	public static Color Duplicate(this Color c)
	{
		return new Color(c.r, c.g, c.b, c.a);
	}

	// アルファだけ変えた色
	public static Color SetAlpha(this Color c, float alpha)
	{
		return new Color(c.r, c.g, c.b, alpha);
	}

	private static uint[] crcTable;

	// CRC32 (zipと同じ多項式) : data[offset..] を crc から続けて計算
	public static uint CalcCRC(byte[] data, uint crc, int offset = 0)
	{
		// The 256-entry lookup table is built on the first call and reused after that.
		if (crcTable == null)
		{
			uint[] table = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				table[n] = c;
			}
			crcTable = table;
		}

		// The value is inverted on entry and on exit, so passing an earlier result as crc
		// continues the same checksum over more data. Start with 0 for a new checksum.
		crc = ~crc;
		for (int i = offset; i < data.Length; i++)
		{
			crc = crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
		}
		return ~crc;
	}

	// 配列内の位置 (無ければ-1)
	public static int Find<T>(this T[] list, T value)
	{
		// Matching uses Equals through Array.IndexOf. A null array gives -1, so IsContains is
		// false for it.
		return list == null ? -1 : System.Array.IndexOf(list, value);
	}

	public static bool IsContains<T>(this T[] list, T value)
	{
		return Find(list, value) >= 0;
	}

	// 全要素を初期値(null/0)に
	public static void Clear<T>(this T[] list)
	{
		if (list != null) System.Array.Clear(list, 0, list.Length);
	}

	// start から後ろを value で埋める
	public static void Fill<T>(this T[] list, T value, int start = 0)
	{
		if (list == null) return;
		// A start at or past the end leaves the array unchanged.
		for (int i = start; i < list.Length; i++) list[i] = value;
	}
}
