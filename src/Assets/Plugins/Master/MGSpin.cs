/*
 * Spins the object around its Z axis at a set speed in degrees per second, after an optional start
 * delay. On enable it can pick a random speed, reverse on the left side of the world, and reset
 * its rotation.
 */
using UnityEngine;

public class MGSpin : MonoBehaviour
{
	public float speed = 1f;

	public float startDelay;

	private float curDelay;

	private float actualSpeed = 1f;

	public float[] randomOnEnable;

	public bool reverseOnNegX;

	public bool zeroOnEnable;

	private void Update()
	{
		if (curDelay > 0f)
		{
			curDelay -= Time.deltaTime;
		}
		else if (actualSpeed != 0f)
		{
			base.transform.Rotate(0f, 0f, Time.deltaTime * actualSpeed);
		}
	}

	private void OnEnable()
	{
		// Exactly two values pick a random speed between them. This overwrites the speed field
		// itself.
		if (randomOnEnable.Length == 2)
		{
			speed = Random.Range(randomOnEnable[0], randomOnEnable[1]);
		}
		curDelay = startDelay;
		// Objects left of world x = 0 spin the other way when reversing is on.
		actualSpeed = ((reverseOnNegX && base.transform.position.x < 0f) ? (0f - speed) : speed);
		if (zeroOnEnable)
		{
			base.transform.localRotation = Quaternion.Euler(Vector3.zero);
		}
	}
}
