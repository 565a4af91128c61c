// Stand-in for UnityEngine.ParticleSystem (no particles: play, stop and the main module's settings
// change nothing) and ParticleSystemRenderer.
namespace UnityEngine
{
    public sealed partial class ParticleSystem : Component
    {
        /// <summary>
        /// Keeps nothing: unlike Unity, the main module's setters drop their values, and Play and
        /// Stop emit nothing.
        /// </summary>
        public MainModule main
        {
            get { return new MainModule(); }
        }

        public void Play(bool withChildren = true) { }

        public void Stop(bool withChildren = true) { }

        public partial struct MainModule
        {
            public float duration { set { } }
            public MinMaxCurve startLifetime { set { } }
            public MinMaxGradient startColor { get { return new MinMaxGradient(); } set { } }
        }

        public partial struct MinMaxCurve
        {
            public MinMaxCurve(float min, float max) { }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(); }
        }

        public partial struct MinMaxGradient
        {
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(); }
        }
    }

    public sealed partial class ParticleSystemRenderer : Renderer
    {
    }
}
