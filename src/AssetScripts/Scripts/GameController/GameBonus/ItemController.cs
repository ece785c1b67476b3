/*
 * A gold shop for boosters and spaceship units. Start wires each button's click event to its
 * handler and fills the labels. Each handler asks the GoldInapp singleton whether the player can
 * afford the price. It deducts the price by passing it negated to UpdateGold, adds one to the
 * item's count and redraws every label. Booster counts live in static ItemManager fields, and the
 * matching ItemManager instance method is called after each increment. Spaceship counts are kept
 * only in PlayerPrefs, under keys "NumSpaceship2" to "NumSpaceship7".
 */
using UnityEngine;
using Newtonsoft.Json;

public class ItemController : MonoBehaviour
{
    /// <summary>
    /// Each label pairs with the button of the same item below and shows "X" followed by that
    /// item's current count.
    /// </summary>
    public TextMesh power, super, heath, boom, shied, spaceShip2, spaceShip3, spaceShip4, spaceShip5, spaceShip6, spaceShip7;
    public EventClickButton btnPower, btnSuper, btnHeath, btnBoom, btnShied, btnSpaceship2, btnSpaceship3, btnSpaceship4, btnSpaceship5, btnSpaceship6, btnSpaceship7;
    /// <summary>
    /// Prices in gold; each handler passes its price negated to UpdateGold, so a 1000 price spends
    /// 1000.
    /// </summary>
    const int goldPower = 1000, goldSuper = 2000, goldHeath = 5000, goldBoom = 4000, goldShied = 3000;
    /// <summary>
    /// Spaceship prices rise with the ship number, from 500 for ship 2 to 4000 for ship 7.
    /// </summary>
    const int goldSpaceship2 = 500, goldSpaceship3 = 1000, goldSpaceship4 = 1500, goldSpaceship5 = 2000, goldSpaceship6 = 3000, goldSpaceship7 = 4000;

    /// <summary>
    /// Handlers are attached here, so clicks only take effect once Start has run; the labels are
    /// then filled once so they are correct before any purchase.
    /// </summary>
    void Start()
    {
        btnPower.OnClickButton += HandClickPower;
        btnSuper.OnClickButton += HandClickSuper;
        btnHeath.OnClickButton += HandClickHeath;
        btnBoom.OnClickButton += HandClickBoom;
        btnShied.OnClickButton += HandClickShied;
        btnSpaceship2.OnClickButton += HandClickSpaceship2;
        btnSpaceship3.OnClickButton += HandClickSpaceship3;
        btnSpaceship4.OnClickButton += HandClickSpaceship4;
        btnSpaceship5.OnClickButton += HandClickSpaceship5;
        btnSpaceship6.OnClickButton += HandClickSpaceship6;
        btnSpaceship7.OnClickButton += HandClickSpaceship7;
        UpdateTextItem();
    }

    /// <summary>
    /// Every label is rebuilt on each call, not just the one bought. Missing PlayerPrefs keys read
    /// as 0, so a fresh save shows "X0" for every ship.
    /// </summary>
    void UpdateTextItem()
    {
        power.text = "X" + ItemManager.numPower;
        super.text = "X" + ItemManager.numSuper;
        heath.text = "X" + ItemManager.numLife;
        boom.text = "X" + ItemManager.numBoom;
        shied.text = "X" + ItemManager.numShield;
        spaceShip2.text = "X" + PlayerPrefs.GetInt("NumSpaceship2", 0);
        spaceShip3.text = "X" + PlayerPrefs.GetInt("NumSpaceship3", 0);
        spaceShip4.text = "X" + PlayerPrefs.GetInt("NumSpaceship4", 0);
        spaceShip5.text = "X" + PlayerPrefs.GetInt("NumSpaceship5", 0);
        spaceShip6.text = "X" + PlayerPrefs.GetInt("NumSpaceship6", 0);
        spaceShip7.text = "X" + PlayerPrefs.GetInt("NumSpaceship7", 0);
    }

    /// <summary>
    /// Example: if CheckGold(1000) passes and numPower is 2, the gold drops by 1000, numPower
    /// becomes 3 and the label reads "X3". If the check fails, nothing changes and no label is
    /// redrawn.
    /// </summary>
    void HandClickPower()
    {
        if (Singleton<GoldInapp>.Instance.CheckGold(goldPower))
        {
            Singleton<GoldInapp>.Instance.UpdateGold(-goldPower, SpendGold.ItemInGame);
            ItemManager.numPower++;
            // Called after the static count is raised, so it runs with the new value already in
            // place.
            Singleton<ItemManager>.Instance.UpdateNumPower(false);

            UpdateTextItem();
        }
    }

