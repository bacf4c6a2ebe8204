/*
 * Toggles a settings tray: the base rect widens and the button group slides in from the right, or
 * both return to the collapsed 80×80 state.
 */
using DG.Tweening;
using UnityEngine;

public class CardSetting : MonoBehaviour
{
    [SerializeField]
    private RectTransform baseRect;
    [SerializeField]
    private RectTransform buttonGroup;

    private bool isOpen = false;

    private void Start()
    {
        baseRect.sizeDelta = new Vector2(80, 80);

        // The hidden offset is the group width plus 47, so with width 300 the group rests at x
        // 347, and opening widens the base to 391.
        buttonGroup.anchoredPosition = new Vector2(buttonGroup.sizeDelta.x + 47, 0);
    }

    public void OnPushButton(string name)
    {
        if (!isOpen) //open
        {
            baseRect.DOSizeDelta(new Vector2(buttonGroup.sizeDelta.x + 91, 80), 0.5f);
            buttonGroup.DOAnchorPosX(0, 0.5f);
            isOpen = true;
        }
        else //close
        {
            baseRect.DOSizeDelta(new Vector2(80, 80), 0.5f);
            buttonGroup.DOAnchorPosX(buttonGroup.sizeDelta.x + 47, 0.5f);
            isOpen = false;
        }
    }
}
