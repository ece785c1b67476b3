/*
 * Applies its debuff to the player for duration seconds when a collider tagged Player enters this
 * trigger.
 */
using UnityEngine;

public class MGSetPlayerDebuff : MonoBehaviour
{
	public PlayerDebuff debuffType;
	public float duration = 9;

	void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.CompareTag("Player"))
		{
			PlayerController.Instance.ApplyDebuff(this.debuffType, duration);
		}
	}
}
