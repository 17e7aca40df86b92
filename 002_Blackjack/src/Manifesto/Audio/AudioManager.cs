/*
 * Persistent player of the game's sounds. Play puts a clip on an AudioSource of the clip's channel:
 * the music channel (Mix) has a single looping source, so a new theme replaces the one playing;
 * other channels reuse a source that has finished or add one. A muted channel mutes its sources,
 * and those it gets later. The clips the game names come from AudioData in Resources.
 */
using System.Collections.Generic;
using Blackjack.Configuration.Sound;
using Manifesto.Data;
using Manifesto.GameFlow;
using UnityEngine;

namespace Manifesto.Audio
{
    public class AudioManager : MonoBehaviour
    {
        private static AudioManager instance;

        private readonly Dictionary<int, List<AudioSource>> channelSources = new Dictionary<int, List<AudioSource>>();
        private readonly List<int> mutedChannels = new List<int>();

        public static AudioManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = ManagerObjectsController.AddManagerObject<AudioManager>();
                }
                return instance;
            }
        }

        public AudioData Data
        {
            get { return DataManager.Instance.Get<AudioData>(); }
        }

        public AudioSource Play(GameAudioClip clip)
        {
            AudioSource source = GetSource(clip.channel);
            source.clip = clip.audio;
            source.loop = clip.channel == (int)Channel.Mix;
            source.mute = IsChannelMute(clip.channel);
            source.Play();

            return source;
        }

        public void SetChannelMute(int channel, bool mute)
        {
            mutedChannels.Remove(channel);
            if (mute)
            {
                mutedChannels.Add(channel);
            }

            List<AudioSource> sources;
            if (channelSources.TryGetValue(channel, out sources))
            {
                foreach (AudioSource source in sources)
                {
                    source.mute = mute;
                }
            }
        }

        public bool IsChannelMute(int channel)
        {
            return mutedChannels.Contains(channel);
        }

        private AudioSource GetSource(int channel)
        {
            List<AudioSource> sources;
            if (!channelSources.TryGetValue(channel, out sources))
            {
                sources = new List<AudioSource>();
                channelSources.Add(channel, sources);
            }

            if (channel == (int)Channel.Mix && sources.Count > 0)
            {
                return sources[0];
            }

            foreach (AudioSource source in sources)
            {
                if (!source.isPlaying)
                {
                    return source;
                }
            }

            AudioSource newSource = gameObject.AddComponent<AudioSource>();
            sources.Add(newSource);
            return newSource;
        }
    }
}
