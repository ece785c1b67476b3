using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The ship's speech bubble in a level: what a lucky bonus gave (its icon by type and the amount), for a moment.
public class UIShipTalk : MonoBehaviour
{
    /// <summary>
    /// The bubble of the last UIShipTalk to wake; any earlier one is no longer reached.
    /// </summary>
    public static UIShipTalk instance;

    public GameObject objTalk;
    public Image imgItem;
    public List<Sprite> listSprItem;
    public Text txtValue;
    public float timeShow = 2f;

    private float timeLeft;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        // timeLeft is above 0 only after ShowTalk, so the bubble hides once, when it runs out.
        if (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            if (timeLeft <= 0)
            {
                objTalk.SetActive(false);
            }
        }
    }

    public void ShowTalk(int type, int value)
    {
        // type indexes listSprItem and must lie in its range, or this throws.
        imgItem.sprite = listSprItem[type];
        txtValue.text = "+" + value;
        objTalk.SetActive(true);
        // A new bonus while the bubble shows restarts the full timeShow.
        timeLeft = timeShow;
    }
}
