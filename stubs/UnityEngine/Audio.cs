// Stand-in for UnityEngine.AudioSource and AudioClip: no sound, but the play state is kept.
// Clips are blank placeholders of length 0.
namespace UnityEngine
{
    public sealed partial class AudioClip : Object
    {
        [SerializeField] float m_Length;

        AudioClip()
        {
        }

        public float length
        {
            get { return m_Length; }
        }
    }

    public sealed partial class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Mute;
        [SerializeField] bool m_Loop;
        [System.NonSerialized] bool m_Playing;
        [System.NonSerialized] bool m_Paused;
        [System.NonSerialized] float m_StartTime;
        [System.NonSerialized] int m_StartFrame;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }

        // Playing from Play until Stop; a non-looping clip ends after its length (a clip of
        // length 0 during the frame it was started).
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused)
                    return false;
                if (m_Loop)
                    return true;
                float length = m_Clip != null ? m_Clip.length : 0f;
                if (length <= 0f)
                    return Time.frameCount == m_StartFrame;
                return Time.time - m_StartTime < length;
            }
        }

        public void Play()
        {
            m_Playing = true;
            m_Paused = false;
            m_StartTime = Time.time;
            m_StartFrame = Time.frameCount;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
        }

        public void Pause()
        {
            if (m_Playing)
                m_Paused = true;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
        }
    }
}
