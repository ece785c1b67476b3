/*
 * Each frame moves the player toward this object at a speed set by pullType, clamped to
 * minSpeed..maxSpeed.
 */
using UnityEngine;

public class MGPullPlayer : MonoBehaviour
{
	public enum PullType
	{
		linear,
		additive,
		elastic
	}

	public float speed = 1;
	public float minSpeed = 0.1f;
	public float maxSpeed = 12;
	public float standardDistance = 4;
	public PullType pullType;
	private float spd;


	private void Start()
	{

	}

	private void Update()
	{
		if (PlayerController.Instance != null)
		{
			Vector3 v = transform.position - PlayerController.Instance.transform.position;
			Vector3 dir = v.normalized;

			switch (pullType)
			{
				case PullType.linear:
					spd = speed;
					break;
				// With standardDistance 4 and the player 2 units away, additive doubles the speed
				// (pulls harder up close) and elastic halves it (pulls harder far away).
				case PullType.additive:
					spd = speed * (v.magnitude != 0 ? standardDistance / v.magnitude : 1);
					break;
				case PullType.elastic:
					spd = speed * (standardDistance != 0 ? v.magnitude / standardDistance : 1);
					break;
			}

			spd = Mathf.Clamp(spd, minSpeed, maxSpeed);

			PlayerController.Instance.transform.position += dir * spd * Time.deltaTime;
		}
	}
}
