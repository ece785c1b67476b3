// Replacement for the UniBulletHell asset (v1.x names); not served by any registry: called members only.
// A linear shot aimed at its target (by default the object tagged "Player") when it fires.
using UnityEngine;

public class UbhLinearLockOnShot : UbhLinearShot
{
    // The tag of the target, looked up when _TargetTransform is not set.
    public string _TargetTagName = "Player";
    public Transform _TargetTransform;

    public override void Shot()
    {
        if (_Shooting) return;
        AimTarget();
        if (_TargetTransform == null)
        {
            Debug.LogWarning("Cannot shot because TargetTransform is not set.");
            return;
        }
        base.Shot();
    }

    void AimTarget()
    {
        if (_TargetTransform == null) _TargetTransform = UbhUtil.GetTransformFromTagName(_TargetTagName);
        if (_TargetTransform != null) _Angle = UbhUtil.GetAngleFromTwoPosition(transform, _TargetTransform, UbhUtil.AXIS.X_AND_Y);
    }
}
