/*
 * Runs one beam cycle: a charge visual for chargeTime, then the ray and muzzle for lifeTime, after
 * which everything is hidden.
 */
using UnityEngine;
using System.Collections;

public class MGLaserMatrixBeam : MonoBehaviour {
	
	public AudioSource asCharge;
	public AudioSource asBeam;
	public GameObject muzzle;
	public GameObject ray;
	public GameObject laser;
	
	public float chargeTime = 0.5f;
	public float lifeTime = 1f;
	
	public void Play() { 
		// Stopping first lets a repeated Play restart the cycle from the charge phase.
		Stop();
		StartCoroutine(_Play()); 
	}
	
	private IEnumerator _Play() {
		if (asCharge != null) { asCharge.Play(); }
		laser.SetActive(true);
		yield return new WaitForSeconds(chargeTime);
		
		if (asBeam != null) { asBeam.Play(); }
		laser.SetActive(false);
		ray.SetActive(true);
		muzzle.SetActive(true);
		yield return new WaitForSeconds(lifeTime);
		Stop();
	}
	
	public void Stop() {
		StopAllCoroutines();
		
		muzzle.SetActive(false);
		ray.SetActive(false);
		laser.SetActive(false);
	}
}
