using System;
using Calleza.Enums;
using UnityEngine.Audio;

namespace BranoVex.Audio
{
    [Serializable]
    public struct AudioMixerData
    {
        public AudioMixerType mixerType;
        public AudioMixerGroup mixerGroup;
    }
}
