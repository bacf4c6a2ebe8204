/*
 * Serializable settings for a particle burst. Most values come as pairs of bounds, suffixes 1 and
 * 2, for scale, angle, speed, particle count, rotation and rotation speed. The rest cover timing,
 * acceleration, damping, lifetime, start and end scale, alpha, color and sprite.
 */
using UnityEngine;

/// <summary>
/// Animation particle.
/// </summary>
[System.Serializable]
public class AnimationParticleInfo
{
    public Vector3 accel = Vector3.zero;
	public Vector3 scaleRange1 = Vector3.one;
	public Vector3 scaleRange2 = Vector3.one;
	public float timeShowing = 0.2f;
	public float timeErase = 0.5f;
	/// <summary>
	/// Default angle bounds span a full turn, 0 to 360.
	/// </summary>
	public float angleRange1 = 0;
	public float angleRange2 = 360;
	public float velocityRange1 = 0.6f;
	public float velocityRange2 = 1.2f;
	public float velocityRegist = 0.8f;
	public float rotateRegist = 0.8f;
	public int particleNumRange1 = 50;
	public int particleNumRange2 = 50;
	public Color color = Color.white;
	public float lifeMin = 0.9f;
	public float lifeMax = 1.2f;
	public float scaleStart = 0;
	public float scaleEnd = 1;
	public float alphaStart;
    public Sprite sprite;
	public bool isRotateVelocity;
	public float rotateRange1;
	public float rotateRange2;
	public float rotateVelocityRange1;
	public float rotateVelocityRange2;
}
