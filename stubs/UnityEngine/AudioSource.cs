// Stand-in for UnityEngine.AudioSource (Unity engine): plays nothing; keeps clip, loop and mute. Clips are blank, so only a looping source stays playing.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_Mute;

        private bool playing;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        public bool isPlaying
        {
            get { return playing && m_Loop && isActiveAndEnabled; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
