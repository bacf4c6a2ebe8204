/*
 * Draws three rows of six territory cells from the bit field warInfo.territoryFlag: bits 0–5 form
 * row 1, bits 6–11 row 2 and bits 12–17 row 3. Each cell takes the player's or the enemy's
 * four-frame sprite set according to its bit. Each row's gauge is then moved to the first enemy
 * cell, and the animations on both sides of that boundary are enabled. Finally each gauge is
 * initialized with its row number, 1 to 3.
 */
using UnityEngine;

public class WarUnit : MonoBehaviour
{
	/// <summary>
	/// The sprite arrays need at least four frames, each row needs six cells, and gauge needs three
	/// entries, one per row.
	/// </summary>
	[SerializeField] Sprite[] spriteSelf;
	[SerializeField] Sprite[] spriteEnemy;
	[SerializeField] ImageAnime[] row1;
	[SerializeField] ImageAnime[] row2;
	[SerializeField] ImageAnime[] row3;
	[SerializeField] WarGauge[] gauge;

	public void Init()
	{
		int selfSide = GameWorkData.Instance.warPlayer.side;
		int flag = GameWorkData.Instance.warInfo.territoryFlag;
		
		//自分後の次の異なる旗の位置を判別できるか
		bool isNear = false;

		//1行目
		for (int index = 0; index < 6; index++)
		{
			// For side 1 the bit order is reversed, so index 0 reads bit 5; otherwise index reads
			// bit index. A bit equal to selfSide - 1 marks the player's cell: 0 for side 1 and 1
			// for side 2.
			int state = (flag >> (selfSide == 1 ? 5 - index : index)) & 1; //ビット取り出し　プレイヤー所属側によって判断方向が変わる（暫定的）

			if (state == (selfSide - 1))
			{
				for (int n = 0; n < 4; n++)
				{
					row1[index].sprites[n] = spriteSelf[n];
				}
				row1[index].GetComponent<UnityEngine.UI.Image>().sprite = spriteSelf[0];

				// When the last cell is the player's, the gauge moves to the right edge at 480.
				// This happens even if an earlier enemy cell already placed it, so it overrides
				// that position.
				if (index == 5)
				{
					RectTransform rect = gauge[0].GetComponent<RectTransform>();
					rect.anchoredPosition = new Vector2(480f, rect.anchoredPosition.y);

					row1[index].enabled = true;
				}
			}
			else
			{
				for (int n = 0; n < 4; n++)
				{
					row1[index].sprites[n] = spriteEnemy[n];
				}
				row1[index].GetComponent<UnityEngine.UI.Image>().sprite = spriteEnemy[0];
				// Only the first enemy cell in reading order places the gauge, at x = -480 + 160 *
				// index; index 0 gives -480 and index 2 gives -160. That cell and the player's
				// cell before it get their animation enabled.
				if (!isNear)
				{
					RectTransform rect = gauge[0].GetComponent<RectTransform>();
					rect.anchoredPosition = new Vector2(-480f + (160f * index), rect.anchoredPosition.y);

					if (index > 0)
					{
						row1[index - 1].enabled = true;
					}
					row1[index].enabled = true;
					isNear = true;
				}
			}
		}

		//2行目
		isNear = false;
		// Row 2 repeats the same steps with the flag shifted by 6 and gauge[1].
		for (int index = 0; index < 6; index++)
		{
			int state = (flag >> 6 >> (selfSide == 1 ? 5 - index : index)) & 1; //ビット取り出し　プレイヤー所属側によって判断方向が変わる（暫定的）

			if (state == (selfSide - 1))
			{
				for (int n = 0; n < 4; n++)
				{
					row2[index].sprites[n] = spriteSelf[n];
				}
				row2[index].GetComponent<UnityEngine.UI.Image>().sprite = spriteSelf[0];

				if (index == 5)
				{
					RectTransform rect = gauge[1].GetComponent<RectTransform>();
					rect.anchoredPosition = new Vector2(480f, rect.anchoredPosition.y);

					row2[index].enabled = true;
				}
			}
			else
			{
				for (int n = 0; n < 4; n++)
				{
					row2[index].sprites[n] = spriteEnemy[n];
				}
				row2[index].GetComponent<UnityEngine.UI.Image>().sprite = spriteEnemy[0];
				if (!isNear)
				{
					RectTransform rect = gauge[1].GetComponent<RectTransform>();
					rect.anchoredPosition = new Vector2(-480f + (160f * index), rect.anchoredPosition.y);

					if (index > 0)
					{
						row2[index - 1].enabled = true;
					}
					row2[index].enabled = true;
					isNear = true;
				}
			}
		}

		//3行目
		isNear = false;
		for (int index = 0; index < 6; index++)
		{
			// Row 3 repeats the same steps with the flag shifted by 12 and gauge[2].
			int state = (flag >> 12 >> (selfSide == 1 ? 5 - index : index)) & 1; //ビット取り出し　プレイヤー所属側によって判断方向が変わる（暫定的）

			if (state == (selfSide - 1))
			{
				for (int n = 0; n < 4; n++)
				{
					row3[index].sprites[n] = spriteSelf[n];
				}
				row3[index].GetComponent<UnityEngine.UI.Image>().sprite = spriteSelf[0];

				if (index == 5)
				{
					RectTransform rect = gauge[2].GetComponent<RectTransform>();
					rect.anchoredPosition = new Vector2(480f, rect.anchoredPosition.y);

					row3[index].enabled = true;
				}
			}
			else
			{
				for (int n = 0; n < 4; n++)
				{
					row3[index].sprites[n] = spriteEnemy[n];
				}
				row3[index].GetComponent<UnityEngine.UI.Image>().sprite = spriteEnemy[0];
				if (!isNear)
				{
					RectTransform rect = gauge[2].GetComponent<RectTransform>();
					rect.anchoredPosition = new Vector2(-480f + (160f * index), rect.anchoredPosition.y);

					if (index > 0)
					{
						row3[index - 1].enabled = true;
					}
					row3[index].enabled = true;
					isNear = true;
				}
			}
		}

		// The gauges are initialized after all three positions are set, each receiving its 1-based
		// row number.
		for (int n = 0; n < 3; n++)
		{
			gauge[n].Init(n + 1);
		}
	}
}
