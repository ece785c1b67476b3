/*
 * Fires one shot from each of a set of points in random order, spreading them evenly over a total
 * duration. The single shot component is moved to each point before firing. When lingering is on,
 * the particle system on each point plays as it fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MGShuffleShot : MonoBehaviour
{
	public UbhBaseShot shot;

	public float totalShotDur = 2f;

	[Tooltip("From which points shots will be fired.")]
	public Transform[] shotPoints;

	private List<Transform> curShotPoints;

	private int shotIndex;

	private float gap = 0.2f;

	public bool hasLinger;

	private Dictionary<Transform, ParticleSystem> psLingers;

	private void Awake()
	{
		if (hasLinger)
		{
			// Built once in Awake, so each point must carry a ParticleSystem if lingering is on.
			psLingers = new Dictionary<Transform, ParticleSystem>();
			foreach (Transform transform in shotPoints)
			{
				psLingers.Add(transform, transform.GetComponent<ParticleSystem>());
			}
		}
	}

	public void StartShooting()
	{
		// Stops any sequence still running, so a new call restarts the volley.
		StopAllCoroutines();
		// Spreads the volley over the total time, e.g. 2 s over 4 points gives a 0.5 s gap.
		gap = totalShotDur / shotPoints.Length;
		StartCoroutine(_StartShooting());
	}

	private IEnumerator _StartShooting()
	{
		// Shuffles a copy, so the order of the configured array stays unchanged.
		curShotPoints = new List<Transform>(shotPoints);
		curShotPoints.Shuffle();
		foreach (Transform point in curShotPoints)
		{
			ShootFrom(point);
			yield return new WaitForSeconds(gap);
		}
	}

	private void ShootFrom(Transform point)
	{
		shot.transform.position = point.position;
		shot.Shot();
		if (hasLinger)
		{
			psLingers[point].Play(withChildren: true);
		}
	}
}
