/*
 * Shows a newly hired card with a pop-in animation and hides it again with a fade. Maximise resets
 * every visual to its start state, fills in the localized text, plays a cat sound and starts
 * Animate to scale and fade the parts in. OnPushButton fades all parts out and deactivates the
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using DG.Tweening;

public class EmployedCard : MonoBehaviour
{
    [SerializeField]
    private Sprite[] baseSprite;

    [SerializeField]
    private CanvasGroup personality;

    [SerializeField]
    private TextMeshProUGUI personalityText;

    [SerializeField]
    private CardCharaIcon cardChara;

    [SerializeField]
    private CanvasGroup catName;

    [SerializeField]
    private TextMeshProUGUI catNameText;

    [SerializeField]
    private SpriteRenderer block;

    [SerializeField]
    private SpriteRenderer cardBase;

    public void OnPushButton(string name)
    {
        // Only the character image's fade deactivates the object; the other fades share the same
        // 0.2s length, so they end together.
        cardChara.GetComponent<UnityEngine.UI.Image>().DOFade(0, 0.2f)
            .OnComplete(() => gameObject.SetActive(false));

        personality.DOFade(0, 0.2f);
        catName.DOFade(0, 0.2f);
        block.DOFade(0, 0.2f);
        cardBase.DOFade(0, 0.2f);
    }

    public void Maximise(ConstCardData cardData, int num)
    {
        gameObject.SetActive(true);
        cardChara.faceID = cardData.nImageId;
        cardChara.transform.localScale = new UnityEngine.Vector3(0, 0, 1);
        var card = cardChara.GetComponent<UnityEngine.UI.Image>();
        card.color = card.color.SetAlpha(1);

        catNameText.text = string.Format(LocalizationManager.GetValue("MSG_CARDSHOP_EMPLOYED"), LocalizationManager.GetValue("MSG_BUSHO_CATNAME_" + cardData.id), num);
        catName.alpha = 0;

        // The id is padded to four digits, so id 12 looks up the key ending in 0012.
        personalityText.text = LocalizationManager.instance.GetLocalizedValue("MSG_CARD_CHARACTER_LINES_" + cardData.id.ToString("0000"));
        personality.alpha = 0;

        block.color = block.color.SetAlpha(0);

        // Rank is 1-based, so rank 1 uses baseSprite[0]; the rank must fall within the array.
        cardBase.sprite = baseSprite[cardData.nRank - 1];
        cardBase.transform.localScale = new UnityEngine.Vector3(0, 0, 1);
        cardBase.color = cardBase.color.SetAlpha(1);

        SoundManager.Instance.PlaySE(SoundManager.Instance.getRandomCatSE(cardData));

        StartCoroutine(Animate());
    }

    private IEnumerator Animate()
    {
        // Waits at most one frame, then continues whether or not the icon has finished.
        if (!cardChara.isFinish)
        {
            yield return null;
        }
        cardChara.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);

        catName.DOFade(1, 0.2f).SetDelay(0.3f);
        personality.DOFade(1, 0.2f).SetDelay(0.3f);
        // The backdrop stops at 0.7 alpha, so it stays partly see-through.
        block.DOFade(0.7f, 0.2f);
        cardBase.transform.DOScale(1, 0.2f).SetDelay(0.1f);

    }
}
