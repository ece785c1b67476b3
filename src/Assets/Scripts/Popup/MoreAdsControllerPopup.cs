// The maker's other games.
public class MoreAdsControllerPopup : SingletonPopup<MoreAdsControllerPopup>
{
}
