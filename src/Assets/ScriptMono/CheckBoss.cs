using UnityEngine;

// A boss's view in the boss-type menu (OnlyBossTypeManager.bossListView): the campaign level the boss guards.
public class CheckBoss : MonoBehaviour
{
	public int lvBoss;
}
