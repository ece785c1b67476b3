/// <summary>
/// Holds one PvP player's progress as read from Photon custom properties. SetDataBegin takes the
/// id, status and nickname from a PhotonPlayer and resets the counters, with the ship set to 1.
/// ParsePlayerData then scans a player list and refreshes wave, time, ship, skill and status from
/// the entry whose UserId matches id. Names over 11 characters are truncated when read.
/// </summary>
public class PlayerPvP 
{
	public string id; 
	private Status status;
	private int wave; 
	private int timeInwave; 
	private int nowSpaceship; 
	private int nowSpaceshipSkill;
	private string name;

	public PlayerPvP(string id)
	{
		this.id = id;
	}

	public PlayerPvP()
	{

	}

	public string Name 
	{ 
		get
		{
			// Truncation is written back into the field, so a long name stays shortened after the
			// first read. The name must be set before Name is read.
			if (name.Length > 11) 
				name = name.Substring(0,11);
			return name;
		}
		set
		{
			name = value;
		}
	}

	public Status Status 
	{ 
		get
		{
			return status;
		}
		set
		{
			status = value;
		}
	}

	public int Wave 
	{ 
		get
		{
			return wave;
		}
		set
		{
			wave = value;
		}
	}

	public int TimeInwave 
	{ 
		get
		{
			return timeInwave;
		}
		set
		{
			timeInwave = value;
		}
	}

	public int NowSpaceship 
	{ 
		get
		{
			return nowSpaceship;
		}
		set
		{
			nowSpaceship = value;
		}
	}

	public int NowSpaceshipSkill 
	{ 
		get
		{
			return nowSpaceshipSkill;
		}
		set
		{
			nowSpaceshipSkill = value;
		}
	}

	public void ParsePlayerData(PhotonPlayer[] listPlayers)
	{
		foreach (PhotonPlayer p in listPlayers) {
			if (id == p.UserId ) {
				// Each value goes through ToString and int.Parse, so every key must be present and
				// hold an integer text. Status is cast straight from the stored object.
				Wave = int.Parse(p.CustomProperties["Wave"].ToString());
				TimeInwave = int.Parse(p.CustomProperties["TimeInWave"].ToString());
				NowSpaceship = int.Parse(p.CustomProperties["NowSpaceship"].ToString());
				NowSpaceshipSkill = int.Parse(p.CustomProperties["NowSpaceshipSkill"].ToString());
				Status = (Status)p.CustomProperties["Status"];
			}
				
		}
	}

	public void SetDataBegin(PhotonPlayer player)
	{
		id = player.UserId;
		Status = (Status)player.CustomProperties ["Status"];
		Name = player.NickName;
		Wave = 0;
		TimeInwave = 0;
		NowSpaceship = 1;
		NowSpaceshipSkill = 0;
	}
}
