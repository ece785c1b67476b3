// A campaign level's difficulty, as GameManager.difficultLevelCampaign counts it.
public enum GameMode
{
    Medium = 0,
    Hard = 1,
    Crazy = 2
}
