/*
 * Shows an integer count on its own object and tints it while the count exceeds nMax. Setting nNow
 * rewrites the text at once. OnUpdate pulses the colour once per second while over the limit, and
 * otherwise restores the colour captured in OnStart.
 */
using UnityEngine;

public class KTUILimitedNumber : ExMonoBehaviour
{
    int __nNow = 0;
    public int nNow
    {
        set
        {
            __nNow = value;
            UpdateNumber();
        }
        get
        {
            return __nNow;
        }
    }
    public int nMax { get; set; }   // 上限
    Color colorOrg;
    
    float fTime = 0;
    const float fTimeTotal = 1;


    public KTUILimitedNumber()
    {
        __nNow = 0;
        nMax = 0;
    }

    protected override void OnAwake()
	{
        base.OnAwake();
    }

    protected override void OnStart()
	{
        base.OnStart();
        
        colorOrg = gameObject.GetObjectColor().Duplicate();
    }

    void UpdateNumber()
    {
        gameObject.ChangeText(__nNow.ToString());
    }
    
	protected override void OnUpdate()
	{
        base.OnUpdate();
        
        if (this.nNow > nMax)
        {
            fTime += Time.deltaTime;
            while (fTime > fTimeTotal)
                fTime -= fTimeTotal;

            float fRate = fTime / fTimeTotal;
            // Over each second fRate runs from 1 down to 0.25 and back (t=0 gives 1, t=0.5 gives
            // 0.25). Green and blue therefore swing between 0 and 75% of their original, pulsing
            // toward red.
            fRate = (1 - Mathf.Cos(fRate * Mathf.PI * 2)) * 0.5f;
            fRate *= fRate;
            fRate = 1 - fRate * 0.75f;

            gameObject.SetObjectColor(new Color(colorOrg.r,colorOrg.g * (1 - fRate),colorOrg.b * (1 - fRate),colorOrg.a));
        }
        else
        {
            gameObject.SetObjectColor(colorOrg);
        }
    }
}
