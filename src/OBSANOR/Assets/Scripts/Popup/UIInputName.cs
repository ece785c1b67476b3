// Asks the player for the name the clan and the leaderboards show.
public class UIInputName : SingletonPopup<UIInputName>
{
}
