/// <summary>
/// The version and platform sent; the answer holds status, needUpdate, version and message.
/// </summary>
public class CheckVersionUpdateRequest
{
    public string version;
    public string platform;
}

public class CheckVersionUpdateResponse
{
    public int status;
    public bool needUpdate;
    public string version;
    public string message;
}
