using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the boss animator. The modules' own animators follow the boss animator's state (their states
/// share its names: "P{phase}_S{shot}", "P{phase}_S{shot}_Fire"...), except the states excluded for a dead
/// module; the animators under a path of the boss animator can be switched off. It takes the boss animator's
/// events for the boss.
/// </summary>
public class MGAnimEvent : MonoBehaviour {

  [System.NonSerialized]
  public MGBossController owner;

  private Dictionary<Animator, HashSet<string>> excludedStates = new Dictionary<Animator, HashSet<string>>();

  private string lastState;

  /// <summary>Animation event of the boss's resting states: the boss picks its next attack.</summary>
  public void SwitchShotType()
  {
    owner.SwitchShotType();
  }

  /// <summary>The child animator no longer follows the boss into this state.</summary>
  public void ExcludeChildAnimState(Animator childAnim, string stateName)
  {
    HashSet<string> states;
    if (!excludedStates.TryGetValue(childAnim, out states))
    {
      states = new HashSet<string>();
      excludedStates[childAnim] = states;
    }

    states.Add(stateName);
  }

  /// <summary>Switches off the animator at this path under the boss animator.</summary>
  public void OnDisableAnimator(string path)
  {
    Transform target = transform.Find(path);
    if (target == null)
    {
      return;
    }

    Animator animator = target.GetComponent<Animator>();
    if (animator != null)
    {
      animator.enabled = false;
    }
  }

  private void LateUpdate()
  {
    if (owner == null || owner.anim == null)
    {
      return;
    }

    string state = owner.currentClipName;
    if (state == lastState)
    {
      return;
    }

    lastState = state;
    if (string.IsNullOrEmpty(state))
    {
      return;
    }

    foreach (MGBaseModule module in owner.allModules.Values)
    {
      Animator childAnim = module.directAnim;
      if (childAnim == null || childAnim == owner.anim || !childAnim.isActiveAndEnabled)
      {
        continue;
      }

      HashSet<string> states;
      if (excludedStates.TryGetValue(childAnim, out states) && states.Contains(state))
      {
        continue;
      }

      childAnim.Play(state);
    }
  }
}
