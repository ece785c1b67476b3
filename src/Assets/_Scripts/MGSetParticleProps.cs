/*
 * An editor helper: toggling activate applies sortingLayer and sortingOrder to the renderer of
 * every child particle system.
 */
using UnityEngine;


public class MGSetParticleProps : MonoBehaviour
{
	[Tooltip("Click this to set props. This variable's value does not matter.")]
	public bool activate;
	private bool oldActivate;
	public string sortingLayer;
	/// <summary>
	/// -654321 leaves the order untouched, just as an empty sortingLayer leaves the layer
	/// untouched.
	/// </summary>
	public int sortingOrder = -654321;

	void OnValidate()
	{
		if (!MGUtils.isOnEditor)
			return;

		// Only a change of the toggle runs the update, so editing other fields does nothing.
		if (oldActivate == activate)
			return;

		oldActivate = activate;

		ParticleSystem[] pss = GetComponentsInChildren<ParticleSystem>();

		foreach (ParticleSystem ps in pss)
			SetProps(ps);
	}

	public void SetProps(ParticleSystem ps)
	{
		ParticleSystemRenderer ren = ps.GetComponent<ParticleSystemRenderer>();

		if (ren != null)
		{
			if (!string.IsNullOrEmpty(sortingLayer))
				ren.sortingLayerName = sortingLayer;

			if (sortingOrder != -654321)
				ren.sortingOrder = sortingOrder;
		}
	}
}
