// The running event's coins, kept encoded under "coin" + the event's name.
public class Manager : Singleton<Manager>
{
	public void UpdateEventCoin(int coin)
	{
		DecodeData.Set("coin" + GAMESTATE.nameEvent, DecodeData.Get("coin" + GAMESTATE.nameEvent, 0) + coin);
	}
}
