/*
 * Keeps a TextMeshPro text showing the localized string for its key and swaps its font to match
 * the current language. Awake captures the component's original font and shared material before
 * the first OnLanguageChanged. Each later language switch maps from that original font, not from
 * the one currently set. Setting key looks up and writes the text at once. The formatted setKey
 * overload clears the stored key, so OnLanguageChanged leaves its text alone.
 */
using System;
using UnityEngine;
using TMPro;
using ExtendNGUI;
using STORM_CLIENT.DataDef.CsvDef;
using STORM_CLIENT.DataDef.JsonDef;
using STORM_CLIENT.Entity.Scene;
using Special;
using DataMatte;
using STORM_CLIENT.Entity.Common;


public class LocalizationResponder : MonoBehaviour
{
    [SerializeField]
    private string m_key;

    private TMP_Text tmpText;
    private TMP_FontAsset fontAsset;
    private Material fontMaterial;
	
	public string key{
		get{ return m_key; }
		set{ setKey(value); }
	}

    void Awake()
    {
        tmpText = GetComponent<TMP_Text>();
        fontAsset = tmpText.font;
        fontMaterial = tmpText.fontSharedMaterial;
        OnLanguageChanged();
    }

    private void setKey(string value)
    {
        m_key = value;
        // Setting key before Awake fetches the text component here; without LocalizationManager
        // the raw key is shown.
        if (tmpText == null)
        {
            tmpText = GetComponent<TMP_Text>();
        }
        if (LocalizationManager.instance != null)
        {
            tmpText.text = LocalizationManager.instance.GetLocalizedValue(key);
        }
        else
        {
            tmpText.text = key;
        }
    }

    public void setKey(string value, params object[] arg0)
    {
        m_key = string.Empty;
        if (tmpText == null)
        {
            tmpText = GetComponent<TMP_Text>();
        }
        if (LocalizationManager.instance != null)
        {
            tmpText.text = string.Format(LocalizationManager.instance.GetLocalizedValue(value), arg0);
        }
        else
        {
            tmpText.text = value;
        }
    }

    public void OnLanguageChanged()
    {
        // Skipped until Awake has captured the original font and material and a
        // LocalizationManager exists.
        if (LocalizationManager.instance == null || fontAsset == null || fontMaterial == null)
        {
            return;
        }
        switch (LocalizationManager.instance.language)
        {
            // ZH_TW maps the original font: ksoFugen to kai2, skipStd to razor, anything else to
            // yingHei. Other languages restore the original.
            case Language.ZH_TW:
                if (fontAsset == LocalizationManager.instance.ksoFugen)
                {
                    tmpText.font = LocalizationManager.instance.kai2;
                }
                else if (fontAsset == LocalizationManager.instance.skipStd)
                {
                    tmpText.font = LocalizationManager.instance.razor;
                }
                else
                {
                    tmpText.font = LocalizationManager.instance.yingHei;
                }
                break;
            default:
                tmpText.font = fontAsset;
                break;
        }

        // Copies the original material onto the new font's atlas texture. With outline on,
        // dilation and outline width shrink as fontSize grows. For example, non-Number text in
        // ZH_TW at size 40 gives 20/40+0.3 = 0.8, then clamped to 0..1.
        if (fontAsset == LocalizationManager.instance.skipStd)
        {
            Material m = new Material(fontMaterial);
            m.SetTexture("_MainTex", tmpText.font.material.mainTexture);
            if (fontMaterial.IsKeywordEnabled(ShaderUtilities.Keyword_Outline))
            {
                float delta = 0f;
                if (fontMaterial.name.Contains("Number"))
                {
                    delta = 8f / tmpText.fontSize + 0.15f;
                }
                else
                {
                    if (LocalizationManager.instance.language == Language.ZH_TW)
                    {
                        delta = 20f / tmpText.fontSize + 0.3f;
                    }
                    else
                    {
                        delta = 10f / tmpText.fontSize + 0.15f;
                    }
                }
                delta = Mathf.Clamp01(delta);
                m.SetFloat(ShaderUtilities.ID_FaceDilate, delta);
                m.SetFloat(ShaderUtilities.ID_OutlineWidth, delta);
            }
            tmpText.fontMaterial = m;
        }

        // Re-reads the text so it follows the new language; an empty key leaves formatted text
        // untouched.
        if (!string.IsNullOrEmpty(key) && LocalizationManager.instance != null)
        {
            tmpText.text = LocalizationManager.instance.GetLocalizedValue(key);
        }
    }
}
