/*
 * Animates and shows rank stars. Start gives the inner image of each of the first five children a
 * looping fade-in and scale-up, staggered by 0.2 s. Init decides how many of those children are
 * active.
 */
using UnityEngine;
using DG.Tweening;

public class Star : MonoBehaviour
{
	void Start()
	{
		for(int i = 0;i < 5;i++)
		{
			Transform			star	= transform.GetChild(i).GetChild(0);
			UnityEngine.UI.Image	img	= star.GetComponent<UnityEngine.UI.Image>();
			Sequence		seq	= DG.Tweening.DOTween.Sequence();
			seq.AppendInterval(0.2f * i + 0.66f);
			seq.Append(img.DOFade(1, 0.33f));
			seq.Join(star.DOScale(new Vector3(2, 2, 1), 0.33f));
			seq.Append(img.DOFade(0, 0.33f));
			seq.Insert(5, star.DOScale(new Vector3(1, 1, 1), 0));
			seq.SetLoops(-1);
		}
	}

	public void Init(int rank)
	{
		// Rank 7 shows five stars, 6 shows three and 5 shows none; any other rank shows that many
		// stars.
		int	cnt	= rank;
		if(rank == 7)
		{
			cnt	= 5;
		}
		else if(rank == 6)
		{
			cnt	= 3;
		}
		else if(rank == 5)
		{
			cnt	= 0;
		}

		for(int i = 0;i < 5;i++)
		{
			transform.GetChild(i).gameObject.SetActive(false);
		}

		for(int i = 0;i < cnt;i++)
		{
			transform.GetChild(i).gameObject.SetActive(true);
		}
	}
}
