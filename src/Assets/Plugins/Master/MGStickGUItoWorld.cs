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
			Vector3 vector = Camera.main.WorldToScreenPoint(targetWorldObject.position + offset);
			if (base.transform.position.x != vector.x || base.transform.position.y != vector.y)
			{
				Vector3 position = new Vector3(vector.x, vector.y, base.transform.position.z);
				base.transform.position = position;
			}
		}
	}
}
