using UnityEngine;

// A bonus that jumps out where it drops, falls, and gives itself (Give) to the player's ship it meets, once; it is
// gone once it falls below the screen.
public abstract class FallingBonus : MonoBehaviour
{
	private Transform mTrans;
	private Rigidbody2D rBody;
	private float speed = 5f;
	private Vector3 posJump;
	private bool isTaken;

	void Awake()
	{
		mTrans = transform;
		rBody = GetComponent<Rigidbody2D>();
	}

	void OnEnable()
	{
		isTaken = false;
		if (mTrans.position.x >= 2.7f)
		{
			posJump.Set(Random.Range(-0.2f, 0), 0.7f, 1f);
		}
		else if (mTrans.position.x <= -2.7f)
		{
			posJump.Set(Random.Range(0, 0.2f), 0.7f, 1f);
		}
		else
		{
			posJump.Set(Random.Range(-0.2f, 0.2f), 0.7f, 1f);
		}
		rBody.velocity = Vector2.zero;
		rBody.AddForce(posJump * speed, ForceMode2D.Impulse);
	}

	void Update()
	{
		if (mTrans.position.y <= -10f)
		{
			PoolUtils.Despawn(mTrans);
		}
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (!isTaken && col.CompareTag("Player"))
		{
			isTaken = true;
			Singleton<SoundManager>.Instance.PlaySoundFx(GAMESTATE.SOUND_COIN);
			Player.Instance.SpawEffectTakeBonus();
			Give();
			PoolUtils.Despawn(mTrans);
		}
	}

	protected abstract void Give();
}
