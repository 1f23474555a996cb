using System;
using Calleza.Enums;
using UnityEngine;

namespace BranoVex.Audio
{
    [Serializable]
    public struct AudioClipData
    {
        public Sound sound;
        public AudioClip audioClip;
        public AudioMixerType mixerType;
        public float loopAfterSec;
    }
}
