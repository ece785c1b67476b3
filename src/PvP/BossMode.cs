// A boss fight's difficulty; its value is the boss level's difficulty index (LevelBoss{level}-{mode}).
public enum BossMode
{
	Easy = 1,
	Medium,
	Crazy
}
