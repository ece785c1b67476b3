// The kinds of hit effect.
public enum ImpactType
{
	/// <summary>
	/// MGEffectManager keeps one count per value, and a value never added counts as zero.
	/// </summary>
	BulletImpact,
	DeadExplosion
}
