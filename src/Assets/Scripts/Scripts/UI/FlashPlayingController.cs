/*
 * Loads a multi-layer Flash animation, plays it full screen and tears it down. ReadFlash must run
 * first: it fades out, loads every layer prefab together and instantiates them as children.
 * PlayFlash then fades in, plays all layers and waits until none is playing or a tap stops it.
 * Destroying the object releases everything FlashReader loaded and unloads unused assets.
 */
using FTRuntime;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlashPlayingController : KTUIWindowBase {

    private SwfClipController[] controllers;
    private bool closeOnTap = false;
    private bool continueToPlay = true;

    public IEnumerator ReadFlash(string flashName, int textLayer, int layerCount)
    {
        // A second ReadFlash on the same object is ignored with a warning.
        if(controllers != null)
        {
            Debug.LogWarning("Flash already loaded");
            yield break;
        }
        CationGameController.Instance.FadeOut(0.3f);
        yield return StartCoroutine(CationGameController.Instance.WaitFadeOut());
        ResourceReadAsyncMulti multiAsync = new ResourceReadAsyncMulti();
        for (int i = 1; i <= layerCount; i++)
        {
            // Example: flashName op and layer 3 key the resource as op03 and load op03_prefab, or
            // op03_prefab_tw when layer 3 is the text layer and the language is ZH_TW.
            string langSuffix = "{0:D2}_prefab";
            if (i == textLayer)
            {
                if (LocalizationManager.GetLanguage() == Language.ZH_TW)
                {
                    langSuffix += "_tw";
                }
            }
            multiAsync.Add(
                string.Format(flashName + "{0:D2}", i),
                FlashReader.Instance.Get(string.Format(flashName + langSuffix, i)));
        }

        if (!multiAsync.isFinish) yield return StartCoroutine(multiAsync.WaitForReadEnd());
        controllers = new SwfClipController[layerCount];
        for (int i = 0; i < layerCount; i++)
        {
            // Layers are numbered from 1 in names and from 0 here; a missing prefab leaves its
            // slot null, which playback and the wait skip.
            GameObject flash = multiAsync.GetResource(string.Format(flashName + "{0:D2}", i + 1)) as GameObject;
            if (flash != null)
            {
                controllers[i] = Instantiate<GameObject>(flash, transform).GetComponent<SwfClipController>();
                controllers[i].gameObject.SetLayerChildAll(gameObject, 0);
            }
        }
        yield return new WaitForSeconds(0.1F);
    }
    public IEnumerator PlayFlash(bool closeOnTap = true, bool destroyOnEnd = true)
    {
        this.closeOnTap = closeOnTap;

        CationGameController.Instance.FadeIn(0.15f);
        yield return StartCoroutine(CationGameController.Instance.WaitFadeIn());
        foreach (var flash in controllers)
        {
            if(flash != null)
            {
                flash.Play();
            }
        }

        // Waits while at least one layer is still playing; once continueToPlay goes false the
        // predicate fails at once.
        yield return new WaitWhile(
            delegate ()
            {
                foreach (var flash in controllers)
                {
                    if (flash != null && flash.isPlaying && continueToPlay)
                    {
                        return true;
                    }
                }
                return false;
            }
        );

        // A natural end holds the last frame for one second; a tap skips this pause.
        if (continueToPlay)
        {
            yield return new WaitForSeconds(1.0f);
        }

        // The object is destroyed behind a fade so the cut is hidden, then the screen fades back
        // in.
        if (destroyOnEnd)
        {
            CationGameController.Instance.fadeOut.FadeOut(0.5F, KTUIFadeOut.Type.FadeOut);
            yield return CationGameController.Instance.WaitFadeOut();
            Destroy(this.gameObject);
            CationGameController.Instance.fadeOut.FadeIn(0.5f);
        }
    }

    protected override void OnDestroyCalled()
    {
        for (int i = 0; i < controllers.Length; i++)
        {
            controllers[i] = null;
        }
        FlashReader.Instance.ReleaseAll();
        Resources.UnloadUnusedAssets();
        base.OnDestroyCalled();
    }

    private void OnPushButton(string name)
    {
        if(closeOnTap)
        {
            // Stops playback only when PlayFlash was started with closeOnTap.
            continueToPlay = false;
        }
    }

}
