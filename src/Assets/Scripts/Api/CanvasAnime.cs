/*
 * Slides a UI panel between its placed position and a point 667 units off it, optionally fading a
 * CanvasGroup at the same time. Start takes the current anchored position as the end point, picks
 * the start side from whether the object's name contains "left", "right" or "center", snaps the
 * panel there and may launch either routine. FadeOut saves the group's interactable and raycast
 * flags before turning them off, and FadeIn puts the saved flags back. Each routine yields until
 * the move tween finishes.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class CanvasAnime : MonoBehaviour
{
    /// <summary>
    /// Seconds that both the move and the alpha tween wait before starting.
    /// </summary>
    public float delay;
    public bool autoIn, autoOut, alphaFade;
    public CanvasGroup canvasGroup;

    private bool canvasGroupInteractable, canvasGroupBlockRaycast;
    private RectTransform rectTransform;
    private Vector2 startPosition, endPosition;
    private float moveDistance = 667f;

    // Use this for initialization
    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        // The position set in the editor becomes the resting point; e.g. a "LeftMenu" at x 100
        // starts at x -567.
        endPosition = rectTransform.anchoredPosition;
        // The first match wins, in left, right, center order; with no match startPosition stays
        // the zero vector.
        if (gameObject.name.ToLower().Contains("left"))
        {
            startPosition = new Vector2(endPosition.x - moveDistance, endPosition.y);
        }
        else if (gameObject.name.ToLower().Contains("right"))
        {
            startPosition = new Vector2(endPosition.x + moveDistance, endPosition.y);
        }
        else if (gameObject.name.ToLower().Contains("center"))
        {
            startPosition = new Vector2(endPosition.x, endPosition.y - moveDistance);
        }
        rectTransform.anchoredPosition = startPosition;
        if (canvasGroup != null)
        {
            canvasGroupInteractable = canvasGroup.interactable;
            canvasGroupBlockRaycast = canvasGroup.blocksRaycasts;
        }
        if (autoIn)
            FadeIn(null);
        if (autoOut)
            FadeOut();
    }

    public void FadeIn(GameObject transition = null)
    {
        StartCoroutine(FadeInRoutine(transition));
    }

    public IEnumerator FadeInRoutine(GameObject transition = null)
    {
        // Snapping to the start first makes a repeat call replay the whole slide.
        rectTransform.anchoredPosition = startPosition;
        if (gameObject.name.ToLower().Contains("center"))
        {
            if (alphaFade && canvasGroup != null)
            {
                // The fade is not awaited; it shares the move's delay and 0.4 s length, so both
                // end together.
                canvasGroup.DOFade(1, 0.4f).SetEase(Ease.InCubic).SetDelay(delay);
                canvasGroup.interactable = canvasGroupInteractable;
                canvasGroup.blocksRaycasts = canvasGroupBlockRaycast;
            }
            yield return rectTransform.DOAnchorPosY(endPosition.y, 0.4f).SetEase(Ease.OutCubic).SetDelay(delay).WaitForCompletion();
        }
        else
        {
            if (alphaFade && canvasGroup != null)
            {
                canvasGroup.DOFade(1, 0.5f).SetEase(Ease.InCubic).SetDelay(delay);
                canvasGroup.interactable = canvasGroupInteractable;
                canvasGroup.blocksRaycasts = canvasGroupBlockRaycast;
            }
            // OutBack with overshoot 1.1 carries the panel slightly past its end; the transition
            // object is deactivated only after the move completes.
            yield return rectTransform.DOAnchorPosX(endPosition.x, 0.5f).SetEase(Ease.OutBack, 1.1f).SetDelay(delay).OnComplete(() =>
            {
                if (transition != null)
                    transition.SetActive(false);
            }).WaitForCompletion();
        }
    }

    public void FadeOut()
    {
        StartCoroutine(FadeOutRoutine());
    }

    public IEnumerator FadeOutRoutine()
    {
        if (gameObject.name.ToLower().Contains("center"))
        {
            if (alphaFade && canvasGroup != null)
            {
                canvasGroup.DOFade(0, 0.4f).SetEase(Ease.OutCubic).SetDelay(delay);
                // The flags are saved just before being forced off, so the next FadeIn restores
                // them.
                canvasGroupInteractable = canvasGroup.interactable;
                canvasGroupBlockRaycast = canvasGroup.blocksRaycasts;
                canvasGroup.interactable = false;
                canvasGroup.blocksRaycasts = false;
            }
            yield return rectTransform.DOAnchorPosY(startPosition.y, 0.4f).SetEase(Ease.InCubic).SetDelay(delay).WaitForCompletion();
        }
        else
        {
            if (alphaFade && canvasGroup != null)
            {
                canvasGroup.DOFade(0, 0.5f).SetEase(Ease.OutCubic).SetDelay(delay);
                canvasGroupInteractable = canvasGroup.interactable;
                canvasGroupBlockRaycast = canvasGroup.blocksRaycasts;
                canvasGroup.interactable = false;
                canvasGroup.blocksRaycasts = false;
            }
            yield return rectTransform.DOAnchorPosX(startPosition.x, 0.5f).SetEase(Ease.InBack, 1.1f).SetDelay(delay).WaitForCompletion();
        }
    }
}
