// Stand-in for UnityEngine.AudioSource: no sound, but the play state is kept. No source has a
// clip, so a sound plays only during the frame it was started.
namespace UnityEngine
{
    public sealed partial class AudioSource : Behaviour
    {
        [System.NonSerialized] bool m_Playing;
        [System.NonSerialized] int m_StartFrame;

        public bool isPlaying
        {
            get { return m_Playing && Time.frameCount == m_StartFrame; }
        }

        public void Play()
        {
            m_Playing = true;
            m_StartFrame = Time.frameCount;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }
}
