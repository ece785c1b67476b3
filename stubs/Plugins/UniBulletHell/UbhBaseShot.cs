// Replacement for the UniBulletHell asset (v1.x names), as the game's makers modified it; not served by any registry:
// called members only. The base of the shot patterns: takes bullets from the pool and sets them moving.
using UnityEngine;

public abstract class UbhBaseShot : MonoBehaviour
{
    // The bullet to fire (a prefab, or an inactive object to copy).
    public GameObject _BulletPrefab;
    public int _BulletNum = 10;
    public float _BulletSpeed = 2f;
    // How far each firing knocks the shooter back, through recoilCtrl.
    public float recoilDistance = 0.1f;

    // The makers' own: the MGRecoilController that takes this shot's recoil (it registers itself); it gets Recoil(Vector3).
    public MonoBehaviour recoilCtrl { get; set; }

    protected bool _Shooting;
    float speedMult = 1f;

    protected virtual void OnDisable()
    {
        _Shooting = false;
    }

    public abstract void Shot();

    // The makers' own: bullets fired from now on fly at _BulletSpeed times mult.
    public void SetSpeedMult(float mult)
    {
        speedMult = mult;
    }

    protected void FinishedShot()
    {
        _Shooting = false;
    }

    protected UbhBullet GetBullet(Vector3 position, Quaternion rotation)
    {
        if (_BulletPrefab == null)
        {
            Debug.LogWarning("Cannot generate a bullet because BulletPrefab is not set.");
            return null;
        }
        GameObject goBullet = UbhObjectPool.Instance.GetGameObject(_BulletPrefab, position, rotation);
        UbhBullet bullet = goBullet.GetComponent<UbhBullet>();
        if (bullet == null) bullet = goBullet.AddComponent<UbhBullet>();
        return bullet;
    }

    // Sets the bullet flying at angle (degrees, 0 up, counter-clockwise) and knocks the shooter back the other way.
    protected void ShotBullet(UbhBullet bullet, float speed, float angle)
    {
        if (bullet == null) return;
        bullet.Shot(speed * speedMult, angle);
        if (recoilCtrl != null && recoilDistance != 0f)
            recoilCtrl.SendMessage("Recoil", Quaternion.Euler(0f, 0f, angle) * Vector3.down * recoilDistance, SendMessageOptions.DontRequireReceiver);
    }
}
