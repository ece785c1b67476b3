/*
 * While the game is playing, removes each bullet tagged "bull" that enters this trigger and
 * carries a BulletController. When boss is set, it first spawns a hit effect a third of a unit
 * above the bullet.
 */
using UnityEngine;

public class MGObstructor : MonoBehaviour
{
	public bool boss = true;


	private void OnTriggerEnter2D(Collider2D c)
	{
		if (c.CompareTag("bull"))
		{
			if (GameManager.state == GameManager.State.Playing)
			{
				BulletController lastBullet = c.gameObject.GetComponent<BulletController>();
				if (lastBullet != null)
				{
					if(boss) {
						// Fire bullets, and type 6 when indexSkinSpaceship7 is 2, get the
						// EffHitBull8 impact. Every other type gets EffBossHit.
						if(PlayerController.Instance.typeBull == PlayerController.TYPE_FIRE) {
							BulletController.SpawnImpact("EffHitBull8", c.gameObject.transform.position + Vector3.up / 3, Quaternion.identity, ImpactType.BulletImpact);
						} else if(PlayerController.Instance.typeBull == 6 && ItemManager.indexSkinSpaceship7 == 2) {
							BulletController.SpawnImpact("EffHitBull8", c.gameObject.transform.position + Vector3.up / 3, Quaternion.identity, ImpactType.BulletImpact);
						}
						else {
							BulletController.SpawnImpact("EffBossHit", c.gameObject.transform.position + Vector3.up / 3, Quaternion.identity, ImpactType.BulletImpact);
						}
					}
					lastBullet.Destroy();
				}
			}
		}
	}
}
