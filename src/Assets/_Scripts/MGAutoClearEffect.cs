/*
 * Clears every particle system under the object, inactive ones and their children included.
 */
using UnityEngine;

public class MGAutoClearEffect : MonoBehaviour
{
	public void Clear()
	{
		foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
		{
			ps.Clear(true);
		}
	}
}
