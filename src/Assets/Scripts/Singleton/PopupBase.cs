using UnityEngine;

// What every popup can do, whatever its type: be hidden.
public abstract class PopupBase : MonoBehaviour
{
	public abstract void Hide();
}
