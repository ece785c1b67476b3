using UnityEngine.UI;

// The event screen: the running event's coins, kept encoded under "coin" + the event's name, and the packs they buy
// (ExchangeAward), each shown as affordable, too dear or already bought.
public class Manager : Singleton<Manager>
{
	public Text txtCoin;

	public ExchangeAward[] packs = new ExchangeAward[0];

	void Start()
	{
		reload(DecodeData.Get("coin" + GAMESTATE.nameEvent, 0));
	}

	// Coins bought in the store.
	public void UpdateEventCoin(int coin)
	{
		DecodeData.Set("coin" + GAMESTATE.nameEvent, DecodeData.Get("coin" + GAMESTATE.nameEvent, 0) + coin);
		reload(DecodeData.Get("coin" + GAMESTATE.nameEvent, 0));
	}

	// Shows the coins the player has and what each pack makes of them.
	public void reload(int coin)
	{
		if (txtCoin != null)
		{
			txtCoin.text = coin.ToString("n0");
		}
		foreach (ExchangeAward pack in packs)
		{
			pack.currentAcoin = coin;
			pack.review();
		}
	}
}
