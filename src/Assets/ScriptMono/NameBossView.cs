/*
 * Shows a boss name banner. Show builds "name - tier" from listName with a roman-numeral tier,
 * slides the text to x = 0 over two seconds, and after four seconds EndShow hides the sprite and
 * restores the position saved in Start. Start must have run first, because Show uses the sprite
 * renderer fetched there.
 */
using DG.Tweening;
using UnityEngine;

public class NameBossView : Singleton<NameBossView>
{
	public TextMesh nameBoss;

	public string[] listName;

	private Vector3 savePos;

	public int typeBossNow;

	public int levelBossNow;

	private SpriteRenderer mSpriteRenderer;

	private void Start()
	{
		this.savePos = this.nameBoss.transform.localPosition;
		this.mSpriteRenderer = base.GetComponent<SpriteRenderer>();
		this.mSpriteRenderer.enabled = false;
	}

	public void Show(int index, int type)
	{
		if (ItemManager.isSpecialMode)
		{
			return;
		}
		this.typeBossNow = type;
		this.levelBossNow = index;
		this.mSpriteRenderer.enabled = true;
		string tier = string.Empty;
		if (type == 1)
		{
			tier = "I";
		}
		else if (type == 2)
		{
			tier = "II";
		}
		else
		{
			tier = "III";
		}
		// An index below 1 becomes 1, so 0 still reads listName[0]; any type other than 1 or 2
		// gives tier "III".
		if (index - 1 < 0)
		{
			index = 1;
		}
		if (TSingleton<GameContext>.Instance.isTutorial)
		{
			this.nameBoss.text = "Soklo Guardian";
		}
		else
		{
			this.nameBoss.text = this.listName[index - 1] + " - " + tier;
		}
		this.nameBoss.transform.DOLocalMoveX(0f, 2f, false);
		base.Invoke("EndShow", 4f);
	}

	private void EndShow()
	{
		this.mSpriteRenderer.enabled = false;
		this.nameBoss.transform.localPosition = this.savePos;
	}
}
