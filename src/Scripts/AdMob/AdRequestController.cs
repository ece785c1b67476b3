using UnityEngine;

// Spaces out the requests of one kind of ad: after a failed request the next one waits, twice as long after
// each failure in a row, up to a cap; a request that succeeds clears the wait.
public class AdRequestController : MonoBehaviour
{
	private const float firstRetryDelay = 30f;
	private const float maxRetryDelay = 600f;

	private int failedCount = 0;
	private float nextRequestTime = 0;

	public bool IsShouldRequest()
	{
		return Time.realtimeSinceStartup >= nextRequestTime;
	}

	public void OnRequestSuccess()
	{
		failedCount = 0;
		nextRequestTime = 0;
	}

	public void OnRequestFailed()
	{
		failedCount++;
		float delay = Mathf.Min(firstRetryDelay * Mathf.Pow(2, failedCount - 1), maxRetryDelay);
		nextRequestTime = Time.realtimeSinceStartup + delay;
	}
}
