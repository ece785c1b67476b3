using UnityEngine; 

// This component makes a game object keep a fixed world rotation ignoring its parent
public class MGKeepRotation : MonoBehaviour {
    // Fixed world rotation
    private Quaternion _oriRot = Quaternion.Euler(Vector3.zero);
	
	private void Start() {
		KeepOri();
	}
	
	/// <summary>
	/// LateUpdate runs after Update, so parent rotation from this frame is undone.
	/// </summary>
	private void LateUpdate() {
		// Force convergence
		KeepOri();
	}
	
	// Force world rotation convergence
    public void KeepOri() {
		transform.rotation = _oriRot;
	}
}
