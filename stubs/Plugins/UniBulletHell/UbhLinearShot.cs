// Replacement for the UniBulletHell asset (v1.x names); not served by any registry: called members only.
// Fires _BulletNum bullets one after another at _Angle.
using System.Collections;
using UnityEngine;

public class UbhLinearShot : UbhBaseShot
{
    // The angle of the shot (degrees, 0 up, counter-clockwise; 180 is down).
    [Range(0f, 360f)]
    public float _Angle = 180f;
    // The time between one bullet and the next (sec).
    public float _BetweenDelay = 0.1f;

    public override void Shot()
    {
        StartCoroutine(ShotCoroutine());
    }

    IEnumerator ShotCoroutine()
    {
        if (_BulletNum <= 0 || _BulletSpeed <= 0f)
        {
            Debug.LogWarning("Cannot shot because BulletNum or BulletSpeed is not set.");
            yield break;
        }
        if (_Shooting) yield break;
        _Shooting = true;

        for (int i = 0; i < _BulletNum && enabled; i++)
        {
            if (0 < i && 0f < _BetweenDelay) yield return UbhUtil.WaitForSeconds(_BetweenDelay);
            if (!enabled) break;
            UbhBullet bullet = GetBullet(transform.position, transform.rotation);
            if (bullet == null) break;
            ShotBullet(bullet, _BulletSpeed, _Angle);
        }
        FinishedShot();
    }
}
