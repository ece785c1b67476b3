// Replacement for the UniBulletHell asset (v1.x names); not served by any registry: called members only.
using System.Collections;
using UnityEngine;

public static class UbhUtil
{
    // The plane bullets move in.
    public enum AXIS
    {
        X_AND_Y,
        X_AND_Z,
    }

    // The angle (degrees, 0 up, counter-clockwise) from one transform toward the other.
    public static float GetAngleFromTwoPosition(Transform fromTrans, Transform toTrans, AXIS axisMove)
    {
        if (fromTrans == null || toTrans == null) return 0f;
        Vector3 d = toTrans.position - fromTrans.position;
        float angle = axisMove == AXIS.X_AND_Z ? Mathf.Atan2(d.x, d.z) : Mathf.Atan2(d.x, d.y);
        return -Get360Angle(angle * Mathf.Rad2Deg);
    }

    static float Get360Angle(float angle)
    {
        while (angle < 0f) angle += 360f;
        while (360f < angle) angle -= 360f;
        return angle;
    }

    // Waits that long in UniBulletHell's time, which stands still while UbhTimer is paused.
    internal static IEnumerator WaitForSeconds(float waitTime)
    {
        float elapsedTime = 0f;
        while (elapsedTime < waitTime)
        {
            yield return null;
            elapsedTime += UbhTimer.Instance.DeltaTime;
        }
    }

    internal static Transform GetTransformFromTagName(string tagName)
    {
        if (string.IsNullOrEmpty(tagName)) return null;
        GameObject goTarget = GameObject.FindWithTag(tagName);
        return goTarget == null ? null : goTarget.transform;
    }
}
