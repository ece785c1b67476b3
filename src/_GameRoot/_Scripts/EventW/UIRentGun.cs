// The offer to rent a gun for a while, opened from the home screen's offer button while a rent pack is on sale.
public class UIRentGun : SingletonPopup<UIRentGun>
{
}
