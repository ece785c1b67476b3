/*
 * Keeps a UI element on the screen position of a world object plus an offset, leaving its own Z
 * unchanged.
 */
using UnityEngine;

public class MGStickGUItoWorld : MonoBehaviour
{
	public Transform targetWorldObject;

	public Vector3 offset;

	private void Start()
	{
	}

	private void Update()
	{
		if (targetWorldObject != null)
		{
			Vector3 screenPoint = Camera.main.WorldToScreenPoint(targetWorldObject.position + offset);
			// Position is written only when the screen X or Y has changed.
			if (base.transform.position.x != screenPoint.x || base.transform.position.y != screenPoint.y)
			{
				Vector3 position = new Vector3(screenPoint.x, screenPoint.y, base.transform.position.z);
				base.transform.position = position;
			}
		}
	}
}
