/*
 * Plays random animation states named prefix plus a variant index, restarting every listed
 * particle system each time, and plays finishState once the loops run out. StartPlaying resets the
 * loop count and the variant pool and plays the first state. Each later loop needs its own
 * PlayNext call.
 */
using System.Collections.Generic;
using UnityEngine;

public class MGRandomAnim : MonoBehaviour
{
	public Animator anim;
	public int loops = 1; //number of anim loops
	public bool pseudo = true;
	public int variants; //number of variants
	public int[] varMults; //variant multiplier, can be used to determine probability
	public string prefix;
	public string finishState;
	public ParticleSystem[] pss;

	private int curLoops;
	private int curVar;
	private List<int> availVars;


	public void StartPlaying()
	{
		curLoops = loops;
		InitAvailVars();
		PlayNext();
	}

	private void InitAvailVars()
	{
		availVars = new List<int>();
		for (int i = 0; i < variants; i++)
		{
			// When varMults has one entry per variant, variant i goes into the pool varMults[i]
			// times: {1,3} gives variant 1 a 3-in-4 chance.
			if (varMults.Length == variants) //is using varMults
			{
				for (int v = 0; v < varMults[i]; v++)
				{
					availVars.Add(i); //add N times, N = variant mult
				}
			}
			else
				availVars.Add(i);
		}
	}

	public void PlayNext()
	{
		if (curLoops > 0)
		{
			curLoops--;
			if (availVars.Count == 0)
			{
				InitAvailVars();
			}
			curVar = availVars.GetRandomElement();
			// Pseudo mode removes one copy of the pick, and the pool refills once it is empty.
			if (pseudo)
			{
				availVars.Remove(curVar);
			}

			anim.Play(prefix + curVar);
			foreach (ParticleSystem ps in pss)
			{
				ps.Stop(true);
				ps.Play(true);
			}
		}
		else
		{
			StopPlaying();
			Finish();
		}
	}

	public void StopPlaying()
	{
		StopAllCoroutines();
		curLoops = 0;
	}

	public void Finish()
	{
		if (!string.IsNullOrEmpty(finishState)) anim.Play(finishState);
	}
}
