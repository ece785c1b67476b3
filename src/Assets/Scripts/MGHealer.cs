/*
 * Heals the most damaged living module of a boss ship, re-choosing the target every two seconds
 * and aiming a particle beam at it while healing. Update counts down the retarget timer and calls
 * AcquireTarget when it expires. It then raises the target's health and plays or stops the
 * particle system to match.
 */
using UnityEngine;

public class MGHealer : MGEnemy {

    public MGBossController targetShip;
    public Transform healingToolContainer;
    public ParticleSystem healingTool;
    private ParticleSystem.MainModule healingTool_main;
    public MGBaseModule targetModule;
    public bool isHealing;
    public float healingRate = 0.01f;
    private float acquireTargetDelay = 2f;
    /// <summary>
    /// Starting below zero makes the first Update pick a target at once.
    /// </summary>
    private float curAcquireTargetDelay = -1f;

    protected override void Start() {
        base.Start();
        healingTool_main = healingTool.main;
    }

    public MGBaseModule AcquireTarget() {
        MGBaseModule candidate = null;
        if (targetShip != null && GameManager.state == GameManager.State.Playing) {
            float minVal = 0f;
            foreach (MGBaseModule module in targetShip.childModules) {
                var ratio = module.health / module.maxHp;
                // A minVal of zero means no candidate yet, and modules at zero health are skipped,
                // so ratios 0.5, 0.2 and 0 yield the 0.2 module.
                if (ratio > 0f && (minVal <= 0f || ratio < minVal)) {
                    minVal = ratio;
                    candidate = module;
                }
            }
        }
        return candidate;
    }

    protected override void Update() {
        base.Update();
        if (curAcquireTargetDelay > 0) {
            curAcquireTargetDelay -= Time.deltaTime;
        } else {
            curAcquireTargetDelay = acquireTargetDelay;
            targetModule = AcquireTarget();
        }
        if (targetModule != null) {
            if (targetModule.health < targetModule.maxHp) {
                // Heals healingRate of max health per second, clamped to max; at 0.01 and maxHp
                // 200 that is 2 per second.
                targetModule.health = Mathf.Clamp(targetModule.health + targetModule.maxHp * healingRate * Time.deltaTime, 0f, targetModule.maxHp);
                StartHealing();
                healingToolContainer.rotation = Quaternion.Euler(0f, 0f, MGUtils.Get2DRotationToward(targetModule.transform.position, healingToolContainer.position));
                // Particle lifetime grows with distance, so 30 units gives 3 seconds.
                healingTool_main.startLifetime = (targetModule.transform.position - healingToolContainer.position).magnitude * 0.1f;
            } else {
                StopHealing();
            }
        } else {
            StopHealing();
        }
    } 

    public void StartHealing() {
        if (!healingTool.isPlaying) {
            healingTool.Play();
        }
    }

    public void StopHealing() {
        if (healingTool.isPlaying) {
            healingTool.Stop();
        }
    }
}
