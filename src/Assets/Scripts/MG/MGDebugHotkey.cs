using UnityEngine;
using UnityEngine.UI;

/// <summary>Debug overlay of the boss scenes: the last boss error and the player's death count.</summary>
public class MGDebugHotkey : MonoBehaviour {

  public static MGDebugHotkey instance;

  public Text txtError;

  public Text txtDeaths;

  private void Awake()
  {
    instance = this;
  }
}
