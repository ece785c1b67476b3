// Replacement for the UniBulletHell asset (v1.x names); not served by any registry: called members only.
using UnityEngine;

public class UbhSpaceship : MonoBehaviour
{
    // The effect shown where the ship explodes.
    public GameObject _ExplosionPrefab;

    public void Explosion()
    {
        if (_ExplosionPrefab != null) Instantiate(_ExplosionPrefab, transform.position, transform.rotation);
    }
}
