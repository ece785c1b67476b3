using UnityEngine;

/// <summary>Marks a boss's cloaking part (MGBossController.cloak); the code gives it nothing to do.</summary>
public class MGCloaking : MonoBehaviour {
}
