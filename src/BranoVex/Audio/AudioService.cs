/*
 * Plays game audio through four shared AudioSources and a growing pool of AudioController
 * children, looking up every clip in the audioClips table by its Sound value. One-shot effects go
 * to either the general SFX source or the eating SFX source. Eating sounds are chosen from the
 * food type and fish type, with a random variant picked for each fish sound. Background music uses
 * two sources that hold the same clip and either loop on their own or are restarted in turn by a
 * coroutine. On Start the configured volumes are applied and the lobby music begins.
 */
using System.Collections.Generic;
using EatMe.Character;
using EatMe.Config;
using EatMe.Scripts.Util;
using Calleza.Enums;
using UnityEngine;
using UnityEngine.Audio;

namespace BranoVex.Audio
{
    public class AudioService : MonoSingleton<AudioService>
    {
        /// <summary>
        /// Lookup table searched by Sound value. Several entries may share one Sound, and
        /// PlayRandomEatSound uses them as random variants; every other lookup takes the first
        /// match.
        /// </summary>
        public AudioClipData[] audioClips;

        public AudioMixerData[] audioMixers;

        public AudioSource audioSourceSFX;
        public AudioSource audioSourceSFXFishEat;
        public AudioSource audioSourceBG1;

        public AudioSource audioSourceBG2;

        /// <summary>
        /// The SFX source used by the last PlaySoundFx or PlayRandomEatSound call;
        /// IsSoundEffectPlaying checks only this source.
        /// </summary>
        private AudioSource currentAudioSourceSFX;

        private AudioClipData audioClipDataFX;

        private AudioClipData audioClipDataBG;

        private List<AudioController> audios;

        /// <summary>
        /// Every audioClips entry for lastFishSound, rebuilt only when a different eating sound is
        /// requested.
        /// </summary>
        private List<AudioClipData> fishEatSoundList = new List<AudioClipData>();

        private AudioClip randomClip;

        protected override void Awake()
        {
            base.Awake();

            audios = new List<AudioController>();
        }

        private AudioMixerGroup GetAudioMixerGroup(AudioMixerType mixerType)
        {
            var mixerData = System.Linq.Enumerable.FirstOrDefault(audioMixers, (AudioMixerData mixer) => mixer.mixerType == mixerType);

            return mixerData.mixerGroup;
        }

        public void PlaySoundFx(Sound soundClip, bool isFishEatingSound = false)
        {
            // Enumerable.First throws InvalidOperationException when no audioClips entry has this
            // Sound, so every Sound played here needs an entry.
            audioClipDataFX = System.Linq.Enumerable.First(audioClips, (AudioClipData a) => a.sound == soundClip);

            currentAudioSourceSFX = isFishEatingSound ? audioSourceSFXFishEat : audioSourceSFX;

            // The clip is assigned as well as passed to PlayOneShot so that IsSoundEffectPlaying
            // can compare against it later.
            currentAudioSourceSFX.clip = audioClipDataFX.audioClip;

            currentAudioSourceSFX.outputAudioMixerGroup = GetAudioMixerGroup(audioClipDataFX.mixerType);

            // PlayOneShot lets a new effect overlap earlier ones that are still sounding on the
            // same source.
            currentAudioSourceSFX.PlayOneShot(audioClipDataFX.audioClip);
        }

        /// <summary>
        /// Picks the effect from the food type and, for fish food, from the eater's fish type; fish
        /// types without a case and food types outside the listed ones play nothing.
        /// </summary>
        public void PlaySoundFxForEating(FoodType foodType, FishType fishType)
        {
            switch (foodType)
            {
                case FoodType.Algea:
                    PlaySoundFx(Sound.EatFood);
                    break;

                case FoodType.Fish:
                    switch (fishType)
                    {
                        case FishType.Piranha:
                            PlayRandomEatSound(Sound.PiranhaEatFish);
                            break;

                        case FishType.Shark:
                            PlayRandomEatSound(Sound.SharkEatFish);
                            break;

                        case FishType.PufferFish:
                            PlayRandomEatSound(Sound.PufferEatFish);
                            break;

                        case FishType.Octopus:
                            PlayRandomEatSound(Sound.CrabEatFish);
                            break;

                        case FishType.BlueWhale:
                            PlayRandomEatSound(Sound.BlueWhaleEatFish);
                            break;

                        case FishType.Seahorse:
                            PlayRandomEatSound(Sound.NarwhalEatFish);
                            break;

                        case FishType.Turtle:
                            PlayRandomEatSound(Sound.WarlusEatFish);
                            break;
                    }

                    break;

                case FoodType.Myself:
                    PlaySoundFx(Sound.FishMerge);
                    break;

                case FoodType.Poop:
                    PlaySoundFx(Sound.EatEgg);
                    break;

                default:
                    break;
            }
        }

