using System;
using Calleza.Enums;
using UnityEngine.Audio;

namespace BranoVex.Audio
{
	[Serializable]
	public class AudioMixerData
	{
		public AudioMixerType mixerType;
		public AudioMixerGroup mixerGroup;
	}
}
