using System;
using UnityEngine.UI;

// The bets a "play with me" invite may carry, as a 1v1 match offers them: gold or crystal.
public class PWMModePopup : SingletonPopup<PWMModePopup>
{
    public static readonly int[] GOLD_BETS = { 1000, 3000, 10000, 20000 };
    public static readonly int[] CRYSTAL_BETS = { 4 };

    public Button[] goldButtons;
    public Button[] crystalButtons;

    private Action<int, BetType> onChosen;

    private void Awake()
    {
        // goldButtons[i] offers GOLD_BETS[i]; a button array longer than its bet array throws
        // here.
        for (int i = 0; i < goldButtons.Length; i++)
        {
            // Copied to a local so each listener keeps its own bet.
            int bet = GOLD_BETS[i];
            goldButtons[i].onClick.AddListener(() => ChooseBet(bet, BetType.Gold));
        }
        for (int i = 0; i < crystalButtons.Length; i++)
        {
            int bet = CRYSTAL_BETS[i];
            crystalButtons[i].onClick.AddListener(() => ChooseBet(bet, BetType.Crystal));
        }
    }

    // Shows the bets; onChosen gets the one the player picks.
    public void Show(Action<int, BetType> onChosen)
    {
        this.onChosen = onChosen;
        Show();
    }

    public void ChooseBet(int bet, BetType betType)
    {
        Hide();
        if (onChosen != null)
        {
            onChosen(bet, betType);
        }
    }
}
