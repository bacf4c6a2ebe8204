/*
 * Holds a result record: an id, a LotteryData, card id and is-new lists, and two flags. Clear sets
 * the id to -1, makes a new LotteryData, empties the lists and resets both flags to false. The
 * constructor calls Clear.
 */
using System.Collections.Generic;

public class LotteryGachaResultData
{
	public void Clear()
	{
		nID = -1;
		lotteryData = new LotteryData();
		// Empties the existing lists instead of replacing them, so other holders of those lists
		// see them emptied too.
		cardIDList.Clear();
		isNewList.Clear();
		isExceed = false;
		canAgain = false;
	}

	public int				nID = -1;
	public LotteryData		lotteryData;
	public List<int>		cardIDList = new List<int>();
	public List<bool>		isNewList = new List<bool>();
	public bool				isExceed = false;
	public bool					canAgain = false;

	public LotteryGachaResultData()
	{
		Clear();
	}
}
