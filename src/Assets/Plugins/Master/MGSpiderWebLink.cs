/*
 * Each frame, draws every line from its own position to the player's.
 */
using UnityEngine;

public class MGSpiderWebLink : MonoBehaviour
{
	public LineRenderer[] lrs;

	private void Update()
	{
		if (PlayerController.Instance != null)
		{
			Vector3 position = PlayerController.Instance.transform.position;
			foreach (LineRenderer lineRenderer in lrs)
			{
				lineRenderer.SetPosition(0, lineRenderer.transform.position);
				lineRenderer.SetPosition(1, position);
			}
		}
	}
}
