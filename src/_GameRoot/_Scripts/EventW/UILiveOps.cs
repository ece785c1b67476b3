// The live-operations offer, opened from the home screen's offer button while one runs.
public class UILiveOps : SingletonPopup<UILiveOps>
{
}
