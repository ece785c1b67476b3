/*
 * Sends one ClanPvPHistory record in data; the reply holds only a status.
 */
namespace Clan
{
    public class StoreClanPvPHistoryRequest
    {
        public ClanPvPHistory data;
    }

    public class StoreClanPvPHistoryResponse
    {
        public int status;
    }
}
