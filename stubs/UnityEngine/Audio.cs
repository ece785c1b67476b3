// Stand-in for the Unity engine (not rebuilt): UnityEngine.Audio's mixer group, an asset the audio sources are
// routed to; nothing is mixed.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
