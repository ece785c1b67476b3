/*
 * Drives a wing object that ping-pongs horizontally between x = -2.2 and 2.2 with DOTween, and
 * closes itself after a cooldown counted in whole seconds. SetInfo restarts the wing, and Update
 * ticks the cooldown and reverses the tween at each edge.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class DroneWings : MonoBehaviour
{
	public BoxCollider2D box;
    public Animator anim;
	float randomX, sec = 1f;
	public Transform mTrans;
	Vector3 newPos;
	public float timeCooldown;
	WaitForSeconds waitHide;
	bool firstMove;
	 
	
	public void SetInfo (float time) {
		firstMove = false;
		randomX = Random.Range(-2.2f, 2.2f);
		newPos.Set(randomX, -1.5f, 0f);
		timeCooldown = time;
		box.enabled = true;
		waitHide = new WaitForSeconds(1.2f);
		// If the wing is already showing, it is hidden with a hit effect and SetInfo calls itself
		// once; that second pass finds it inactive and takes the else branch.
		if (mTrans.gameObject.activeInHierarchy) {
			mTrans.gameObject.SetActive(false);
			PoolUtils.Spawn("EffHitBull8", mTrans.position, Quaternion.identity);
			SetInfo(time);
		} else {
			mTrans.gameObject.SetActive(true);
			mTrans.position = newPos;
			mTrans.DOMoveX(2.2f, 3f);
		}
	}

	void Update () {
		if (mTrans.gameObject.activeInHierarchy) {
			sec -= Time.deltaTime;
			if (sec <= 0) {
				timeCooldown --;
				sec = 1f;			
				if (timeCooldown <= 0) {
					StartCoroutine(HideWings());	
					timeCooldown = 20;					
				}
			}
			if (!firstMove) {
				mTrans.DOMoveX(2.21f, 3f);
				firstMove = true;
			}
			if (firstMove) {
				if (mTrans.position.x <= -2.2f) {
					mTrans.DOMoveX(2.2f, 3f);
				} else if (mTrans.position.x >= 2.2f) {
					mTrans.DOMoveX(-2.2f, 3f);
				}
			}
		}
	}

	IEnumerator HideWings () {
		box.enabled = false;
		anim.SetTrigger("WingClose");		
		yield return waitHide;
		mTrans.gameObject.SetActive(false);
	}
}
