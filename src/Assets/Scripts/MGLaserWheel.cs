/*
 * Toggles the visible phases of a laser attack: one charge object, plus pointer and laser objects.
 * Awake takes every BoxCollider2D under root as a laser, pairs each with its LaserPainter sibling
 * by index, then hides everything. Each Show method switches one phase on and the others off,
 * except ShowCharges, which also shows the pointers.
 */
using UnityEngine;
using DG.Tweening;

public class MGLaserWheel : MonoBehaviour {
	
	public GameObject charge;
	private GameObject[] lasers;
	private GameObject[] pointers;
	private Tween twn;
    public Transform root;
	
	private void Awake() {
        if (root == null) { root = transform; }
        BoxCollider2D[] cols = root.GetComponentsInChildren<BoxCollider2D>(true);
        lasers = new GameObject[cols.Length];
        pointers = new GameObject[cols.Length];
        for (int i = 0; i < cols.Length; i++) {
            lasers[i] = cols[i].gameObject;
            // Each collider's parent must have a child named LaserPainter, or this line throws.
            pointers[i] = lasers[i].transform.parent.Find("LaserPainter").gameObject;
        }
		
		HideAll();
	}
	
	/// <summary>
	/// Leaves the charge object as it is.
	/// </summary>
	public void StartAnim() {
		HidePointers();
		HideLasers();
	}
	
	public void HideAll() {
		HideLasers();
		HidePointers();
		HideCharges();
	}
	
	public void ShowCharges() {
		SwitchCharges(true);
		SwitchLasers(false);
		SwitchPointers(true);
	}
	
	public void HideCharges() {
		SwitchCharges(false);
	}
	
	public void SwitchCharges(bool isOn) {
		charge.SetActive(isOn);
	}
	
	public void ShowPointers() {
		SwitchPointers(true);
		SwitchLasers(false);
		SwitchCharges(false);
	}
	
	public void HidePointers() {
		SwitchPointers(false);
	}
	
	public void ShowLasers() {
		SwitchLasers(true);
		SwitchPointers(false);
		SwitchCharges(false);
	}
	
	public void HideLasers() {
		SwitchLasers(false);
	}
	
	public void SwitchPointers(bool isOn) {
		foreach (GameObject pointer in pointers) {
			pointer.SetActive(isOn);
		}
	}

	public void SwitchLasers(bool isOn) {
		foreach (GameObject laser in lasers) {
			laser.SetActive(isOn);
		}
	}
}
