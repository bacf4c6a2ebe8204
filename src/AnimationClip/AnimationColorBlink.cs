/*
 * While Show(true) is in effect, the object's color pulses from the color captured in Awake toward
 * colorBlink and back once every m_fBlinkCycle seconds. Otherwise the timer resets and the
 * captured color is reapplied every frame.
 */
using UnityEngine;

/// <summary>
/// Animation color.
/// </summary>
public class AnimationColorBlink : MonoBehaviour
{
    private Color m_colorOrg;
    private float m_fTime;
    private bool m_isBlink;

    public Color colorBlink = Color.black;
    public float m_fBlinkCycle = 1.0f;

    private void Awake()
    {
        m_colorOrg = gameObject.GetObjectColor();
        m_fTime = 0;
        m_isBlink = false;
    }

    private void Update()
    {
        if (m_isBlink)
        {
            m_fTime += GameMath.DeltaTime();
            // Wraps the time into [0, cycle) even when several cycles pass in one frame.
            m_fTime -= (int)(m_fTime / m_fBlinkCycle) * m_fBlinkCycle;

            // Raised cosine that is 0 at the cycle start and 1 at half cycle; squaring it keeps
            // the color near the original for longer.
            float rate = (1 - Mathf.Cos(m_fTime / m_fBlinkCycle * 2 * 3.1415927f)) / 2.0f;
            rate *= rate;

            gameObject.SetObjectColor(colorBlink * rate + m_colorOrg * (1 - rate));
        }
        else
        {
            m_fTime = 0;
            gameObject.SetObjectColor(m_colorOrg);
        }
    }

    public void Show(bool isShow)
    {
        m_isBlink = isShow;
    }
}
