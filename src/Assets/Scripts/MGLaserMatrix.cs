/*
 * Fires groups of child laser beams in timed succession. Awake copies the shared timing, and any
 * audio sources assigned here, onto every child beam, inactive ones included. Play then walks the
 * sequences, starting all beams of a group together and waiting that group's delayAfter before the
 * next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MGLaserMatrix : MonoBehaviour {
	
	public AudioSource asCharge;
	public AudioSource asBeam;
	public List<MGLaserMatrixSeq> sequences;
	
	public float chargeTime = 0.5f;
	public float lifeTime = 1f;
	public bool playOnAwake = true;
	
	private void Awake() {
		foreach (MGLaserMatrixBeam beam in GetComponentsInChildren<MGLaserMatrixBeam>(true)) {
			beam.chargeTime = chargeTime;
			beam.lifeTime = lifeTime;
			if (asCharge != null) { beam.asCharge = asCharge; }
			if (asBeam != null) { beam.asBeam = asBeam; }
		}
	}
	
	private void OnEnable() { if (playOnAwake) { Play(); } }
	
	public void Play() { StartCoroutine(_Play()); }
	
	private IEnumerator _Play() {
		foreach (MGLaserMatrixSeq seq in sequences) {
			foreach (MGLaserMatrixBeam beam in seq.beams) {
				beam.Play();
			}
			yield return new WaitForSeconds(seq.delayAfter);
		}
	}
	
	public void Stop() {
		// Halts the sequence first so no later group starts after the beams are stopped.
		StopAllCoroutines();
		
		foreach (MGLaserMatrixSeq seq in sequences) {
			foreach (MGLaserMatrixBeam beam in seq.beams) {
				beam.Stop();
			}
		}
	}
}

[System.Serializable]
public class MGLaserMatrixSeq {
	public MGLaserMatrixBeam[] beams;
	public float delayAfter;
}
