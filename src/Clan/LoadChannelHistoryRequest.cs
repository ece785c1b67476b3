/*
 * LoadChannelHisTory sends the channel; on status 0 it passes the reply's messages and channel to
 * its callback.
 */
using System.Collections.Generic;

public class LoadChannelHistoryRequest
{
    public string channel;
}

public class LoadChannelHistoryResponse
{
    public int status;
    public string channel;
    public List<ChannelMsg> messages;
}
