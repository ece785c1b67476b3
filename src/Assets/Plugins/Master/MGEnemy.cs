using UnityEngine;

/// <summary>A ship a boss spawner makes (MGSpawner): its death counts against the spawner's next spawns.</summary>
public class MGEnemy : Enemy
{
	[System.NonSerialized]
	public MGSpawner parentSpawner;

	/// <summary>
	/// An active spawner hears of the death before the base teardown runs.
	/// </summary>
	public override void Des()
	{
		if (parentSpawner != null && parentSpawner.isActiveAndEnabled)
		{
			parentSpawner.ApplyDeathPenalty();
		}
		base.Des();
	}
}
