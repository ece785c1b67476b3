// The PvP side of the Photon connection.
public class PvPPhotonEventHandler : TSingleton<PvPPhotonEventHandler>
{
	// Leaves the PvP room, if in one, and the Photon Cloud.
	public void Disconnect()
	{
		// PvPGameFlowHandler's OnDisconnectedFromPhoton resets the room flow; nothing here does.
		PhotonNetwork.Disconnect();
	}
}
