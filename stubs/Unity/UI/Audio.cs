// Stand-in for the Unity engine: UnityEngine.Audio.AudioMixerGroup (a placeholder asset an AudioSource plays into).
namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }
}
