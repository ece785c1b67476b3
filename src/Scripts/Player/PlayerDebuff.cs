// What a boss's zone may put on the player's ship for a while (PlayerController.ApplyDebuff).
public enum PlayerDebuff
{
    None = 0,
    Frozen = 1
}
