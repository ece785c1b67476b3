/*
 * Flies an object again and again between random from/to pairs through an MGTweenPosition. After
 * delay, each round turns the object along its path, plays the tween over flyDur, scales each col
 * on Y toward colScaleTo and clears the effects, then waits gap and picks the next pair. With
 * pseudoRandom, pairs are drawn without repeats until all have been used. Disabling stops the
 * chain and, if resetOnDisabled, restores the local pose captured in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;


[System.Serializable]
public class MGVectorPair
{
	public Vector3 from, to;
}

public class MGRandomFlyBy : MonoBehaviour
{
	public bool runOnEnabled;
	public float delay = 0.5f, gap = 2, flyDur = 1;
	public Transform[] cols;
	public MGTweenPosition twn;
	public bool pseudoRandom = true;
	public MGVectorPair[] pairs; //flying pairs
	public bool resetOnDisabled = true;
	public float colScaleTo = 3;
	public MGAutoClearEffect[] effectClears;
	private Vector3 oriPos;
	private Quaternion oriRot;
	private Quaternion rotTarg;

	/// <summary>
	/// Left empty when there are no cols, so FlyBy's scaling loop runs once per col or not at all.
	/// </summary>
	private Tween[] twnScale = new Tween[0];
	private List<MGVectorPair> curPairs;
	private MGVectorPair curPair;


	void Awake()
	{
		oriPos = twn.transform.localPosition;
		oriRot = twn.transform.localRotation;

		if (cols.Length > 0)
			twnScale = new Tween[cols.Length];
	}

	void OnEnable()
	{
		if (runOnEnabled)
			StartFlyBy();
	}

	void OnDisable()
	{
		StopFlyBy();

		if (resetOnDisabled)
		{
			twn.transform.localPosition = oriPos;
			twn.transform.localRotation = oriRot;
		}
	}

	public void StartFlyBy()
	{
		curPairs = new List<MGVectorPair>(pairs);
		StartCoroutine(DelayStart());
	}

	public void StopFlyBy()
	{
		StopAllCoroutines();
		twn.Stop();
	}

	void RollNewPair()
	{
		if (curPairs.Count == 0)
			curPairs = new List<MGVectorPair>(pairs);

		// Random.Range with int bounds excludes the upper bound, so any index in the list can come
		// up.
		curPair = curPairs[Random.Range(0, curPairs.Count)];

		if (pseudoRandom)
			curPairs.Remove(curPair);
	}

	IEnumerator DelayStart()
	{
		RollNewPair();

		twn.transform.localPosition = curPair.from;

		yield return new WaitForSeconds(delay);

		StartCoroutine(FlyBy());
	}

	IEnumerator FlyBy()
	{
		//set ship rotation
		rotTarg = Quaternion.LookRotation(twn.transform.parent.TransformPoint(curPair.from) - twn.transform.parent.TransformPoint(curPair.to), Vector3.back);

		// Only the Z and W parts remain, so the ship turns only within the screen plane.
		rotTarg.x = rotTarg.y = 0;
		twn.transform.rotation = rotTarg;

		//fly the ship
		twn.from = curPair.from;
		twn.to = curPair.to;
		twn.duration = flyDur;
		twn.PlayForward(true);

		//anim cols
		for (int i = 0; i < twnScale.Length; i++)
		{
			// An unfinished scale tween on this col is killed before the new one starts.
			if (twnScale[i] != null) twnScale[i].Kill();
			twnScale[i] = cols[i].DOScaleY(colScaleTo, flyDur);
		}

		//clear particles
		foreach (MGAutoClearEffect clear in effectClears) clear.Clear();

		yield return new WaitForSeconds(gap);

		//fly next round
		RollNewPair();
		// The method restarts itself, so rounds go on until StopFlyBy or disable stops all
		// coroutines.
		StartCoroutine(FlyBy());
	}
}
