/*
 * Drives a mini boss that plays a random skill animation when the player is in front of it and a
 * cooldown has elapsed. Update triggers skills only while layer 0 plays the clip named P0_S0. The
 * On methods take names or child paths and fire matching shots, start or stop shot controllers, or
 * toggle child objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class MGMiniBoss : MonoBehaviour {

    public Animator anim;
    public int skills;
    public UbhBaseShot[] shots;
    public UbhShotCtrl[] ctrls;
    public float viewAngle = 45f;
    public float actionGap = 5f;
    private float curActionGap;
    private Dictionary<string, GameObject> objectCache = new Dictionary<string, GameObject>();

    private void Awake() {
        if (anim == null) { anim = GetComponentInChildren<Animator>(); }
    }

    private void Start() {
        
    }

    private void OnEnable() {
        // Each enable restarts the full cooldown before the first skill.
        curActionGap = actionGap;
    }

    public bool IsTargetInRange() {
        bool result = false;
        Vector2 vecTarget = PlayerController.Instance.transform.position - transform.position;
        // Angle between the facing (local up) and the direction to the player; with viewAngle 45
        // the player must be inside a 90-degree cone.
        if (Mathf.Abs(Vector2.Angle(vecTarget, transform.up)) <= viewAngle) {
            result = true;
        }
        return result;
    }

    public string currentClipName {
        get {
            if (!anim.gameObject.activeSelf) {
                return string.Empty;
            }
            var clips = anim.GetCurrentAnimatorClipInfo(0);
            if (clips.Length > 0) {
                return clips[0].clip.name;
            } else {
                return string.Empty;
            }
        }
    }

    private void Update() {
        if (curActionGap > 0) {
            curActionGap -= Time.deltaTime;
        }
        var clipName = currentClipName;
        if (IsTargetInRange() && clipName == "P0_S0" && curActionGap <= 0 && skills > 0) {
            // Random.Range with ints excludes the maximum, so skills 3 yields 1, 2 or 3, played as
            // clips P0_S1 to P0_S3.
            UseSkill(Random.Range(1, skills + 1));
        }
    }

    public void UseSkill(int id) {
        curActionGap = actionGap;
        anim.Play("P0_S" + id);
    }

    public void OnFire(string id) {
        // Shots are searched before controllers, and the first name match wins.
        foreach(UbhBaseShot shot in shots) {
            if (shot.name == id) {
                shot.Shot();
                return;
            }
        }
        foreach (UbhShotCtrl ctrl in ctrls) {
            if (ctrl.name == id) {
                ctrl.StartShotRoutine();
                return;
            }
        }
    }

    public void OnStopFire(string id) {
        foreach (UbhShotCtrl ctrl in ctrls) {
            if (ctrl.name == id) {
                ctrl.StopShotRoutine();
                return;
            }
        }
    }

    public void OnEnableObject(string objPath) {
        var obj = GetObject(objPath);
        obj.SetActive(true);
    }

    public void OnDisableObject(string objPath) {
        var obj = GetObject(objPath);
        obj.SetActive(false);
    }

    private GameObject GetObject(string path) {
        if (!objectCache.ContainsKey(path)) {
            // Each path is looked up once; a path that Transform.Find cannot resolve throws here.
            objectCache.Add(path, transform.Find(path).gameObject);
        }
        return objectCache[path];
    }
}
