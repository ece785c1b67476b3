namespace Clan
{
    // What a member asks the clan for.
    public enum ClanAidType
    {
        Gold,
        Crystal
    }

    // A member's request for aid, kept by the game server until clan mates answer it.
    public class ClanAid
    {
        /// <summary>
        /// Strings start empty so a new aid holds no null text.
        /// </summary>
        public string aidId = string.Empty;
        public string userId = string.Empty;
        public string name = string.Empty;
        public ClanAidType type;
        public int received;
        public long time;
    }
}
