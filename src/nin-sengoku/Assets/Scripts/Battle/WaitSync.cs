/*
 * Coroutine wait that yields each frame until the attached AnimationStatus reports finished or,
 * when none is attached, until isFinish is set; volatile makes each check reread fields that
 * another thread may write.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaitSync
{
	public volatile bool isFinish = false;
	public volatile AnimationStatus animeStatus = null;

	public IEnumerator Wait()
	{
		while(true)
		{
			if(animeStatus != null)
			{
				if(animeStatus.isFinish == true)	break;
			}
			else
			{
				if(isFinish)	break;
			}
			
			yield return null;
		}
	}
}
