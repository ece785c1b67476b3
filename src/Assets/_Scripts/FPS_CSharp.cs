/*
 * Counts frames and unscaled seconds, so slow motion leaves it unchanged, until updateInterval
 * passes, then stores their ratio; 30 frames in 0.5 s gives 60.
 */
using UnityEngine;

// Measures the frame rate over short intervals.
public class FPS_CSharp : MonoBehaviour
{
	public static FPS_CSharp instance;

	public float updateInterval = 0.5f;

	public float frameRate;

	private float accum;

	private int frames;

	private void Awake()
	{
		instance = this;
	}

	private void Update()
	{
		frames++;
		accum += Time.unscaledDeltaTime;
		if (accum >= updateInterval)
		{
			frameRate = frames / accum;
			frames = 0;
			accum = 0f;
		}
	}
}
