// Replacement for the UniBulletHell asset (v1.x names); not served by any registry: called members only.
// A fired bullet moves each frame by its speed along its angle, in UniBulletHell's time, and goes back to the pool
// once it leaves the main camera's view.
using UnityEngine;

public class UbhBullet : MonoBehaviour
{
    // How far past the view's edge a bullet may go before it is released.
    const float ViewMargin = 0.5f;

    static Camera viewCamera;
    static int viewFrame = -1;

    bool shooting;
    float speed;

    void OnDisable()
    {
        shooting = false;
    }

    // Sets the bullet flying at speed along angle (degrees, 0 up, counter-clockwise).
    internal void Shot(float speed, float angle)
    {
        if (shooting) return;
        shooting = true;
        this.speed = speed;
        transform.rotation = Quaternion.Euler(0f, 0f, angle);
    }

    void Update()
    {
        if (!shooting) return;
        Vector3 step = transform.up * speed * UbhTimer.Instance.DeltaTime;
        transform.position += step;
        if (LeavingView(step)) UbhObjectPool.Instance.ReleaseGameObject(gameObject);
    }

    // Outside the main camera's view and still moving away from it.
    bool LeavingView(Vector3 step)
    {
        if (viewFrame != Time.frameCount)
        {
            viewFrame = Time.frameCount;
            viewCamera = Camera.main;
        }
        if (viewCamera == null) return false;
        Vector3 fromCenter = transform.position - viewCamera.transform.position;
        float halfHeight = viewCamera.orthographicSize, halfWidth = halfHeight * viewCamera.aspect;
        bool outside = Mathf.Abs(fromCenter.x) > halfWidth + ViewMargin || Mathf.Abs(fromCenter.y) > halfHeight + ViewMargin;
        return outside && fromCenter.x * step.x + fromCenter.y * step.y > 0f;
    }
}
