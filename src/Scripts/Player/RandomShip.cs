using UnityEngine;

// The start of a random-ship PvP match: while the player's ship is hidden, the ships take turns on show for timeRandom
// seconds and stop on the one the match gave (ItemManager.pvpRandomShip), which the player then plays.
public class RandomShip : MonoBehaviour
{
    public GameObject[] ships;
    public float timeRandom = 2f;
    public float timeChange = 0.1f;

    private float timeLeft;
    private float timeNextChange;
    private int index;

    void OnEnable()
    {
        timeLeft = timeRandom;
        timeNextChange = 0;
        index = 0;
    }

    void Update()
    {
        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0)
        {
            ShowShip(ItemManager.pvpRandomShip);
            StartPlayer();
            return;
        }
        timeNextChange -= Time.deltaTime;
        if (timeNextChange <= 0 && ships.Length > 0)
        {
            timeNextChange = timeChange;
            index = (index + 1) % ships.Length;
            ShowShip(index);
        }
    }

    void ShowShip(int type)
    {
        for (int i = 0; i < ships.Length; i++)
        {
            ships[i].SetActive(i == type);
        }
    }

    void StartPlayer()
    {
        Player player = Player.Instance;
        player.gameObject.SetActive(true);
        PlayerController controller = PlayerController.Instance;
        controller.isRandomShipEnable = true;
        controller.typeBull = ItemManager.pvpRandomShip;
        player.ChangePlayer(controller.typeBull);
        gameObject.SetActive(false);
    }
}
