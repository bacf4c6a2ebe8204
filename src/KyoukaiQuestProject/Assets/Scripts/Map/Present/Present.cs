/*
 * Runs the present list screen. Every list change goes through a server request that carries the
 * current page, filter bitmask and sort order: opening, a sort toggle, a confirmed filter, a page
 * change or a claim. The response replaces presents and the page navigator state, then
 * renderPresents redraws the rows. Single and claim-all both go through networkClaimPresents. Its
 * response applies the granted rewards to GameData and also returns the refreshed list, so no
 * separate reload follows. Each PresentEntry reports its button presses to OnPushButton on this
 * object by name, and the claimed present id is parsed back out of that name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class Present : SceneMainBase
{
    //getPresents()で取得・PresentEntry生成時に渡す
    PresentData[] presents;

    //getPresents()で使用・PresentFilterシーンを参照
    int filters;

    //claimAllPresents()で使用
    const int MAX_CLAIM_QUANTITY = 100;

    const int MAX_SHOW_QUANTITY = 100;

    //新しい順に並べるかどうか
    bool reverseOrder;

    //ページ送り
    int page;

    /// <summary>
    /// Occlusion scroll view over the rows; its layout is rebuilt at the end of every redraw.
    /// </summary>
    [SerializeField] private UI_ScrollRectOcclusion presentList;

    /// <summary>
    /// Parent of the PresentEntry rows; renderPresents reuses its existing children before creating
    /// new ones.
    /// </summary>
    [SerializeField] private Transform uiContent;
    [SerializeField] private PresentEntry uiPresentEntryTemplate;
    [SerializeField] private PresentFilterDialog uiFilterDialog;
    [SerializeField] private PresentConfirmDialog uiClaimConfirmDialog;
    [SerializeField] private LocalizationResponder uiSortViewLabel;
    /// <summary>
    /// Disabled whenever the shown page has no presents.
    /// </summary>
    [SerializeField] private KTUIButton claimAllButton;
    /// <summary>
    /// Shown only when the shown page has no presents.
    /// </summary>
    [SerializeField] private GameObject noPresent;
    /// <summary>
    /// Receives the current and total page counts from each server response; its navigate callback
    /// calls OnPageChange.
    /// </summary>
    [SerializeField] private PageNavigator pageNavi;

    /// <summary>
    /// Sets the initial state before the first getPresents, which sends it. filters = 255 * 2 + 1 =
    /// 511, binary 1_1111_1111, sets bits 0 to 8, one per PresentFilterDialog.FilterEnum value, so
    /// every type and both expiry options start selected. The order starts newest first on page 1.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        //プレゼント一覧シーンを開いた時にだけ、１回リフレッシュする。

        //フィルターは全表示で初期化
        filters = byte.MaxValue * 2 + 1;

        //デフォルトは新しい順に並び替える
        reverseOrder = true;

        //ページ送りの番号は１ページ目に戻す
        page = 1;
        uiSortViewLabel.key = reverseOrder ? "MSG_GENERAL_SORT_NEW" : "MSG_GENERAL_SORT_OLD";
        // Page navigator changes route to OnPageChange, which refetches that page.
        pageNavi.AddNavigateListener(OnPageChange);

        //プレゼント取得
        StartCoroutine(getPresents());
    }

    /// <summary>
    /// Dispatches by button name: fixed names for the header buttons, and "Claim_Present_" plus an
    /// id for the buttons that PresentEntry.Init renames and points at this object.
    /// </summary>
    public void OnPushButton(string name)
    {
        switch (name)
        {
            case "Back":
                // Returns to the scene recorded in GameWorkData. None and CationHome both go home,
                // Employment has its own reply, and any other scene is changed to directly.
                var scene = GameWorkData.Instance.prevScene;
                switch (scene)
                {
                    case CationGameController.GameScene.None:
                    case CationGameController.GameScene.CationHome:
                        CationGameController.Instance.SceneReply_CationHome();
                        break;
                    case CationGameController.GameScene.Employment:
                        CationGameController.Instance.SceneReply_Employment();
                        break;
                    default:
                        CationGameController.Instance.ChangeScene(scene, false);
                        break;
                }
                break;
            case "SortViewButton":
                // Flipping the order refetches, because sorting is sent to the server rather than
                // applied to the local array.
                reverseOrder = !reverseOrder;
                uiSortViewLabel.key = reverseOrder ? "MSG_GENERAL_SORT_NEW" : "MSG_GENERAL_SORT_OLD";
                StartCoroutine(getPresents());
                break;
            case "FilterButton":
                // The dialog receives the current mask and a callback; the mask and the list
                // change only when that callback runs, which the dialog does from its Confirm
                // button.
                var window = Instantiate(uiFilterDialog).GetComponent<PresentFilterDialog>();
                window.Init(filters,
                    delegate(int filterMask)
                    {
                        filters = filterMask;
                        StartCoroutine(getPresents());
                    }
                );
                break;
            case "ClaimAllButton":
                // With no presents on the page, no confirmation dialog is opened.
                if (presents.Length != 0)
                {
                    StartCoroutine(claimAllPresents());
                }
                break;
            default:
                if (name.StartsWith("Claim_Present_"))
                {
                    int pId;
                    // Example: "Claim_Present_007" leaves "007", which parses to 7 and is claimed
                    // on its own; a suffix that does not parse as an int is ignored.
                    if (int.TryParse(name.Replace("Claim_Present_", string.Empty), out pId))
                    {
                        StartCoroutine(networkClaimPresents((uint) pId));
                    }
                }
                break;
        }
    }

    //ページ切り替え時にコールバックされるメソッド
    public void OnPageChange(int targetPage)
    {
        //ページ番号を指定して取得
        page = targetPage;
        // The requested page is sent, but page is then overwritten by the page number in the
        // response.
        StartCoroutine(getPresents());
    }

    /// <summary>
    /// Fetches one page using the current page, filters and order, showing a fade and progress
    /// indicator while waiting; any failure goes to the title screen with the error code.
    /// </summary>
    IEnumerator getPresents()
    {
        AsyncProcess_ResultData_Network<NetworkRecieveData_GetPresentDataList> resData;

        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetPresentDataList,NetworkRecieveData_GetPresentDataList>(new NetworkSendData_GetPresentDataList(page,filters,reverseOrder)));
        asyncProcess.m_isFade = true;
        asyncProcess.m_isShowProgress = true;
        yield return asyncProcess.WaitEnd(null);

        if (asyncProcess.isSuccess)
        {
            resData = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetPresentDataList>;

            presents = new PresentData[resData.recieveData.prsl == null ? 0 : resData.recieveData.prsl.Length];
            presents = convertPresentsFromNetworkData(resData.recieveData.prsl);
            // The page from the response wins over the requested one and is copied to both the
            // field and the navigator; ttpg sets the page count.
            page = pageNavi.curPage = resData.recieveData.pg;
            pageNavi.numPages = resData.recieveData.ttpg;

            renderPresents(presents);
        }
        else
        {
            CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
        }
    }

    /// <summary>
    /// Asks for a yes/no confirmation, then claims up to MAX_CLAIM_QUANTITY presents from the start
    /// of the current page in one request; answering no does nothing.
    /// </summary>
    IEnumerator claimAllPresents()
    {
        var dialog = new KTUIYesNo.Blocked();
        dialog.isErrorSE = false; //原作ではSE無し
        dialog.isSystem = true;

        yield return StartCoroutine(dialog.YesNo(
            LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_PRESENT_ACCEPT"),
            LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DIALOGBODY_PRESENT_ACCEPT_YN")
        ));

        if (dialog.isYes)
        {
            // Example: 130 presents on the page sends the first 100 ids; 40 presents sends all 40.
            uint[] presentIds = presents.SubArray(0, presents.Length < MAX_CLAIM_QUANTITY ? presents.Length : MAX_CLAIM_QUANTITY).Select(p => p.presentId).ToArray();
            // Yielding the enumerator runs the claim as a nested coroutine, so this coroutine
            // finishes only after the claim and its dialogs do.
            yield return networkClaimPresents(presentIds);
        }
        yield break;

    }

    /// <summary>
    /// Claims the given ids and, in the same request, asks for the list again with the current
    /// page, filters and order. The response carries the granted rewards (crl), updated game data
    /// (gd), the owned-limit flag (mxerr) and the refreshed page.
    /// </summary>
    IEnumerator networkClaimPresents(params uint[] presentIds)
    {
        AsyncProcess_ResultData_Network<NetworkReceiveData_ClaimPresent> resData;

        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ClaimPresent, NetworkReceiveData_ClaimPresent>(new NetworkSendData_ClaimPresent(presentIds,page,filters,reverseOrder)));
        asyncProcess.m_isFade = true;
        asyncProcess.m_isShowProgress = true;
        yield return asyncProcess.WaitEnd(null);

        if (asyncProcess.isSuccess)
        {
            resData = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ClaimPresent>;
            GameData.Instance.RecieveData(resData.recieveData.gd);

            //報酬リスト作成
            RewardData[] rewards = new RewardData[resData.recieveData.crl == null ? 0 : resData.recieveData.crl.Length];

            // Each network reward entry becomes a RewardData; a null crl gives an empty array, and
            // then no reward dialog opens.
            for (int i = 0; i < rewards.Length; i++)
            {
                rewards[i] = new RewardData();
                rewards[i].RecieveData(resData.recieveData.crl[i]);
            }

            // For a single claim that yields one reward, the present's rewardSource is copied onto
            // that reward. PresentConfirmDialog needs a rewardSource above 0 to use its
            // single-reward card layout instead of the text list.
            if (presentIds.Length == 1 && rewards.Length == 1)
            {
                rewards[0].rewardSource = presents.Where(p => p.presentId == presentIds[0]).FirstOrDefault().rewardSource;
            }

            //所持上限をオーバーした場合、確認ダイアログを表示する
            if (resData.recieveData.mxerr != 0)
            {
                KTUIConfirm.Blocked maxLimitConfirm = new KTUIConfirm.Blocked();
                yield return maxLimitConfirm.Confirm(
                    LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DIALOGBODY_PRESENT_LIMIT"),
                    LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_OWNED_LIMIT")
                );
            }

            if (rewards.Length > 0)
            {
                SoundManager.Instance.PlaySE(SE_ID.G_062);

                // Polls isClosed once per frame. PresentConfirmDialog sets it when any of its
                // buttons is pressed, so the list is not refreshed until the reward dialog is
                // dismissed.
                var cfm = Instantiate(uiClaimConfirmDialog);
                cfm.Init(rewards);
                while (!cfm.isClosed)
                {
                    yield return null;
                }
            }
            GameData.Instance.RecieveData(resData.recieveData.gd);

            // The list is replaced from the claim response rather than fetched again.
            presents = convertPresentsFromNetworkData(resData.recieveData.prsl);
            page = pageNavi.curPage = resData.recieveData.pg;
            pageNavi.numPages = resData.recieveData.ttpg;

            // The screen goes Back only when this page is empty and ttpr is 0; otherwise the list
            // is redrawn, even if it is empty.
            if (presents.Length > 0 || resData.recieveData.ttpr > 0)
            {
                renderPresents(presents); //プレゼント表示復元
            }
            else
            {
                this.OnPushButton("Back");
            }
        }
        else
        {
            CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
        }
    }

    /// <summary>
    /// Wraps each network entry in a PresentData; null input gives an empty array, so the callers
    /// here always get an array.
    /// </summary>
    PresentData[] convertPresentsFromNetworkData(PresentData.NetworkData[] data)
    {
        return data == null ? new PresentData[0] : data.Select(pd => new PresentData().RecieveData(pd) as PresentData).ToArray();
    }

    /// <summary>
    /// Maps a reward type number to its filter bit: the five MIKO_ types share MIKO, POINT maps to
    /// NYAPO, and any type not listed falls into OTHER.
    /// </summary>
    PresentFilterDialog.FilterEnum getTypeFilterPos(int rewardType)
    {
        ERewardData eType = (ERewardData)rewardType;
        switch (eType)
        {
            case ERewardData.KOBAN:
                return PresentFilterDialog.FilterEnum.KOBAN;
            case ERewardData.BUSHO:
                return PresentFilterDialog.FilterEnum.BUSHO;
            case ERewardData.ZENI:
                return PresentFilterDialog.FilterEnum.ZENI;
            case ERewardData.POINT:
                return PresentFilterDialog.FilterEnum.NYAPO;
            case ERewardData.GORON:
                return PresentFilterDialog.FilterEnum.GORON;
            case ERewardData.MIKO_EXP:
            case ERewardData.MIKO_INITIAL_STATUS:
            case ERewardData.MIKO_NEXT_CLASS_POINT:
            case ERewardData.MIKO_PRECIOUS_ITEM_GEN_UP:
            case ERewardData.MIKO_NEXT_CLASS:
                return PresentFilterDialog.FilterEnum.MIKO;
            default:
                return PresentFilterDialog.FilterEnum.OTHER;
        }
    }

    //描画
    void renderPresents(PresentData[] _presents)
    {
        // Null is treated as an empty page.
        if (_presents == null)
        {
            _presents = new PresentData[0];
        }
        var pLen = _presents.Length;
        var pIdx = 0;

        noPresent.SetActive(pLen == 0);
        // Existing rows are reused in order, and i advances only when a row is reused. A surplus
        // row is detached before Destroy, which Unity defers to the end of the frame. The detach
        // makes childCount drop at once, so index i then points at the next row; without it the
        // loop would revisit the same row forever. Example: 5 rows and 3 presents reuse rows 0 to
        // 2 and remove the other two.
        for (int i = 0; i < uiContent.childCount;)
        {
            var child = uiContent.GetChild(i);
            if(pIdx >= pLen)
            {
                //子要素よりPresentData数が少なかった場合, リストの「表示する状態」を一致させる。
                child.SetParent(null); //すぐに消したいので、親から消してしまう。
                Destroy(child.gameObject);
                continue;
            }
            else
            {
                i++;
                child.gameObject.SetActive(true);
                //子要素の情報を更新する。
                PresentEntry entry = child.GetComponent<PresentEntry>();
                // Init runs again on a reused row, so it has to fully reset that row for the new
                // present.
                entry.Init(_presents[pIdx++], gameObject);
            }
        }
        // Creates rows for any presents left after every existing row was reused; passing false
        // keeps the template's local layout under uiContent. Example: 2 rows and 4 presents create
        // 2 new rows here.
        for (; pIdx < pLen; pIdx++)
        {
            var entry = Instantiate(uiPresentEntryTemplate);
            entry.transform.SetParent(uiContent, false);
            entry.Init(_presents[pIdx], gameObject);
        }

        claimAllButton.disable = (_presents == null || !(_presents.Length > 0));
        // Rebuilds the occlusion layout after rows were added, removed or refilled.
        presentList.BuildLayout();
    }
}
