using UnityEngine;
using UnityEngine.UI;

// Switches its sprite among a set, by index: the SpriteRenderer's in the world, the Image's in the UI.
public class ImageChange : MonoBehaviour
{
	public Sprite[] listSprite;

	public void ChangeImage(int index)
	{
		GetComponent<SpriteRenderer>().sprite = listSprite[index];
	}

	// Switches every image under it, in the UI or in the world.
	public void ChangeAll(int index, bool isUI = false)
	{
		if (isUI)
		{
			foreach (Image image in GetComponentsInChildren<Image>(true))
			{
				image.sprite = listSprite[index];
			}
		}
		else
		{
			foreach (SpriteRenderer renderer in GetComponentsInChildren<SpriteRenderer>(true))
			{
				renderer.sprite = listSprite[index];
			}
		}
	}

	public void ChangeImageUI(int index, bool isSetNativeSize = true)
	{
		Image image = GetComponent<Image>();
		image.sprite = listSprite[index];
		if (isSetNativeSize)
		{
			image.SetNativeSize();
		}
	}
}
