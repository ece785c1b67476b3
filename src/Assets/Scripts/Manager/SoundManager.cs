using UnityEngine;
using UnityEngine.Audio;

// Plays the music and the sounds by name; the clips are under Resources/Sounds.
public class SoundManager : Singleton<SoundManager>
{
	// The listener's volume while the game plays (the pause turns it down to 0).
	public const float MAX_VOLUME = 1f;

	public AudioMixerGroup mixerGroupSFX;

	private AudioSource music;

	private AudioSource soundUI;

	private AudioSource soundFx;

	private void Awake()
	{
		music = gameObject.AddComponent<AudioSource>();
		soundUI = gameObject.AddComponent<AudioSource>();
		soundFx = gameObject.AddComponent<AudioSource>();
	}

	public void PlayMusic(string name, bool loop = true)
	{
		Play(music, name, loop);
	}

	public void PlaySoundUI(string name, bool loop = false)
	{
		Play(soundUI, name, loop);
	}

	public void PlaySoundFx(string name)
	{
		soundFx.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + name));
	}

	public void StopSoundUI()
	{
		soundUI.Stop();
	}

	private static void Play(AudioSource source, string name, bool loop)
	{
		source.clip = Resources.Load<AudioClip>("Sounds/" + name);
		source.loop = loop;
		source.Play();
	}
}
