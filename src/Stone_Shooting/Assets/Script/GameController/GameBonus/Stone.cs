using UnityEngine;

// A rock in the player's way (the drone mission's falling traps): it takes damage, and when its hit points run out it
// breaks up in an explosion and goes back to the pool.
public class Stone : MonoBehaviour
{
    public int hp = 100;
    int health;

    void OnEnable()
    {
        health = hp;
    }

    public void TakeDamageByLaser(int dmg)
    {
        if (!gameObject.activeSelf || health <= 0)
        {
            return;
        }
        health -= dmg;
        if (health <= 0)
        {
            PoolUtils.Spawn("Explosion", transform.position, Quaternion.identity);
            PoolUtils.Despawn(transform);
        }
    }
}
