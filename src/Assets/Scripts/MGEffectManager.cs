/*
 * Callers pair AddImpact with RemoveImpact for each effect, and Init empties every count.
 */
using System.Collections.Generic;

// Counts the impact effects showing, by type.
public static class MGEffectManager
{
	private static readonly Dictionary<ImpactType, int> impacts = new Dictionary<ImpactType, int>();

	public static void Init()
	{
		impacts.Clear();
	}

	public static void AddImpact(ImpactType type)
	{
		int count;
		impacts.TryGetValue(type, out count);
		impacts[type] = count + 1;
	}

	public static void RemoveImpact(ImpactType type)
	{
		int count;
		// A missing or zero count is left alone, so a count never goes below zero.
		if (impacts.TryGetValue(type, out count) && count > 0)
		{
			impacts[type] = count - 1;
		}
	}
}
