// A private conversation the chat panel shows: the other user, the conversation's channel view and its chat head.
public class IndividualChannelInfo
{
    public ChatUserData userData;
    public UIChatChannel chatChannel;
    public UIChatHeadItem chatHead;
}
