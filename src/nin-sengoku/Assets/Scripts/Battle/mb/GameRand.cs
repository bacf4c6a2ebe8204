/*
 * Seeded pseudo-random generator using a 64-bit multiply-and-add step that wraps modulo 2^64, so
 * one seed always gives the same sequence; CalcRate separately combines percentage modifiers into
 * a multiplier. Each draw advances the seed first and then maps the new seed to a float, double or
 * integer range.
 */
using UnityEngine;

public class GameRand
{
	const ulong MAGIC_NUMBER = 60789967861UL;
	const ulong ADD_NUMBER = 19187387UL;

	public GameRand ()
	{
		float fSeed = UnityEngine.Random.value;

		// Unity's value in 0 to 1 sets the seed; above 0.5 it has 0.5 subtracted and the top bit
		// added, so 0.75 gives 2^63 plus about 2^62.
		if (fSeed > 0.5f)
		{
			fSeed = fSeed - 0.5f;
			randSeed = 0x8000000000000000UL + (ulong)(fSeed * 0xffffffffffffffff);
		}
		else
		{
			randSeed = (ulong)(fSeed * 0xffffffffffffffff);
		}
	}

	public GameRand (ulong uSeed)
	{
		randSeed = uSeed;
	}

	public ulong randSeed {get;set;}

	public ulong SetSeed()
	{
		float fSeed = UnityEngine.Random.value;

		if (fSeed > 0.5f)
		{
			fSeed = fSeed - 0.5f;
			randSeed = 0x8000000000000000UL + (ulong)(fSeed * 0xffffffffffffffff);
		}
		else
		{
			randSeed = (ulong)(fSeed * 0xffffffffffffffff);
		}

		return randSeed;
	}

	public ulong SetSeed(ulong uSeed)
	{
		randSeed = uSeed;
		return randSeed;
	}

	public ulong GetSeed()
	{
		return randSeed;
	}

	public float GetFloat ()
	{
		Next ();
		// Divides by the largest ulong, so the result runs from 0 to 1 inclusive.
		return (float)randSeed / (float)0xffffffffffffffff;
	}

	public double GetDouble ()
	{
		Next ();
		return (double)randSeed / (double)0xffffffffffffffff;
	}

	public int rand(int nMax)
	{
		if (nMax <= 0)	{	return 0;	}
		return rand((uint)nMax);
	}

	/*
	 * 0～uMaxを返す
	 */
	public int rand (uint uMax)
	{
		return Get (uMax);
	}

	public int randNoLog (uint uMax)
	{
		return Get (uMax, true);
	}

	public int rand(uint uMin, uint uMax)
	{
		// Reversed bounds are swapped; rand(3, 7) returns 3 plus rand(4), that is 3 to 6, since
		// the upper bound is never reached.
		if (uMax <= uMin)
		{
			uint t = uMin;
			uMin = uMax;
			uMax = t;
		}
		
		if (uMin == uMax)
		{
			return (int)uMin;
		}
		
		return (rand(uMax - uMin) + (int)uMin);
	}

	public int Get (uint uMax, bool noLog = false)
	{
		Next ();

		ulong bit_rand_h = randSeed >> 32;
		ulong bit_rand_l = randSeed &((ulong)(0xffffffff));

		// Forms the top 64 bits of seed times uMax from 32-bit halves without overflow, giving a
		// value from 0 to uMax minus 1; a seed at half its range with uMax 10 gives 5.
		ulong high_bit = bit_rand_h * (ulong)uMax;
		ulong low_bit = bit_rand_l * (ulong)uMax;

		high_bit += low_bit >> 32;

		int value = (int)(high_bit >> 32);
		
		return value;
	}
	
	void Next()
	{
		randSeed *= ((ulong)MAGIC_NUMBER);
		randSeed += ((ulong)ADD_NUMBER);
	}
}

/*
	ブロック単位の変動倍率の計算
*/
public class CalcRate
{
	private float fRateBlockPlus = 0.0f;
	private float fRateBlockMinus = 0.0f;
	private float fRate = 1.0f;

	private float rateBlock
	{
		get
		{
			// Within a block gains add together and losses add together, then multiply: Add(20)
			// and Add(-10) give 1.2 × 0.9 = 1.08; the result never drops below 0.
			return (Mathf.Max(0.0f, (1.0f + fRateBlockPlus) * (1.0f - fRateBlockMinus)));
		}
	}

	public float rate
	{
		get
		{
			return (fRate * rateBlock);
		}
	}

	public void Add(float fPower)
	{
		if(fPower > 0.0f)
		{
			fRateBlockPlus += fPower;
		}
		else
		{
			// A power of exactly zero lands here and subtracts nothing.
			fRateBlockMinus -= fPower;
		}
	}

	public void Add(int nPower)
	{
		Add((float)nPower * 0.01f);	// 単位　%
	}

	public int Calc(int nValue)
	{
		// Adding 0.5 before truncation rounds half up for non-negative products: 100 at rate 1.08
		// gives 108.
		return (int)((float)nValue * rate + 0.5f);
	}

	public void BlockEnd()
	{
		// Folds the block into the running rate so separate blocks multiply: two blocks of 1.08
		// give about 1.1664.
		fRate *= rateBlock;

		fRateBlockPlus = 0.0f;
		fRateBlockMinus = 0.0f;

	}

	public void Reset()
	{
		fRate = 1.0f;

		fRateBlockPlus = 0.0f;
		fRateBlockMinus = 0.0f;
	}
}
