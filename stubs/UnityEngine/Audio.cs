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
        [SerializeField] bool m_Loop;
        [System.NonSerialized] bool m_Playing;
        [System.NonSerialized] bool m_Paused;
        [System.NonSerialized] float m_StartTime;
        [System.NonSerialized] int m_StartFrame;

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
    }
}
