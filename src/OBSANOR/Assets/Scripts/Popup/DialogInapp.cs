// The shop, opened on one of its tabs (0 gold, 3 crystal, ...).
public class DialogInapp : SingletonPopup<DialogInapp>
{
	public int tab;

	public void Show(int tab, bool animate = false)
	{
		this.tab = tab;
		Show(null, animate);
	}
}
