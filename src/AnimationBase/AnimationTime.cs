/*
 * Frame-gated timer. UpdateTime adds one frame's delta to fTime and ReverseTime subtracts one,
 * each at most once until UpdateTimeValid reopens the gates; the owner calls UpdateTimeValid once
 * per frame. fNowTime copies fTime after each step, isPause blocks both steps, and AbsoluteTime
 * switches the delta source to Unity's Time.deltaTime.
 */
using UnityEngine;

public class AnimationTime
{
    public float fNowTime { get; private set; }
    public float fTime { set; get; }
    public bool isPause { set; get; }
    protected Flag flag { set; get; }
    private bool isUpdateTime = false;
    private bool isReverseTime = false;
    private bool isAbsoluteTime = false;

    public AnimationTime()
    {
        fNowTime = 0.0f;
        isAbsoluteTime = false;
        isPause = false;
        flag = Flag.None;
        Reset();
    }

    public void Reset()
    {
        fTime = 0.0f;
        // Both gates start closed, so after a reset neither UpdateTime nor ReverseTime changes the
        // time until UpdateTimeValid has run.
        isUpdateTime = true;
        isReverseTime = true;
        flag = Flag.None;
    }
    public bool IsSet( Flag f ){
        // Bit test against the stored flags; because None is 0, IsSet(Flag.None) is always false.
        return ( flag & f ) != 0;
    }
    public void SetFlag( Flag f ){
        flag |= f;
    }
    public void UpdateTime()
    {
        if ( !isPause && !isUpdateTime ) {
			if ( isAbsoluteTime ){
            	fTime += Time.deltaTime;
			}else{
            	fTime += GameMath.DeltaTime();
			}
            fNowTime = fTime;
            isUpdateTime = true;
        }
    }

    public void ReverseTime()
    {
        // Requires isUpdateTime, so a reversal can only follow an advance made since the last
        // UpdateTimeValid.
        if ( !isPause && isUpdateTime && !isReverseTime) {
			if ( isAbsoluteTime ){
            	fTime -= Time.deltaTime;
			}else{
            	fTime -= GameMath.DeltaTime();
			}
            fNowTime = fTime;
            isReverseTime = true;
        }
    }

    public void UpdateTimeValid()
    {
        isUpdateTime = false;
        isReverseTime = false;
    }
	
	public void AbsoluteTime(){
		isAbsoluteTime = true;
	}

    public enum Flag
    {
        None = 0,
        Skip = 1,
    };
}
