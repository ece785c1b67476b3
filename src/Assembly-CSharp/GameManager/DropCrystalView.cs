using UnityEngine;

// Tells the player a boss dropped a crystal: its view shows for timeShow seconds.
public class DropCrystalView : Singleton<DropCrystalView>
{
    public GameObject view;
    public float timeShow = 2f;

    public void Show()
    {
        view.SetActive(true);
        // Cancelling first restarts the countdown, so a second drop keeps the view up for a full
        // timeShow.
        CancelInvoke("Hide");
        Invoke("Hide", timeShow);
    }

    void Hide()
    {
        view.SetActive(false);
    }
}
