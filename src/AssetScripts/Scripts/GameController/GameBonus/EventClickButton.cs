using System;
using UnityEngine;

// A button in the world (a sprite with a collider, not a UI Button): a tap on it raises OnClickButton for the scripts
// that listen to it.
public class EventClickButton : MonoBehaviour
{
    public event Action OnClickButton;

    void OnMouseUpAsButton()
    {
        if (OnClickButton != null)
        {
            OnClickButton();
        }
    }
}
