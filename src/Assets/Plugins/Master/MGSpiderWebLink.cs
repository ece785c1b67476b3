using UnityEngine;

public class MGSpiderWebLink : MonoBehaviour
{
	public LineRenderer[] lrs;

	private void Update()
	{
		if (PlayerController.Instance != null)
		{
			Vector3 position = PlayerController.Instance.transform.position;
			LineRenderer[] array = lrs;
			foreach (LineRenderer lineRenderer in array)
			{
				lineRenderer.SetPosition(0, lineRenderer.transform.position);
				lineRenderer.SetPosition(1, position);
			}
		}
	}
}
