using UnityEngine;

// A control setting's label: how the ship is steered (drag or touch), or where the finger holds it (bottom or top).
public class UpdateTextValue : MonoBehaviour
{
    public bool isPosition;

    public TextMesh txtValue;

    private void Start()
    {
        UpdateText();
    }

    public void UpdateText()
    {
        if (isPosition)
        {
            txtValue.text = ItemManager.isBottom ? "Bottom" : "Top";
        }
        else
        {
            txtValue.text = ItemManager.isDrag ? "Drag" : "Touch";
        }
    }
}
