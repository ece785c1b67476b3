// The kind of prize a tournament rank gives beside its gold or crystal share; numbered as the server's reward types it is read from.
public enum RewardType
{
    NormalChess = 1,
    EpicChess = 2,
    Crystal = 3
}