        private Sound lastFishSound;

        private void PlayRandomEatSound(Sound fishEatSound)
        {
            // The variant list is rebuilt only when the sound differs from the last call, so
            // repeated bites by the same fish type skip the scan.
            if (lastFishSound != fishEatSound)
            {
                fishEatSoundList = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(audioClips, a => a.sound == fishEatSound));

                lastFishSound = fishEatSound;
            }

            // Eating variants always play on the dedicated eating source, which also becomes the
            // source IsSoundEffectPlaying inspects.
            currentAudioSourceSFX = audioSourceSFXFishEat;

            // Random.Range with int arguments excludes the upper bound, so with 3 variants it
            // returns 0, 1 or 2.
            var randomClipData = fishEatSoundList[Random.Range(0, fishEatSoundList.Count)];

            randomClip = randomClipData.audioClip;

            currentAudioSourceSFX.clip = randomClip;

            currentAudioSourceSFX.outputAudioMixerGroup = GetAudioMixerGroup(randomClipData.mixerType);

            currentAudioSourceSFX.PlayOneShot(randomClip);
        }

        /// <summary>
        /// Starts background music from scratch by first stopping both sources and any running
        /// repeat coroutine, so repeats from the previous track cannot fire into the new one.
        /// </summary>
        public void PlaySoundBGLoop(Sound soundClip)
        {
            audioClipDataBG = System.Linq.Enumerable.First(audioClips, (AudioClipData a) => a.sound == soundClip);

            audioSourceBG1.Stop();

            audioSourceBG2.Stop();

            // The string form matches the string-based StartCoroutine below; Unity can stop a
            // coroutine by name only when it was started by name.
            StopCoroutine("PlayBGSoundWithDelay");

            var delayTimeSeconds = audioClipDataBG.loopAfterSec;

            audioSourceBG2.clip = audioSourceBG1.clip = audioClipDataBG.audioClip;

            // A loopAfterSec of 0 uses native looping, a positive value turns looping off and
            // hands repeats to the coroutine, and a negative value plays the clip once.
            audioSourceBG1.loop = audioSourceBG2.loop = delayTimeSeconds == 0;

            audioSourceBG1.Play();

            if (delayTimeSeconds > 0f)
            {
                // Example with loopAfterSec 5: BG1 starts now, BG2 at 5 s and BG1 again at 10 s,
                // so a clip longer than 5 s overlaps its next copy.
                StartCoroutine("PlayBGSoundWithDelay", delayTimeSeconds);
            }
        }

        private void Start()
        {
            // Volumes are applied before the first track starts, so the lobby music begins at the
            // configured level.
            SetVolumeBG(ConfigService.Instance.GetConfigFloat(ConfigNames.DEFAULT_MUSIC_VOLUME));

            SetVolumeSFX(ConfigService.Instance.GetConfigFloat(ConfigNames.DEFAULT_SOUND_VOLUME));

            PlaySoundBGLoop(Sound.Lobby);
        }

        private System.Collections.IEnumerator PlayBGSoundWithDelay(float delayTimeSeconds)
        {
            // Begins with BG2 because PlaySoundBGLoop has just started BG1.
            AudioSource currentSource = audioSourceBG2;

            // Runs until PlaySoundBGLoop stops it by name; nothing else ends the loop.
            while (true)
            {
                yield return new WaitForSeconds(delayTimeSeconds);

                currentSource.Play();

                currentSource = (currentSource.GetInstanceID() == audioSourceBG1.GetInstanceID()) ? audioSourceBG2 : audioSourceBG1;
            }
        }

        /// <summary>
        /// Affects only the two shared SFX sources; pooled AudioController sounds get the
        /// configured default volume when they start playing.
        /// </summary>
        public void SetVolumeSFX(float volume)
        {
            audioSourceSFX.volume = volume;

            audioSourceSFXFishEat.volume = volume;
        }

        public void SetVolumeBG(float volume)
        {
            audioSourceBG1.volume = volume;

            audioSourceBG2.volume = volume;
        }

        /// <summary>
        /// Mutes only the four shared sources, so pooled AudioController sounds keep playing.
        /// </summary>
        public void MuteAllSound(bool mute)
        {
            audioSourceBG1.mute = mute;

            audioSourceBG2.mute = mute;
            audioSourceSFX.mute = mute;

            audioSourceSFXFishEat.mute = mute;
        }

