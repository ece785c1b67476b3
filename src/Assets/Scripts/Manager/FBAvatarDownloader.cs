using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Shows Facebook users' pictures, keeping those already fetched.
public class FBAvatarDownloader : Singleton<FBAvatarDownloader>
{
	private readonly Dictionary<string, Sprite> cache = new Dictionary<string, Sprite>();

	public void DownloadAvatar(Image image, string userId)
	{
		Sprite avatar;
		if (!cache.TryGetValue(userId, out avatar))
		{
			avatar = Resources.Load<Sprite>("Avatars/" + userId);
			cache[userId] = avatar;
		}
		image.sprite = avatar;
	}

	public void FlushCache()
	{
		cache.Clear();
	}
}
