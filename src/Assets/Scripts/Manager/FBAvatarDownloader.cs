/*
 * Puts a user's picture on a UI Image or a SpriteRenderer. Both paths share GetAvatar, which loads
 * the sprite from Resources under Avatars/ by id once and keeps it until FlushCache.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Shows Facebook users' pictures, keeping those already fetched.
public class FBAvatarDownloader : Singleton<FBAvatarDownloader>
{
	private readonly Dictionary<string, Sprite> cache = new Dictionary<string, Sprite>();

	public void DownloadAvatar(Image image, string userId)
	{
		image.sprite = GetAvatar(userId);
	}

	private Sprite GetAvatar(string userId)
	{
		Sprite avatar;
		if (!cache.TryGetValue(userId, out avatar))
		{
			avatar = Resources.Load<Sprite>("Avatars/" + userId);
			// A missing sprite is stored as null too, so later calls return null without loading
			// again.
			cache[userId] = avatar;
		}
		return avatar;
	}

	public void DownloadAvatarSprite(SpriteRenderer renderer, string userId)
	{
		renderer.sprite = GetAvatar(userId);
	}

	public void FlushCache()
	{
		cache.Clear();
	}
}
