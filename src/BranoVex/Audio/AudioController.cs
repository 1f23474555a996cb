using UnityEngine;

namespace BranoVex.Audio
{
    public class AudioController : MonoBehaviour
    {
        private AudioSource source;

        public int soundClipId { get; private set; }

        public bool isAudioPlaying
        {
            get { return source != null && source.isPlaying; }
        }

        public void Play(int soundClipId, AudioClip clip, bool loop, float time, float speed, float volume)
        {
            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
            }
            this.soundClipId = soundClipId;
            source.clip = clip;
            source.loop = loop;
            source.time = time;
            source.pitch = speed;
            source.volume = volume;
            source.Play();
        }

        public void SetVolume(float volume)
        {
            source.volume = volume;
        }

        public void Stop()
        {
            source.Stop();
        }
    }
}
