/*
 * Plays one of four animation clips chosen by Init and hides and stops the others. When the chosen
 * clip stops, isDone becomes true and the clip jumps back to a fixed frame for its index and keeps
 * playing.
 */
using UnityEngine;

public class TrainingResultSwfController : MonoBehaviour
{
	public FTRuntime.SwfClipController[] swfs;

	private bool done;
	private int type = -1;

	public bool isDone{
		get { return done; }
	}

	public void Init(int id)
	{
		type = id;
		// Exactly four clips are handled; an id outside 0 to 3 hides and stops all of them.
		for(int i = 0; i < 4; i++)
		{
			if(i == id)
			{
				swfs[i].gameObject.SetActive(true);
				swfs[i].Play(true);
			}
			else
			{
				swfs[i].gameObject.SetActive(false);
				swfs[i].Stop(true);
			}
		}
		done = false;
	}

	private void Start()
	{
	}

	private void Update()
	{
		if(type >= 0)
		{
			// The check repeats each time the clip stops, so it restarts from its frame rather
			// than freezing at the end.
			if(swfs[type].gameObject.activeSelf && !swfs[type].isPlaying)
			{
				done = true;
				switch(type)
				{
					case 0:
						swfs[type].GotoAndPlay(78);
						break;
					case 1:
						swfs[type].GotoAndPlay(40);
						break;
					case 2:
						swfs[type].GotoAndPlay(39);
						break;
					case 3:
						swfs[type].GotoAndPlay(35);
						break;
				}
			}
		}
	}
}
