/*
 * Provides shared looping clocks. A KTUISynchroTime advances at most once between ResetProcess
 * calls, so every reader in that interval gets the same time and objects using it stay in phase.
 * It wraps at timeLength and raises isTurn on the wrap. KTUISynchroTimeList hands out one timer
 * per cycle length (within 0.001) and passes pause and reset to all of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class KTUISynchroTime
{
	public float timeLength;

	public bool isGlobalTime = true;
	private float fTime;

	private bool isProcess;
	private bool isPause;

	private bool isTurn;

	public KTUISynchroTime(float f)
	{
		timeLength = f;
	}

	public float GetTime()
	{
		// The isProcess latch makes only the first call after ResetProcess advance the clock;
		// while paused, ResetProcess leaves the latch set, so time stays frozen.
		if(!isProcess)
		{
			if(timeLength > 0.0001f)
			{
				if( isGlobalTime ) {
					fTime += Time.deltaTime;
				} else {
				    fTime += (float)GameMath.DeltaTime();
				}
				
				// For example, timeLength 1.5 with fTime 1.4 and delta 0.2 reaches 1.6, sets
				// isTurn and wraps to 0.1; isTurn stays set until the next ResetProcess.
				if (fTime >= timeLength)
				{
					isTurn = true;
					fTime %= timeLength;
				}
			}
			
			isProcess = true;
		}
		
		return fTime;
	}

	public bool IsTurn()
	{
		GetTime();

		return isTurn;
	}

	public void ResetProcess()
	{
		isProcess = isPause;
		isTurn = false;
	}

	public void Pause(bool _isPause)
	{
		isPause = _isPause;
	}

	public bool isHit(float t)
	{
		// Matches lengths within ±0.001, so 1.0 and 1.0005 share one timer.
		return (t - 0.001f < timeLength && timeLength < t + 0.001f);
	}
}

public class KTUISynchroTimeList
{
	List<KTUISynchroTime> list = new List<KTUISynchroTime>();
	public bool isGlobalTime;

	public bool isPause { get; private set; }

	public KTUISynchroTimeList()
	{
		isGlobalTime = true;
		isPause = false;
	}
	public KTUISynchroTimeList(bool globalTime)
	{
		isGlobalTime = globalTime;
		isPause = false;
	}
	
	/// <summary>
	/// nowUsing is checked before the list scan; if no timer matches, a new one is created that
	/// inherits this list's time source and pause state.
	/// </summary>
	public KTUISynchroTime Get(float t, KTUISynchroTime nowUsing = null)
	{
		if(nowUsing != null && nowUsing.isHit(t)) return nowUsing;

		foreach(var v in list)
		{
			if(v.isHit(t))
			{
				return v;
			}
		}

		KTUISynchroTime st = new KTUISynchroTime(t);
		st.isGlobalTime = this.isGlobalTime;
		st.Pause(this.isPause);
		list.Add(st);

		return st;
	}

	public void ResetProcess()
	{
		foreach(var v in list)
		{
			v.ResetProcess();
		}
	}

	public void Pause(bool _isPause)
	{
		isPause = _isPause;

		foreach(var v in list)
		{
			v.Pause(isPause);
		}
	}

}
