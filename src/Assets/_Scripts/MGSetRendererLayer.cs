/*
 * Copies the sorting layer name and order onto this object's Renderer each time the inspector
 * validates.
 */
using UnityEngine;

public class MGSetRendererLayer : MonoBehaviour
{
	public string layerId;
	public int layerIndex;

	void OnValidate()
	{
		Renderer ren=GetComponent<Renderer>();
		ren.sortingLayerName= layerId;
		ren.sortingOrder = layerIndex;
	}
}
