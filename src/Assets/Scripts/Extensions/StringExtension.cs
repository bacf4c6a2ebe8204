/*
 * String helpers for localization, storing binary data as text, splitting names and handling
 * paths. EncodeToString and DecordToBinary work as a pair: a one-letter prefix says whether the
 * Base64 body is Deflate-compressed ("Z") or raw ("B"), and decoding reads that prefix to undo the
 * encoding.
 */
using System;
using System.IO;
using System.IO.Compression;

// 文字列の拡張
public static class StringExtension
{
	// ローカライズ : LocalizationManagerにキーがあればその文字列、無ければそのまま
	public static string Localize(this string str)
	{
		if (string.IsNullOrEmpty(str) || LocalizationManager.instance == null) return str;
		string value = LocalizationManager.instance.GetLocalizedValue(str);
		return string.IsNullOrEmpty(value) ? str : value;
	}

	// バイナリを保存用文字列に ("Z"+圧縮Base64 / "B"+Base64)
	public static string EncodeToString(this byte[] data, bool isCompress = true)
	{
		if (data == null) return null;
		if (!isCompress) return "B" + Convert.ToBase64String(data);

		using (MemoryStream memory = new MemoryStream())
		{
			// The DeflateStream has to be disposed before memory.ToArray so that its last block is
			// flushed into memory. Reading the bytes inside this block would lose the tail.
			using (DeflateStream deflate = new DeflateStream(memory, CompressionMode.Compress))
			{
				deflate.Write(data, 0, data.Length);
			}
			return "Z" + Convert.ToBase64String(memory.ToArray());
		}
	}

	// EncodeToStringの逆 (不正ならnull)
	public static byte[] DecordToBinary(string str)
	{
		if (string.IsNullOrEmpty(str) || str.Length < 1) return null;
		try
		{
			// The Base64 body is decoded before the prefix is checked. A malformed body with any
			// prefix therefore lands in the catch and gives null, and valid Base64 with an unknown
			// prefix also gives null.
			byte[] bytes = Convert.FromBase64String(str.Substring(1));
			if (str[0] == 'B') return bytes;
			if (str[0] != 'Z') return null;

			using (DeflateStream deflate = new DeflateStream(new MemoryStream(bytes), CompressionMode.Decompress))
			using (MemoryStream output = new MemoryStream())
			{
				deflate.CopyTo(output);
				return output.ToArray();
			}
		}
		catch (Exception)
		{
			return null;
		}
	}

	// "Name_1_2" の index番目 (無ければ空文字)
	public static string SplitName(this string str, int index, char _char = '_')
	{
		if (str == null) return string.Empty;
		string[] list = str.Split(_char);
		// For example, "Name_1_2".SplitName(1) is "1", while index 3 or -1 gives an empty string.
		return index >= 0 && index < list.Length ? list[index] : string.Empty;
	}

	// SplitNameの数値版 (数値でなければ0)
	public static int SplitNameInt(this string str, int index, char _char = '_')
	{
		int value;
		// SplitNameInt("Name_1_2", 2) is 2. A missing or non-numeric part gives 0, the same as a
		// real 0.
		return int.TryParse(SplitName(str, index, _char), out value) ? value : 0;
	}

	// 拡張子の変更 (ext は "." 付き、空文字で拡張子を外す)
	public static string ChangeFileExt(string path, string ext)
	{
		if (path == null) return null;
		int slash = Math.Max(path.LastIndexOf('/'), path.LastIndexOf('\\'));
		int dot = path.LastIndexOf('.');
		// Only a dot after the last slash counts as an extension, so "dir.v/file" with ".txt"
		// becomes "dir.v/file.txt" and the folder name is left alone.
		if (dot > slash) path = path.Substring(0, dot);
		return path + ext;
	}

	// フォルダ名 (末尾に '/' を付ける)
	public static string ToDirectory(this string path)
	{
		if (string.IsNullOrEmpty(path)) return string.Empty;
		return path.EndsWith("/") || path.EndsWith("\\") ? path : path + "/";
	}

	// パスをフォルダとファイル名に分ける
	public static void SepalatePath(string path, out string folder, out string filename)
	{
		int slash = Math.Max(path.LastIndexOf('/'), path.LastIndexOf('\\'));
		// With no slash, slash is -1, so folder is empty and filename is the whole path.
		folder = slash >= 0 ? path.Substring(0, slash) : string.Empty;
		filename = path.Substring(slash + 1);
	}
}