    void HandClickSuper()
    {
        if (Singleton<GoldInapp>.Instance.CheckGold(goldSuper))
        {
            Singleton<GoldInapp>.Instance.UpdateGold(-goldSuper, SpendGold.ItemInGame);

            ItemManager.numSuper++;
            Singleton<ItemManager>.Instance.UpdateNumSuper(false);

            UpdateTextItem();
        }
    }

    void HandClickHeath()
    {
        if (Singleton<GoldInapp>.Instance.CheckGold(goldHeath))
        {
            Singleton<GoldInapp>.Instance.UpdateGold(-goldHeath, SpendGold.ItemInGame);
            // The "heath" item is counted in ItemManager.numLife, which is the same value its
            // label shows.
            ItemManager.numLife++;
            Singleton<ItemManager>.Instance.UpdateNumLife(false);
            UpdateTextItem();
        }
    }

    void HandClickBoom()
    {
        if (Singleton<GoldInapp>.Instance.CheckGold(goldBoom))
        {
            Singleton<GoldInapp>.Instance.UpdateGold(-goldBoom, SpendGold.ItemInGame);

            ItemManager.numBoom++;
            Singleton<ItemManager>.Instance.UpdateNumBoom(false);
            UpdateTextItem();
        }
    }

    void HandClickShied()
    {
        if (Singleton<GoldInapp>.Instance.CheckGold(goldShied))
        {
            Singleton<GoldInapp>.Instance.UpdateGold(-goldShied, SpendGold.ItemInGame);
            ItemManager.numShield++;
            Singleton<ItemManager>.Instance.UpdateNumShield(false);

            UpdateTextItem();
        }
    }

    /// <summary>
    /// Same pattern as the boosters, except the count is stored in PlayerPrefs and no ItemManager
    /// method is called.
    /// </summary>
    void HandClickSpaceship2()
    {
        if (Singleton<GoldInapp>.Instance.CheckGold(goldSpaceship2))
        {
            Singleton<GoldInapp>.Instance.UpdateGold(-goldSpaceship2, SpendGold.ItemInGame);

            // Read, add one, write back with a default of 0, so the first purchase stores 1. The
            // key string must match the one read in UpdateTextItem.
            PlayerPrefs.SetInt("NumSpaceship2", PlayerPrefs.GetInt("NumSpaceship2", 0) + 1);

            UpdateTextItem();
        }
    }

    void HandClickSpaceship3()
    {
        if (Singleton<GoldInapp>.Instance.CheckGold(goldSpaceship3))
        {
            Singleton<GoldInapp>.Instance.UpdateGold(-goldSpaceship3, SpendGold.ItemInGame);

            PlayerPrefs.SetInt("NumSpaceship3", PlayerPrefs.GetInt("NumSpaceship3", 0) + 1);

            UpdateTextItem();
        }
    }

    void HandClickSpaceship4()
    {
        if (Singleton<GoldInapp>.Instance.CheckGold(goldSpaceship4))
        {
            Singleton<GoldInapp>.Instance.UpdateGold(-goldSpaceship4, SpendGold.ItemInGame);

            PlayerPrefs.SetInt("NumSpaceship4", PlayerPrefs.GetInt("NumSpaceship4", 0) + 1);

            UpdateTextItem();
        }
    }

    void HandClickSpaceship5()
    {
        if (Singleton<GoldInapp>.Instance.CheckGold(goldSpaceship5))
        {
            Singleton<GoldInapp>.Instance.UpdateGold(-goldSpaceship5, SpendGold.ItemInGame);

            PlayerPrefs.SetInt("NumSpaceship5", PlayerPrefs.GetInt("NumSpaceship5", 0) + 1);

            UpdateTextItem();
        }
    }

    void HandClickSpaceship6()
    {
        if (Singleton<GoldInapp>.Instance.CheckGold(goldSpaceship6))
        {
            Singleton<GoldInapp>.Instance.UpdateGold(-goldSpaceship6, SpendGold.ItemInGame);

            PlayerPrefs.SetInt("NumSpaceship6", PlayerPrefs.GetInt("NumSpaceship6", 0) + 1);

            UpdateTextItem();
        }
    }

    void HandClickSpaceship7()
    {
        if (Singleton<GoldInapp>.Instance.CheckGold(goldSpaceship7))
        {
            Singleton<GoldInapp>.Instance.UpdateGold(-goldSpaceship7, SpendGold.ItemInGame);

            PlayerPrefs.SetInt("NumSpaceship7", PlayerPrefs.GetInt("NumSpaceship7", 0) + 1);

            UpdateTextItem();
        }
    }
}