        /// <summary>
        /// True only when the last-used SFX source holds this Sound's first clip and is playing; an
        /// effect playing on the other SFX source is not detected.
        /// </summary>
        public bool IsSoundEffectPlaying(Sound soundClip)
        {
            var audioClip = System.Linq.Enumerable.First(audioClips, (AudioClipData a) => a.sound == soundClip).audioClip;

            return (currentAudioSourceSFX.clip.GetInstanceID() == audioClip.GetInstanceID()) && currentAudioSourceSFX.isPlaying;
        }

        public bool IsBackgroundMusicPlaying(Sound soundClip)
        {
            // The lookup also overwrites audioClipDataBG as a side effect.
            audioClipDataBG = System.Linq.Enumerable.First(audioClips, (AudioClipData a) => a.sound == soundClip);

            // Only BG1's clip is compared because PlaySoundBGLoop and ChangeNormalAndDangerBGLoop
            // always give both sources the same clip; either source playing counts, since the
            // coroutine alternates between them.
            return (audioSourceBG1.clip.GetInstanceID() == audioClipDataBG.audioClip.GetInstanceID()) && (audioSourceBG1.isPlaying || audioSourceBG2.isPlaying);
        }

        /// <summary>
        /// Swaps the track on both sources without stopping the repeat coroutine or changing the
        /// loop flags, so the timing set by the last PlaySoundBGLoop call carries over to the new
        /// clip.
        /// </summary>
        public void ChangeNormalAndDangerBGLoop(Sound soundClip)
        {
            audioClipDataBG = System.Linq.Enumerable.First(audioClips, (AudioClipData a) => a.sound == soundClip);

            // Restarts whichever source is playing, preferring BG1; if neither is playing, BG2 is
            // started.
            AudioSource currentSource = audioSourceBG1.isPlaying ? audioSourceBG1 : audioSourceBG2;

            audioSourceBG2.clip = audioSourceBG1.clip = audioClipDataBG.audioClip;

            currentSource.Play();
        }

        private AudioController GetEnableAudio()
        {
            // Reuses the first pooled controller that is not playing; otherwise a new child
            // controller is created and kept, so the pool only grows.
            var audio = System.Linq.Enumerable.FirstOrDefault(audios, (AudioController sound) => !sound.isAudioPlaying);

            if (audio == null)
            {
                audio = CHelper.AddChild<AudioController>(this.gameObject);

                audios.Add(audio);
            }

            return audio;
        }

        public AudioController GetAudioBySoundClip(Sound soundClip)
        {
            if (audios.Count > 0)
            {
                // Returns the first controller tagged with this Sound's id, whether or not it is
                // playing, or null when none matches.
                return System.Linq.Enumerable.FirstOrDefault(audios, (AudioController sound) => sound.soundClipId == (int)soundClip);
            }

            return null;
        }

        private bool IsLoopSoundPlaying(Sound soundClip)
        {
            AudioController sound = GetAudioBySoundClip(soundClip);

            return sound != null && sound.isAudioPlaying;
        }

        private void PlaySound(Sound soundClip, bool loop, float time = 0, float speed = 1, float volume = 1)
        {
            AudioClipData data = System.Linq.Enumerable.First(audioClips, (AudioClipData a) => a.sound == soundClip);

            AudioController audio = GetEnableAudio();

            // Playback volume is the configured default sound volume.
            audio.Play((int)soundClip, data.audioClip, loop, time, speed, ConfigService.Instance.GetConfigFloat(ConfigNames.DEFAULT_SOUND_VOLUME));
        }

        public void PlaySound(Sound soundClip)
        {
            PlaySound(soundClip, false, 0, 1, 1);
        }

        public void PlayLoopSound(Sound soundClip, float time = 0, float speed = 1, float volume = 1)
        {
            // Avoids a second looping copy: if a controller with this id is already playing, only
            // its volume is updated.
            if (!IsLoopSoundPlaying(soundClip))
            {
                PlaySound(soundClip, true, time, speed, volume);
            }
            else
            {
                AudioController sound = GetAudioBySoundClip(soundClip);

                sound.SetVolume(volume);
            }
        }

        public void StopLoopSound(Sound soundClip)
        {
            AudioController sound = GetAudioBySoundClip(soundClip);

            // Stopping a Sound that was never played does nothing.
            if (sound != null)
            {
                sound.Stop();
            }
        }
    }
}
