using UnityEngine;

// A ball that circles ship 10 while its skill is out (tag "protect10"): an enemy that meets it loses dmg health, or
// dies if it is not a boss, and the ball is spent (Enemy's trigger message).
public class BallProtectShip10 : MonoBehaviour
{
    public float dmg = 50f;
}
