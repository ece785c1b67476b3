using UnityEngine;

// The sound a button carries (the click sound object's); PlaySound plays it, unless the player turned sound off.
public class SoundFollow : MonoBehaviour
{
	public AudioClip clip;

	public void PlaySound()
	{
		if (Context.soundSetting == 0)
		{
			return;
		}
		AudioSource source = GetComponent<AudioSource>();
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
		}
		source.PlayOneShot(clip);
	}
}
