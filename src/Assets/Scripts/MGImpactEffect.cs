using UnityEngine; 

// Registers an impact with the effect manager while this component is enabled
public class MGImpactEffect : MonoBehaviour {
	public ImpactType iType;
	
	private void OnEnable() {
		MGEffectManager.AddImpact(iType);
	}
	
	private void OnDisable() {
		// Mirrors OnEnable so each registration is paired with one removal.
		MGEffectManager.RemoveImpact(iType);
	}
}
