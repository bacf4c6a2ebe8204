/*
 * Shows one page of the wrestle participating ranking in a window, fetching each page from the
 * server. Page 0 is requested at start and by ToPlayer, and the reply supplies the actual page
 * number. Each fetch reuses pooled row controllers, hides the unused ones, and places promote and
 * demote divider rows at rank thresholds. These thresholds come from the constant ranking data for
 * the event's ranking version and the player's grade. One frame after the rows are filled, the
 * list scrolls to the player's row when page 0 was requested and that row is on the page, and
 * otherwise to the top.
 */
using DUI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WrestlePhaseRankingController : KTUIWindowBase
{
	public KTUIButton leftBtn;
	public KTUIButton rightBtn;
	public KTUIButton leftMostBtn;

	public Transform 				rankContent;

	public ScrollRect				rankingScrollRect;

	public RankingItemController masterRankingItem;
	/// <summary>
	/// Set to the row that shows the player's own rank on the current page. It is reset to null at
	/// each fetch, so a page without the player scrolls to the top.
	/// </summary>
	private RankingItemController playerRankingItem;

	public WrestleProdemoteController masterWrestleProdemote;
	private WrestleProdemoteController wrestlePromote;
	private WrestleProdemoteController wrestleDemote;

	public GameObject objWindowParent;

	private	RankData[] rankDatas;
	private int currPage = 0;
	private int maxPage	 = 0;
	private int rank	 = 0;
	private int prevRank = 0;
	private int timeLeft = 0;

	/// <summary>
	/// Pool of row controllers that grows to the largest page seen. Rows beyond the current page
	/// are hidden rather than destroyed.
	/// </summary>
	private List<RankingItemController> listRankingItem = new List<RankingItemController>();

	protected override void OnStart()
	{
		base.OnStart();

		objWindowParent.Open();

		StartCoroutine(Init(0));
	}

	private IEnumerator Init(int page)
	{
		rankingScrollRect.StopMovement();

		playerRankingItem = null;

		// サーバ問い合わせ
		AsyncProcess			process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetRankingData, NetworkRecieveData_GetRankingData<WrestleGenericParam.NetworkData>>(new NetworkSendData_GetRankingData(page, RankingType.WRESTLE, (int)RankingSubType.WRESTLE_PARTICIPATING)));
		process.m_isFade = true;
		process.m_isShowProgress = true;
		yield return process.WaitEnd();

		// 結果取得
		if (process.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkRecieveData_GetRankingData<WrestleGenericParam.NetworkData>>	result = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetRankingData<WrestleGenericParam.NetworkData>>;

			// 情報更新
			rankDatas	= new RankData[result.recieveData.rdl.Length];
			rankDatas.RecieveData(result.recieveData.rdl);
			currPage	= result.recieveData.pg;
			maxPage		= result.recieveData.mpg;
			rank		= result.recieveData.rnk;
			prevRank	= result.recieveData.prv_rnk;
			timeLeft	= result.recieveData.tl;

			WrestleGenericParam generic = new WrestleGenericParam();
			generic.RecieveData(result.recieveData.generic);

			ConstWrestleRankingData	wrestleRankingData = ConstData.Instance.wrestleRankingData.getWrestleRankingDataFromVersionAndGrade(GameWorkData.Instance.wrestleInfo.rankingVer, GameWorkData.Instance.wrestlePlayer.grade);

			// The left button is disabled on page 1, and also on any page reported as 0 or below.
			if (currPage <= 1) {
				leftBtn.disable = true;
			} else {
				leftBtn.disable = false;
			}

			if (currPage == maxPage) {
				rightBtn.disable = true;
			} else {
				rightBtn.disable = false;
			}

			// The toggle group is added on first use only if the object lacks one.
			KTUIToggleGroup toggleGroup = this.gameObject.GetComponent<KTUIToggleGroup>();
			if (toggleGroup == null) {
				toggleGroup = this.gameObject.AddComponent<KTUIToggleGroup>();
			}
			int index = 0;

			// Both dividers are hidden before the rows are rebuilt, and reappear only if their
			// threshold falls on this page.
			if (wrestleDemote != null) {
				wrestleDemote.gameObject.SetActive(false);
			}
			if (wrestlePromote != null) {
				wrestlePromote.gameObject.SetActive(false);
			}

			// The last rank that does not drop a grade is the larger of the total minus the demote
			// count and the sum of the stay and promote counts. For example, with 50 players, 10
			// demoted, 20 staying and 5 promoted, this is max(40, 25) = 40, so the demote divider
			// goes just before rank 41.
			int removePoint = Mathf.Max(generic.totalCount - wrestleRankingData.grade_down, wrestleRankingData.grade_remain + wrestleRankingData.grade_up);
			foreach (RankData rankData in rankDatas) {
				RankingItemController rankingItem = null;
				// The demote divider is used only for point-type grading and only when there are
				// more players than the stay and promote slots combined. It is placed before the
				// row for the first demoted rank.
				if (generic.totalCount > wrestleRankingData.grade_remain + wrestleRankingData.grade_up &&
					rankData.rank == removePoint + 1 &&
					wrestleRankingData.type == (int)WrestleGradeType.Point) {

					if (wrestleDemote == null) {
						wrestleDemote = Instantiate(masterWrestleProdemote, rankContent);
						wrestleDemote.Init(false);
					} else {
						wrestleDemote.gameObject.SetActive(true);
					}

					if (wrestlePromote != null && wrestlePromote.gameObject.activeSelf) {
						// When the promote divider is already active on this page, it takes up a
						// slot earlier in the list, so the demote divider goes one index later.
						wrestleDemote.transform.SetSiblingIndex(index + 1);
					} else {
						wrestleDemote.transform.SetSiblingIndex(index);
					}
				}
				// Rows are taken from the pool by position, and a new row is created only when
				// this page has more entries than any earlier page.
				if (index >= listRankingItem.Count) {
					rankingItem = Instantiate(masterRankingItem, rankContent);
					listRankingItem.Add(rankingItem);
				} else {
					rankingItem = listRankingItem[index];
					rankingItem.gameObject.SetActive(true);
				}

				rankingItem.Init(rankData, RankingType.WRESTLE, 0);

				// The promote divider goes right after the row whose rank equals the promote
				// count, for point-type grading. When the total count is at or below the promote
				// count, it instead follows the last player. That second rule does not check the
				// grading type.
				if (rankData.rank == wrestleRankingData.grade_up &&
					wrestleRankingData.type == (int)WrestleGradeType.Point) {

					if (wrestlePromote == null) {
						wrestlePromote = Instantiate(masterWrestleProdemote, rankContent);
						wrestlePromote.Init(true);
					} else {
						wrestlePromote.gameObject.SetActive(true);
					}

					wrestlePromote.transform.SetSiblingIndex(rankingItem.transform.GetSiblingIndex() + 1);
				} else if (rankData.rank == generic.totalCount && generic.totalCount <= wrestleRankingData.grade_up) {
					if (wrestlePromote == null) {
						wrestlePromote = Instantiate(masterWrestleProdemote, rankContent);
						wrestlePromote.Init(true);
					} else {
						wrestlePromote.gameObject.SetActive(true);
					}

					wrestlePromote.transform.SetSiblingIndex(rankingItem.transform.GetSiblingIndex() + 1);
				}
				// The player's row is found by matching the rank from the reply.
				if (rank == rankData.rank) {
					rankingItem.SetPlayer();

					playerRankingItem = rankingItem;
				}
				index++;
			}

			// Rows left over from a longer earlier page are hidden.
			for (; index < listRankingItem.Count; index++) {
				listRankingItem[index].gameObject.SetActive(false);
			}
		}
		// エラーあり
		else
		{
			CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode, true);
		}
		// Waits one frame before reading the player row's anchored position, so that the rows
		// placed this frame have been laid out.
		yield return null;

		// Scaling by Vector2.down zeroes x and flips the sign of y. For example, a player row at y
		// -300 moves the content to y 300, which brings that row to the top.
		if (page == 0 &&
			playerRankingItem != null) {
			(rankContent as RectTransform).anchoredPosition = Vector2.Scale((playerRankingItem.transform as RectTransform).anchoredPosition, Vector2.down);
		} else {
			(rankContent as RectTransform).anchoredPosition = Vector2.zero;
		}
	}

	protected override void OnExit()
	{
		GameObjectExtension.CloseDirect(gameObject, objWindowParent);
	}

	public void OnPushButton(string name)
	{
		if (name == "Close")
		{
			Exit();
		}
		else if (name == "Left")
		{
			// Left never asks for a page below 1.
			StartCoroutine(Init(System.Math.Max(currPage - 1, 1)));
		}
		else if (name == "Right")
		{
			// Right has no upper clamp of its own. It relies on the button being disabled on the
			// last page.
			StartCoroutine(Init(currPage + 1));
		}
		else if (name == "LeftMost") {
			StartCoroutine(Init(1));
		}
		else if (name == "ToPlayer") {
			StartCoroutine(Init(0));
		}
	}
}
