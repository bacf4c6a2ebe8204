/*
 * Shows an enlarged card view. Maximise activates the panel, places the character art at a small
 * start rect and loads its localized lines, then Animate fades the panel in, grows the art and
 * fades the lines in last. OnPushButton fades the panel out and deactivates it.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CardMaximise : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup personality;

    [SerializeField]
    private TextMeshProUGUI personalityText;

    [SerializeField]
    private CardCharaIcon cardChara;

    /// <summary>
    /// Deactivating in OnComplete rather than at once lets the 0.2 s fade-out play before the panel
    /// disappears.
    /// </summary>
    public void OnPushButton(string name)
    {
        GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }

    public void Maximise(ConstCardData cardData)
    {
        gameObject.SetActive(true);

        cardChara.faceID = cardData.nImageId;
        var trans = cardChara.transform as RectTransform;
        trans.anchoredPosition = new Vector2(-357, -9);
        trans.sizeDelta = new Vector2(438, 604);

        // The id is zero-padded to four digits, so id 12 reads the key ending in _0012.
        personalityText.text = LocalizationManager.instance.GetLocalizedValue("MSG_CARD_CHARACTER_LINES_" + cardData.id.ToString("0000"));

        personality.alpha = 0;

        StartCoroutine(Animate());
    }

    System.Collections.IEnumerator Animate()
    {
        if (!cardChara.isFinish)
            yield return null;
        GetComponent<CanvasGroup>().DOFade(1, 0.2f);
        var cardCharaRect = cardChara.transform as RectTransform;
        cardCharaRect.DOAnchorPos(new Vector2(-101, 0), 0.5f);
        cardCharaRect.DOSizeDelta(new Vector2(516, 710), 0.5f);

        personality.DOFade(1, 0.3f).SetDelay(0.3f);
    }
}
