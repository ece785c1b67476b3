/*
 * Handles a ship skin's intro, lasers and death explosion. Outside the UI, while GameManager's
 * countMove is below 2, the skin turns its lasers off and freezes the enabled child animators
 * collected in Awake. It turns the animators back on once countMove reaches 2. OnEnable turns the
 * lasers back on when countMove is already 2 or more. Explode spawns a physics copy of each piece
 * with a random impulse and spin, shrinks it over 1.5 seconds and then destroys it.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MGShipSkin : MonoBehaviour
{
	public float[] expTorque = new float[2] { 2, 3 };
	public float expForce = 4;
	public GameObject[] deadExpPieces;
	public float expGrav;
	public GameObject[] laserContainers;
	public GameObject[] deactivateOnDes;
	public ParticleSystem muzzle;

	public bool isUI;
	public Animator anim;
	private List<Animator> anims;

	/// <summary>
	/// Starts true, so OnEnable only turns the lasers back on after they have been switched off, as
	/// DelayIntro does.
	/// </summary>
	private bool isLasersActivated = true;


	protected virtual void Start()
	{
		if (anim != null)
			anim.SetBool("IsUI", isUI);

		if (!isUI && GameManager.Instance.countMove < 2)
			StartCoroutine(DelayIntro());
	}

	protected virtual void OnEnable()
	{
		Singleton<SoundManager>.Instance.PlaySoundUI(GAMESTATE.SOUND_SHIPSWITCH);

		if (GameManager.Instance != null && GameManager.Instance.countMove >= 2 && !isLasersActivated)
			ActivateLasers(true);
	}

	public void ActivateLasers(bool isOn)
	{
		isLasersActivated = isOn;

		if (laserContainers != null)
		{
			foreach (GameObject go in laserContainers)
			{
				if(go != null) go.SetActive(isOn);
			}
		}
	}


	protected virtual void Awake()
	{
		if (anim != null)
		{
			if (anims == null || anims.Count == 0)
			{
				// Only animators that are enabled now are kept, so PlayIntro re-enables just
				// those.
				Animator[] tmpAnims = anim.gameObject.GetComponentsInChildren<Animator>();
				anims = new List<Animator>();

				foreach (Animator ator in tmpAnims)
				{
					if (ator.enabled)
						anims.Add(ator);
				}
			}
		}
	}

	private IEnumerator DelayIntro()
	{
		ActivateLasers(false);
		yield return new WaitForSeconds(Time.deltaTime * 2);

		if (anims != null)
			foreach (Animator a in anims)
				a.enabled = false;

		// Checks about once per frame until countMove reaches 2.
		while (GameManager.Instance.countMove < 2)
		{
			yield return new WaitForSeconds(Time.deltaTime);
		}

		PlayIntro();
	}

	public void PlayIntro()
	{
		if (anims != null)
			foreach (Animator a in anims)
				a.enabled = true;
	}

	public void Explode()
	{
		foreach (var item in deadExpPieces)
		{
			if (item == null)
				continue;

			var piece = Instantiate(item);
			piece.SetActive(true);
			piece.transform.parent = null;
			piece.transform.position = item.transform.position;
			// lossyScale keeps the piece's world size now that it has no parent.
			piece.transform.localScale = item.transform.lossyScale;


			var rb = piece.GetOrAddComponent<Rigidbody2D>();
			rb.gravityScale = expGrav;

			Vector3 rndF = new Vector3(MGUtils.GetRandomPosOrNeg(0.5f, 1), MGUtils.GetRandomPosOrNeg(0.5f, 1));
			rndF.z += Random.Range(-20, 20);

			rb.AddForce(rndF * this.expForce * Random.Range(0.7f, 1), ForceMode2D.Impulse);
			// The torque has a size between expTorque[0] and expTorque[1] and a random sign: {2,3}
			// gives 2..3 or -3..-2.
			rb.AddTorque(Random.value > 0.5f
				? Random.Range(this.expTorque[0], this.expTorque[1])
				: Random.Range(-this.expTorque[0], -this.expTorque[1]), ForceMode2D.Impulse);

			// Shrinks the copy to near zero, then destroys it. The null check covers a piece that
			// was already destroyed.
			DOTween.To(() => piece.transform.localScale, x => piece.transform.localScale = x, Vector3.one * 0.001f, 1.5f)
				.SetEase(Ease.InQuad)
				.OnComplete(() => { if (piece != null) Destroy(piece.gameObject); });

		}
	}
}
