/*
 * Derives ZENNEDEXSynchroTime from KTUISynchroTime and keeps a list of them, reusing an entry
 * whenever its isHit accepts the requested value.
 */
using System.Collections.Generic;

// KTUISynchroTimeのZENNEDEX名
public class ZENNEDEXSynchroTime : KTUISynchroTime
{
	public ZENNEDEXSynchroTime(float f) : base(f)
	{
	}
}

// 周期ごとに共有する時間のリスト(ZENNEDEX/KTUI両方の呼び出し元で使う)
public class ZENNEDEXSynchroTimeList
{
	List<ZENNEDEXSynchroTime> list = new List<ZENNEDEXSynchroTime>();

	public ZENNEDEXSynchroTime Get(float t, KTUISynchroTime nowUsing = null)
	{
		ZENNEDEXSynchroTime now = nowUsing as ZENNEDEXSynchroTime;
		// The caller's current entry is tried first, then the list. A new entry is created and
		// added only when none matches, so the list only grows.
		if (now != null && now.isHit(t)) return now;

		foreach (var v in list)
		{
			if (v.isHit(t))
			{
				return v;
			}
		}

		ZENNEDEXSynchroTime st = new ZENNEDEXSynchroTime(t);
		list.Add(st);
		return st;
	}

	public void ResetProcess()
	{
		foreach (var v in list)
		{
			v.ResetProcess();
		}
	}
}
