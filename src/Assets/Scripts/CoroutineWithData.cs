using System.Collections;
using UnityEngine;

// Runs a coroutine on its owner and keeps the last value it yielded: result, once coroutine is done.
public class CoroutineWithData
{
	public Coroutine coroutine { get; private set; }

	public object result;

	private IEnumerator target;

	public CoroutineWithData(MonoBehaviour owner, IEnumerator target)
	{
		this.target = target;
		coroutine = owner.StartCoroutine(Run());
	}

	private IEnumerator Run()
	{
		while (target.MoveNext())
		{
			// Overwritten on every step, so once the coroutine ends this holds the last yielded
			// value. A final null yield leaves it null.
			result = target.Current;
			yield return result;
		}
	}
}
