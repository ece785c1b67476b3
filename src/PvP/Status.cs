// A player's state in a PvP room, kept in its Photon custom property "Status".
public enum Status
{
	Waiting,
	Ready,
	Playing,
	Defeated
}
