using UnityEngine;

// The beam of drone 8 (tag "bullDrone8"): an enemy that stays in it loses damage health every half second (Enemy's
// trigger message); the drone sets it from its power.
public class BulletDrone8 : MonoBehaviour
{
    public float damage;
}
