using UnityEngine;

// A vertical colour gradient over a UI text; the upgrade screen's tabs switch it on for the tab not shown.
public class Gradient : MonoBehaviour
{
	public Color topColor = Color.white;

	public Color bottomColor = Color.black;
}
