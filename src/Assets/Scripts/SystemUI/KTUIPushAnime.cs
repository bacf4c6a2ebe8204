/*
 * Replays a push animation on the object each time the shared KTUIGlobalSynchroTime button clock
 * turns over. It is skipped while a renderer exists but is disabled, and Reset removes the
 * animation.
 */
using System;

using UnityEngine;

public class KTUIPushAnime : MonoBehaviour
{
	private void Update()
	{
		if (base.GetComponent<Renderer>() == null || base.GetComponent<Renderer>().enabled)
		{
			// A cycle of 0.01 or less turns the pulse off.
			if (this.animeCycle > 0.01f)
			{
				this.animeTime = KTUIGlobalSynchroTime.Instance.buttonAnime.Get(this.animeCycle, this.animeTime);
				if (this.animeTime.IsTurn())
				{
					// Power is scaled to three quarters, so the default 1 becomes 0.75.
					base.gameObject.AddPushAnime(this.layerOffset, this.animePower * 0.75f, this.type, this.animeScale);
				}
			}
		}
	}

	public void Reset()
	{
		base.gameObject.RemovePushAnime();
	}

	private KTUISynchroTime animeTime;

	public KTUIButtonAnime.Type type = KTUIButtonAnime.Type.FlashOver;

	public float animeCycle = 2f;

	public float animePower = 1f;

	public float animeScale = 1f;

	public int layerOffset = -1;
}
