/*
 * Copies the inspector's sprites, colour and timings into the base fields before base.OnStart
 * builds the animation objects from them.
 */
using UnityEngine;

public class KTUISpriteAnime : KTUISpriteAnimeBase {

	public Sprite[] sprites;

	public float delayTime;			// 1周し終わった後の遅れ時間
	public Color color = Color.white;
	public float animeTime = 1.0f;
	
	protected override void OnStart()
	{
		_sprites = sprites;

		_color = color;

		_animeTime = animeTime;
		_delayTime = delayTime;


		base.OnStart();
	}

}
