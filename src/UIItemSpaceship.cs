/*
 * Displays one selectable item whose sprite is picked by index from two lists. SetData shows the
 * unselected sprite, and after Init a click swaps in the selected one.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIItemSpaceship : MonoBehaviour
{
    public int indexItem;
    public Image imgItem;
    public List<Sprite> sprSelect, sprUnSelect;

    private Button btnSelect;

    // Use this for initialization
    public void Init()
    {
        btnSelect = GetComponent<Button>();
        btnSelect.onClick.AddListener(ClickSelect);
    }

    void ClickSelect()
    {
        imgItem.sprite = sprSelect[indexItem];
    }

    public void SetData(int index)
    {
        indexItem = index;
        imgItem.sprite = sprUnSelect[index];
    }
}
