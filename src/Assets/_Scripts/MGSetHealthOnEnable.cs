/*
 * On enable, sets the module's health to targetHealthPerc of maxHp. If that is above zero, it
 * turns the hit box back on and clears isDead. It also shows and refreshes a hidden health bar
 * unless the parent boss hides bars. It can also drop the burning effect references.
 */
using UnityEngine;

public class MGSetHealthOnEnable : MonoBehaviour
{
	public MGBaseModule module;
	[Range(0, 1)]
	public float targetHealthPerc = 1;
	public bool removeBurning;

	void OnEnable()
	{
		if (module == null) module = GetComponent<MGBaseModule>();

		if (module != null)
		{
			module.health = targetHealthPerc * module.maxHp;

			if (module.health > 0)
			{
				if (module.healthBar != null)
					if (!module.healthBar.gameObject.activeSelf)
					{
						if (module.parentBossController == null || !module.parentBossController.hideHealthBars)
							module.healthBar.gameObject.SetActive(true);

						module.healthBar.progress = module.hp / module.maxHp;
					}

				module.hitBox.enabled = true;
				module.isDead = false;
			}

			if (removeBurning)
			{
				module.effectBurning = null;
				module.prefabBurning = null;
			}
		}
	}
}
