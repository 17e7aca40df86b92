using System;
using UnityEngine;

namespace Manifesto.Audio
{
    /// <summary>
    /// A clip and the channel it plays on (a Channel value).
    /// </summary>
    [Serializable]
    public class GameAudioClip
    {
        public AudioClip audio;

        [ChannelSelector]
        public int channel;
    }
}
