// Replacement for the UniBulletHell asset (v1.x names), as the game's makers modified it; not served by any registry:
// called members only. A shot controller runs its list of shots, each followed by its delay, in a coroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UbhShotCtrl : MonoBehaviour
{
    [Serializable]
    public class ShotInfo
    {
        // The shot pattern to fire.
        public UbhBaseShot _ShotObj;
        // The time to wait after it before the next one (sec).
        public float _AfterDelay;
    }

    // Starts the list over once it is done.
    public bool _Loop = true;
    public List<ShotInfo> _ShotList = new List<ShotInfo>();

    // The makers' own: multiplies every delay of the routine (a boss sets it to shoot faster or slower).
    public float shotDelayMult = 1f;
    // The makers' own: when a routine ends, drops that boost (shotDelayMult back to 1); a boss clears it to keep its boost.
    public bool dropBooster = true;

    bool shooting;

    void OnDisable()
    {
        EndRoutine();
    }

    public void StartShotRoutine()
    {
        StartCoroutine(ShotCoroutine());
    }

    IEnumerator ShotCoroutine()
    {
        if (_ShotList == null || _ShotList.Count <= 0)
        {
            Debug.LogWarning("Cannot shot because ShotList is not set.");
            yield break;
        }
        bool enableShot = false, enableDelay = false;
        foreach (ShotInfo info in _ShotList)
        {
            if (info._ShotObj != null) enableShot = true;
            if (0f < info._AfterDelay) enableDelay = true;
        }
        if (!enableShot || !enableDelay)
        {
            if (!enableShot) Debug.LogWarning("Cannot shot because all ShotObj of ShotList is not set.");
            if (!enableDelay) Debug.LogWarning("Cannot shot because all AfterDelay of ShotList is zero.");
            yield break;
        }
        if (shooting) yield break;
        shooting = true;

        var shotList = new List<ShotInfo>(_ShotList);
        int nowIndex = 0;
        while (true)
        {
            ShotInfo info = shotList[nowIndex];
            if (info._ShotObj != null) info._ShotObj.Shot();
            if (0f < info._AfterDelay) yield return UbhUtil.WaitForSeconds(info._AfterDelay * shotDelayMult);
            if (!_Loop && shotList.Count - 1 <= nowIndex) break;
            nowIndex = (nowIndex + 1) % shotList.Count;
        }
        EndRoutine();
    }

    public void StopShotRoutine()
    {
        StopAllCoroutines();
        EndRoutine();
    }

    void EndRoutine()
    {
        shooting = false;
        if (dropBooster) shotDelayMult = 1f;
    }
}
