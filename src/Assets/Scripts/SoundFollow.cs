using UnityEngine;

// The sound a button carries (the click sound object's); PlaySound plays it.
public class SoundFollow : MonoBehaviour
{
	public AudioClip clip;

	public void PlaySound()
	{
		AudioSource source = GetComponent<AudioSource>();
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
		}
		source.PlayOneShot(clip);
	}
}
