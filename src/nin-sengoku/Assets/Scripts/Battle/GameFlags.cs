/*
 * Keeps a packed array of on/off flags, eight per byte with flag 0 in the lowest bit of byte 0,
 * and saves it through RWInside or exchanges it with the server as a Base64 string. Indexes
 * outside 0 to length minus one read as false and are ignored on write, and a null array behaves
 * the same. GetValue reads a run of consecutive flags as a small integer. RecieveData replaces the
 * array and resets the length to the byte count times eight.
 */
using System;

public class GameFlags : SavedBaseData
{
	public class NetworkData : NetworkData_Base
	{
		public string fg;
		public int fl;
	}

	protected byte[]	m_abyFlags	= null;

	protected int		m_nLength;
	protected int		m_nBitLength;

	public GameFlags(int nMax = 0)
	{
		m_nLength = nMax;

		int nBytes = GetBytesLength();
		
		if(nBytes > 0)
		{
			m_abyFlags = new byte[nBytes];
			m_abyFlags.Fill<byte>(0);
		}
		else
		{
			m_abyFlags = null;
		}
	}

	public virtual int GetLength()
	{
		return m_nLength;
	}

	int GetBytesLength()
	{
		// Rounds up to whole bytes: 10 flags need 2 bytes, and 0 flags gives 0 so no array is
		// created.
		return (m_nLength + 7) / 8;
	}

	public int GetValue(int nIndex, int nBitLength)
	{
		// Index is in units of nBitLength: nIndex 2 with nBitLength 3 reads flags 6 to 8, and flag
		// 6 becomes bit 0 of the result.
		nIndex *= nBitLength;

		// An out-of-range run returns 0, the same as a run whose flags are all clear.
		if (nIndex < 0 || (nIndex + nBitLength) > m_nLength)
		{
			return 0;
		}

		int value = 0;

		for (int i = 0; i < nBitLength; i++)
		{
			if (isSet(nIndex + i))
			{
				value |= (1 << i);
			}
		}

		return value;
	}

	public bool isSet(int nIndex)
	{
		if (m_abyFlags != null)
		{
			if (nIndex >= 0 && nIndex < m_nLength)
			{
				// Flag 10 lives in byte 1 under mask 1 << 2.
				return ((m_abyFlags[nIndex / 8] & (1 << (nIndex % 8))) != 0);
			}
		}

		return false;
	}

	public void Set(int nIndex, bool isSet = true)
	{
		if (m_abyFlags != null)
		{
			if (nIndex >= 0 && nIndex < m_nLength)
			{
				if (isSet)
				{
					m_abyFlags[nIndex / 8] |= (byte)(1 << (nIndex % 8));
				}
				else
				{
					m_abyFlags[nIndex / 8] &= (byte)(~(1 << (nIndex % 8)));
				}
			}
		}
	}

	public void Clear(int nIndex)
	{
		Set(nIndex, false);
	}

	public void ClearAll()
	{
		if (m_abyFlags != null)
		{
			m_abyFlags.Fill<byte>(0);
		}
	}

	public void SetAll()
	{
		if (m_abyFlags != null)
		{
			m_abyFlags.Fill<byte>(0xff);
		}
	}

	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		// On write this stores the byte count; on read it returns the stored count, which can
		// differ from the array length.
		int nBytes = (int)data.RW_MS((uint)GetBytesLength());

		if(data.isRead && m_abyFlags != null)
		{
			m_abyFlags.Fill<byte>(0);
		}

		// Stored bytes beyond the array are still read into a dummy so the stream stays in step,
		// and array bytes beyond the stored count stay zero from the clear above.
		for (int i = 0; i < nBytes; i++)
		{
			if (m_abyFlags != null && i < m_abyFlags.Length)
			{
				m_abyFlags[i] = data.RW(m_abyFlags[i]);
			}
			else
			{
				data.RW((byte)0);
			}
		}

		return this;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		NetworkData data = _data as NetworkData;

		// Convert.FromBase64String throws on null or malformed text, so a bad fg stops here before
		// any field changes.
		m_abyFlags = Convert.FromBase64String(data.fg);
		m_nBitLength = data.fl;

		// Length becomes a multiple of 8, so padding bits in the last byte become addressable
		// flags.
		m_nLength = (m_abyFlags.Length) * 8;

		return this;
	}

	public override NetworkData_Base CreateSendData()
	{
		NetworkData data = new NetworkData();
		{
			if (m_abyFlags != null)
			{
				data.fg	= Convert.ToBase64String(m_abyFlags);
			}
			else
			{
				data.fg = System.String.Empty;
			}
		}
		return data;
	}
}
