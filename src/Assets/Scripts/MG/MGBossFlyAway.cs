using UnityEngine;

/// <summary>Marks a boss that flies away at the end of a phase (MGBossController.objFlyAway); the animation does the flying.</summary>
public class MGBossFlyAway : MonoBehaviour {
}
