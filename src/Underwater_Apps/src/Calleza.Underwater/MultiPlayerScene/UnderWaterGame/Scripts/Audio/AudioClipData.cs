using System;
using Calleza.Enums;
using UnityEngine;

namespace BranoVex.Audio
{
	[Serializable]
	public class AudioClipData
	{
		public Sound sound;
		public AudioClip audioClip;
		public AudioMixerType mixerType;
		public float loopAfterSec;
	}
}
