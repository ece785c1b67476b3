using AbiClientLib.Request;

// A clan request to the game server: sent to /clan/ and the request's name (ContributeClanPointRequest → /clan/ContributeClanPoint).
// The answer's status is a ClanStt: 0 done, 101 not in a clan.
public abstract class ClanRequestBehaviour<TReq, TResp> : RequestBehaviour<TReq, TResp>
{
    protected override string Path
    {
        // Only prefixes the request's own path, so every clan request shares the clan route.
        get { return "clan/" + base.Path; }
    }
}
