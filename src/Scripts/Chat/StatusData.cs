// A friend's status as Photon Chat reported it.
public class StatusData
{
    public string user;
    public int status;
    public bool gotMessage;
    public object message;

    public StatusData(string user, int status, bool gotMessage, object message)
    {
        this.user = user;
        this.status = status;
        this.gotMessage = gotMessage;
        this.message = message;
    }
}
