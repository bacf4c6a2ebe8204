// ダウンロードデータの復号 (ThreadedIO.Decrypter から)
// 形式: 先頭4バイトが "KTCR" なら、残りの i バイト目を key[i % key.Length] ^ (byte)i で XOR したもの。
// それ以外は暗号化されていないデータとしてそのまま返す。
public static class Crypto
{
	private static readonly byte[] m_abyKey = System.Text.Encoding.ASCII.GetBytes("CationDownloadKey");

	public static byte[] decryptBytes(byte[] data)
	{
		if (data == null || data.Length < 4 || data[0] != 'K' || data[1] != 'T' || data[2] != 'C' || data[3] != 'R')
		{
			return data;
		}
		byte[] result = new byte[data.Length - 4];
		for (int i = 0; i < result.Length; i++)
		{
			result[i] = (byte)(data[i + 4] ^ m_abyKey[i % m_abyKey.Length] ^ (byte)i);
		}
		return result;
	}
}
