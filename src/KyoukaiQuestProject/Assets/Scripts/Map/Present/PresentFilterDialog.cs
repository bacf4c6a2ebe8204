/*
 * Edits a copy of the present filter bitmask, where bit n stands for FilterEnum value n, and hands
 * the result back only when ConfirmButton is pressed. Each type or expiry button flips its bit and
 * shows or hides the filterSelectedButtons mark at the same index, so that array must follow
 * FilterEnum order. The two All buttons only ever set bits. Present opens the dialog with its
 * current mask and refetches its list from the callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class PresentFilterDialog : KTUIWindowBase
{
    // 各値をビット位置として、1 << 値 のフラグでフィルターを管理している。
    // 切り替えはXOR(^=演算子)で行う。
    public enum FilterEnum
    {
        OTHER,
        GORON,
        NYAPO,
        ZENI,
        KOBAN,
        MIKO,
        BUSHO,
        NOEXP,
        EXP
    }

    [SerializeField] private GameObject objWindowParent;
    /// <summary>
    /// Selection marks indexed by FilterEnum value, 0 to 8.
    /// </summary>
    [SerializeField] private Image[] filterSelectedButtons;

    public delegate void SetPresentFilters(int filterFlags);
    SetPresentFilters setFiltersCallback = null;

    /// <summary>
    /// Working mask; nothing outside the dialog sees it until the callback runs.
    /// </summary>
    int filterFlags = 0;

    /// <summary>
    /// Example: a mask of 511 shows all nine marks, while 503 hides mark 3 (ZENI).
    /// </summary>
    public void Init(int currentFilters, SetPresentFilters f)
    {
        setFiltersCallback = f;
        filterFlags = currentFilters;

        //選択表示をするかどうかをそれぞれのfilterSelectedButtons[fV]についてfilterFlags参照で決める。
        for (int fV = 0; fV < filterSelectedButtons.Length; fV++){
            filterSelectedButtons[fV].gameObject.SetActive(isFilterOn((FilterEnum)fV));
        }

        objWindowParent.Open();
    }

    protected override void OnExit()
    {
        base.gameObject.CloseDirect(objWindowParent); //シーンを抜ける処理
    }

    public void OnPushButton(string name)
    {
        switch (name)
        {
            // Passes the mask to the callback, if one was given, then closes; this is the only
            // place the callback is called.
            case "ConfirmButton":
                if (setFiltersCallback != null)
                {
                    setFiltersCallback(filterFlags);
                }
                Exit();
                break;
            // Turns both expiry bits, 7 and 8, on; pressing it again does not turn them off.
            case "ExpAll":
                setFilters(true, FilterEnum.EXP, FilterEnum.NOEXP);
                filterSelectedButtons[8].gameObject.SetActive(true);
                filterSelectedButtons[7].gameObject.SetActive(true);
                break;
            case "ExpHave":
                // Example: 511 ^ (1 << 8) = 255, so the has-expiry mark hides; a second press
                // restores 511.
                toggleFilters(FilterEnum.EXP);
                filterSelectedButtons[8].gameObject.SetActive(isFilterOn(FilterEnum.EXP));
                break;
            case "ExpNone":
                toggleFilters(FilterEnum.NOEXP);
                filterSelectedButtons[7].gameObject.SetActive(isFilterOn(FilterEnum.NOEXP));
                break;
            case "TypeBusho":
                toggleFilters(FilterEnum.BUSHO);
                filterSelectedButtons[6].gameObject.SetActive(isFilterOn(FilterEnum.BUSHO));
                break;
            case "TypeMiko":
                toggleFilters(FilterEnum.MIKO);
                filterSelectedButtons[5].gameObject.SetActive(isFilterOn(FilterEnum.MIKO));
                break;
            case "TypeKoban":
                toggleFilters(FilterEnum.KOBAN);
                filterSelectedButtons[4].gameObject.SetActive(isFilterOn(FilterEnum.KOBAN));
                break;
            case "TypeZeni":
                toggleFilters(FilterEnum.ZENI);
                filterSelectedButtons[3].gameObject.SetActive(isFilterOn(FilterEnum.ZENI));
                break;
            case "TypeNyapo":
                toggleFilters(FilterEnum.NYAPO);
                filterSelectedButtons[2].gameObject.SetActive(isFilterOn(FilterEnum.NYAPO));
                break;
            case "TypeGoron":
                toggleFilters(FilterEnum.GORON);
                filterSelectedButtons[1].gameObject.SetActive(isFilterOn(FilterEnum.GORON));
                break;
            case "TypeOthers":
                toggleFilters(FilterEnum.OTHER);
                filterSelectedButtons[0].gameObject.SetActive(isFilterOn(FilterEnum.OTHER));
                break;
            case "TypeAll":
                // Sets the seven type bits 0 to 6; the loop stops before NOEXP, so the expiry
                // marks are left alone.
                setFilters(true, FilterEnum.BUSHO, FilterEnum.GORON, FilterEnum.KOBAN, FilterEnum.MIKO, FilterEnum.NYAPO, FilterEnum.ZENI, FilterEnum.OTHER);
                for (FilterEnum fV = FilterEnum.OTHER; fV < FilterEnum.NOEXP; fV++)
                {
                    filterSelectedButtons[(int)fV].gameObject.SetActive(true);
                }
                break;
        }

    }

    private bool isFilterOn(FilterEnum filter)
    {
        // Example: 503 >> 3 = 62 and 62 & 1 = 0, so ZENI is off.
        return ((filterFlags >> (int)filter) & 0x01) == 1;
    }

    private void toggleFilters(params FilterEnum[] filters)
    {
        foreach (var f in filters)
        {
            // XOR flips the bit, so listing the same filter twice flips it back.
            filterFlags ^= (1 << (int)f);
        }
    }

    /// <summary>
    /// 指定したフィルターのフラグを一括でON、またはOFFにする。
    /// </summary>
    /// <param name="shouldOn"></param>
    /// <param name="filters"></param>
    private void setFilters(bool shouldOn, params FilterEnum[] filters)
    {
        foreach (var f in filters)
        {
            //shouldOnの値に応じてビットマスクを作る。
            var fValue = 1 << (int)f;
            // For off, the mask is inverted so the AND below clears only that bit: 511 & ~(1 << 3)
            // = 511 & ~8 = 503.
            fValue = shouldOn ? fValue : ~fValue;
            //onの場合は該当ビットを1、offでは該当ビットを0にする
            filterFlags = shouldOn ? filterFlags | fValue : filterFlags & fValue;
        }
    }
}
