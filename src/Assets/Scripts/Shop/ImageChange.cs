using UnityEngine;

// Switches its sprite among a set, by index.
public class ImageChange : MonoBehaviour
{
	public Sprite[] sprites;

	public void ChangeImage(int index)
	{
		GetComponent<SpriteRenderer>().sprite = sprites[index];
	}
}
