/*
 * Swaps the Image sprite on this object to match the language that LocalizationManager reports. It
 * refreshes once on enable and again on each LanguageChanged event until disabled. When a
 * KTUIButton sits on the same object, its button_disable field gets the chosen sprite too. In the
 * editor outside play mode, the Japanese sprite is shown.
 */
using UnityEngine;
using UnityEngine.UI;
//--------------------------------------------
// ローカライズ対象の画像制御
//--------------------------------------------
public class LocalizationImage : MonoBehaviour
{
	[SerializeField] private Sprite spriteJP;
	[SerializeField] private Sprite spriteTW;

	private Image image = null;
	private KTUIButton button = null;
	
	void Awake()
	{
		// Both lookups run in Awake, before OnEnable, so the first refresh already sees them.
		// Without an Image, every refresh does nothing.
		this.image = this.GetComponent<Image>();
		this.button = this.GetComponent<KTUIButton>();
	}
	
	//--------------------------------------------
	// Editor上での変更の検知
	//--------------------------------------------
	void OnValidate ()
	{
		// Limited to edit mode, so inspector edits during play do not replace the sprite chosen
		// for the language.
		if( !Application.isPlaying )
		{
			if(this.image == null)
			{
				this.image = this.GetComponent< Image >();
			}
			if(this.image != null)
			{
				this.image.sprite = this.spriteJP;
			}
		}
	}
	
	//--------------------------------------------
	// 画面を付けた
	//--------------------------------------------
	void OnEnable()
	{		
		LocalizationManager.LanguageChanged += OnLanguageChanged;
		// Called directly as well, because a language change made while this object was disabled
		// raised no event for it.
		OnLanguageChanged();
	}
	
	//--------------------------------------------
	// 画面が外れた
	//--------------------------------------------
	void OnDisable()
	{
		LocalizationManager.LanguageChanged -= OnLanguageChanged;
	}
	
	//--------------------------------------------
	// 言語が変更された時に呼び出される
	//--------------------------------------------
	public void OnLanguageChanged()
	{
		if( this.image != null )
		{
			Language language = LocalizationManager.GetLanguage();
			switch (language)
			{
			    case Language.ZH_TW:
			        this.image.sprite = this.spriteTW;
			        break;
			    // Every language other than ZH_TW, JP included, gets the Japanese sprite.
			    default:
			        this.image.sprite = this.spriteJP;
			        break;
			}

			if( this.button != null )
			{
				this.button.button_disable = this.image.sprite;
			}
		}
	}
}
