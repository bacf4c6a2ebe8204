/*
 * Bouncing offset for a combined transform. A looping timer of length m_fCycle is split into one
 * slot per entry of m_fBoundHeight, and each slot plays one bump whose height is that entry. The
 * bump drives position, scale and optionally color on the combine data rather than on the
 * transform directly.
 */
using UnityEngine;

/// <summary>
/// Animation bound.
/// </summary>
public class AnimationBound : AnimationCombineChild
{
    public float m_fCycle = 1.0f;
    public float m_pow = 2.0f;
    public float[] m_fBoundHeight = new float[]{ 0.1f };
    public Vector2 posAnime = new Vector2( 0.0f, 1.0f );
    public Vector2 scaleAnime = Vector2.zero;
    public bool isColorAnime;
    public Color colorAnime = Color.white;
    float m_fTime;

    public AnimationBound()
    {
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        m_fTime += GameMath.DeltaTime();

        if (m_fTime >= m_fCycle)
        {
            m_fTime -= m_fCycle;
        }

        // Example: cycle 1, three heights and time 0.5 give rate 1.5, so slot 1 at its midpoint,
        // the peak of that bump.
        float rate = m_fTime / m_fCycle * m_fBoundHeight.Length;
        int no = (int)rate;
        rate -= no;

        if (no >= m_fBoundHeight.Length)
        {
            no = m_fBoundHeight.Length - 1;
        }

        // Maps the slot phase to -1..1; 1-|x|^pow is then 0 at both slot edges and 1 in the
        // middle, and m_pow 2 gives a parabola.
        float sizeRate = (rate - 0.5f) * 2.0f;
        sizeRate = 1.0f - Mathf.Pow(Mathf.Abs(sizeRate), m_pow);

        position = new Vector3(sizeRate * m_fBoundHeight[no] * posAnime.x, sizeRate * m_fBoundHeight[no] * posAnime.y, 0 );
        scale = new Vector3(1.0f + sizeRate * m_fBoundHeight[no] * scaleAnime.x, 1.0f + sizeRate * m_fBoundHeight[no] * scaleAnime.y, 1.0f );

        if (isColorAnime)
        {
            color = Color.Lerp( Color.white, colorAnime, sizeRate );
        }
    }
}
