/*
 * Tweens the local position toward a target after a delay, with options for repeats, ping-pong and
 * easing.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class MGTweenPosition : MGTweener
{
	public bool playOnAwake;

	public int repeats;

	public bool isPingPong;

	public Vector3 from;

	public Vector3 to;

	public Ease ease = Ease.Linear;

	public float delay;

	private Tweener twn;

	private bool isFromSet;

	public override void PlayForward(bool reset = true)
	{
		if (!isFromSet)
		{
			// The start position is taken from the current local position on the first call only.
			// Later calls reuse it.
			from = base.transform.localPosition;
			isFromSet = true;
		}
		if (twn != null)
		{
			twn.Kill();
		}
		// When reset is false, the tween goes on from wherever the object is now, since the tween
		// reads the current position.
		if (reset)
		{
			base.transform.localPosition = from;
		}
		StopAllCoroutines();
		StartCoroutine(Delay());
	}

	public override void Stop()
	{
		base.Stop();
		StopAllCoroutines();
		if (twn != null)
		{
			twn.Kill();
		}
	}

	private IEnumerator Delay()
	{
		yield return new WaitForSeconds(delay);
		// A repeat count that isn't zero goes straight to DOTween, where -1 means loop forever.
		// With a yoyo loop, each loop covers one direction.
		if (repeats != 0)
		{
			if (isPingPong)
			{
				twn = DOTween.To(() => base.transform.localPosition, delegate(Vector3 x)
				{
					base.transform.localPosition = x;
				}, to, duration).SetLoops(repeats, LoopType.Yoyo).SetEase(ease);
			}
			else
			{
				twn = DOTween.To(() => base.transform.localPosition, delegate(Vector3 x)
				{
					base.transform.localPosition = x;
				}, to, duration).SetLoops(repeats).SetEase(ease);
			}
		}
		else if (isPingPong)
		{
			twn = DOTween.To(() => base.transform.localPosition, delegate(Vector3 x)
			{
				base.transform.localPosition = x;
			}, to, duration).SetLoops(2, LoopType.Yoyo).SetEase(ease);
		}
		else
		{
			twn = DOTween.To(() => base.transform.localPosition, delegate(Vector3 x)
			{
				base.transform.localPosition = x;
			}, to, duration).SetEase(ease);
		}
	}

	private void OnEnable()
	{
		if (playOnAwake)
		{
			PlayForward();
		}
	}
}
