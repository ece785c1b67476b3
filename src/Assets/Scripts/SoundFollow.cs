using UnityEngine;

// The sound a card button carries; the scripts only hold it.
public class SoundFollow : MonoBehaviour
{
	public AudioClip clip;
}
