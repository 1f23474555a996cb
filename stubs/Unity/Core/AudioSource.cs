// Stand-in for the Unity engine: UnityEngine.AudioSource. Silent: Play marks it playing until Stop.
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		bool playing;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float time { get; set; }
		public AudioMixerGroup outputAudioMixerGroup { get; set; }
		public bool isPlaying => playing && clip != null && isActiveAndEnabled;
		public void Play() { playing = true; }
		public void PlayOneShot(AudioClip clip) { }
		public void Stop() { playing = false; }
	}
}
