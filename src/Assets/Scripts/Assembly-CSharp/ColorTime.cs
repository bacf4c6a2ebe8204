/*
 * Serializable bundle of a color, a time, a DOTween ease and two flags, defaulting to white, zero,
 * linear and false.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ColorTime
{
	public ColorTime()
	{
		this.color = Color.white;
		this.time = 0f;
		this.solid = false;
		this.easetype = Ease.Linear;
		this.isLerp = false;
	}

	public float time;

	public bool solid;

	public bool isLerp;

	public Color color = Color.white;

	public Ease easetype = Ease.Linear;
}
