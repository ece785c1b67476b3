using System.Collections.Generic;
using UnityEngine;
using Mp.Pvp;

/// <summary>
/// A part of a boss (arm, turret, core...): an Enemy whose health is a share of its parent's.
/// Damage a module takes is taken by its parent module too; a dead module stops being a target,
/// burns, and tells its parent, which dies itself once a critical child or every child is dead.
/// </summary>
public class MGBaseModule : Enemy {

  [Header("[ MODULE ]")]
  [Tooltip("Id of the module in the boss (its path under the boss root). Given by the boss when empty.")]
  public string moduleId;

  [Tooltip("Share of the parent's HP this module gets when the parent distributes its health.")]
  public float parentHealthShare;

  [Tooltip("Keeps its own max HP when the parent distributes its health.")]
  public bool isMaxHPFixed;

  [Tooltip("Its death takes its parent down with it.")]
  public bool isCritical;

  [Tooltip("The boss can only jump while a jumper module is alive.")]
  public bool isJumper;

  [Tooltip("Plays the _Out state of the current shot when this module's death removes that shot.")]
  public bool autoDesAnim = true;

  [Tooltip("Index of the phase whose main shots this module carries, -1 for none.")]
  public int phaseMainShot = -1;

  [Tooltip("Shot index re-enabled a while after this module dies, -1 for none.")]
  public int enableShotOnDes = -1;

  [Tooltip("Shot indices that need this module alive.")]
  public int[] disableShotsOnDes = new int[0];

  [Tooltip("Shot states the module's own animator stops playing once it is dead.")]
  public int[] disableAnimStateOnDes = new int[0];

  [Tooltip("Animator paths (under the boss animator) switched off when this module dies.")]
  public string[] disablePathStateOnDes = new string[0];

  [Tooltip("Boss animation state played when this module dies.")]
  public string playAnimOnDes;

  public Collider2D hitBox;

  public Animator directAnim;

  public GameObject prefabBurning;

  public GameObject effectBurning;

  public MGBaseModule[] childModules;

  [System.NonSerialized]
  public MGBossController parentBossController;

  [System.NonSerialized]
  public int myPhase;

  [System.NonSerialized]
  public float damageTaken;

  [System.NonSerialized]
  public bool isDead;

  private MGBaseModule parentModule;

  private bool isAnimOverridden;

  /// <summary>The module this one is a part of: the nearest module above it, else the boss that owns it.</summary>
  private MGBaseModule ParentModule
  {
    get
    {
      if (parentModule != null)
      {
        return parentModule;
      }

      if (parentBossController != null && parentBossController != this)
      {
        return parentBossController;
      }

      return null;
    }
  }

  protected override void Awake()
  {
    base.Awake();

    if (hitBox == null)
    {
      hitBox = GetComponent<Collider2D>();
    }

    if (parentModule == null)
    {
      parentModule = FindParentModule(transform);
    }

    if (childModules == null || childModules.Length == 0)
    {
      List<MGBaseModule> children = new List<MGBaseModule>();
      foreach (MGBaseModule module in GetComponentsInChildren<MGBaseModule>(true))
      {
        if (module != this && FindParentModule(module.transform) == this)
        {
          children.Add(module);
        }
      }
      childModules = children.ToArray();
    }

    foreach (MGBaseModule child in childModules)
    {
      if (child != null && child != this)
      {
        child.parentModule = this;
      }
    }
  }

  private static MGBaseModule FindParentModule(Transform t)
  {
    for (Transform p = t.parent; p != null; p = p.parent)
    {
      MGBaseModule module = p.GetComponent<MGBaseModule>();
      if (module != null)
      {
        return module;
      }
    }

    return null;
  }

  /// <summary>Every change of a live module's health is a change of its parent's, whose HP is the sum of its parts.</summary>
  protected override float OnHpChanged(float delta)
  {
    if (delta < 0f)
    {
      damageTaken -= delta;
    }

    MGBaseModule parent = ParentModule;
    if (parent != null && !isDead)
    {
      parent.health += delta;
    }

    if (delta < 0f && parentBossController != null && parentBossController != this)
    {
      parentBossController.OnModuleGetHit(this);
    }

    return hp + delta;
  }

  protected override void BossDes()
  {
    if (ParentModule == null)
    {
      base.BossDes();
      return;
    }

    Die();
  }

  public override void Des()
  {
    if (ParentModule == null)
    {
      base.Des();
      return;
    }

    Die();
  }

  /// <summary>Kills the module the way a shot does, or leaves it at 1 HP.</summary>
  public void Kill(bool to1HP)
  {
    if (isDead)
    {
      return;
    }

    if (to1HP)
    {
      if (hp > 1f)
      {
        health = 1f;
      }
      return;
    }

    health = 0f;
    CheckDie();
  }

  /// <summary>Takes the module's health from the data another player sent.</summary>
  public void Multi_SetModuleData(MGModuleData data)
  {
    health = data.hp;
    damageTaken = 0f;
  }

  /// <summary>Gives the module's own animator back to the boss's animation after its death froze it.</summary>
  public void ReleaseAnimOverride()
  {
    if (isAnimOverridden && directAnim != null)
    {
      directAnim.enabled = true;
    }

    isAnimOverridden = false;
  }

  public virtual void OnChildDie(MGBaseModule child)
  {
    if (!child.isCritical)
    {
      foreach (MGBaseModule module in childModules)
      {
        if (module != null && !module.isDead)
        {
          return;
        }
      }
    }

    // A critical part, or the last part, is gone: this module goes with it.
    if (health > 0f)
    {
      health = 0f;
    }
    CheckDie();
  }

  private void Die()
  {
    if (isDead)
    {
      return;
    }

    // Hand back to the parent the damage beyond this module's health.
    if (hp < 0f)
    {
      health = 0f;
    }

    isDead = true;

    if (healthBar != null)
    {
      healthBar.gameObject.SetActive(false);
    }

    if (hitBox != null)
    {
      hitBox.enabled = false;
    }

    if (directAnim != null && directAnim.enabled)
    {
      directAnim.enabled = false;
      isAnimOverridden = true;
    }

    if (effectBurning == null && prefabBurning != null)
    {
      effectBurning = Instantiate(prefabBurning, mTransform);
    }

    if (effectBurning != null)
    {
      effectBurning.SetActive(true);
    }

    MGBaseModule parent = ParentModule;
    if (parent != null)
    {
      parent.OnChildDie(this);
    }
  }
}
