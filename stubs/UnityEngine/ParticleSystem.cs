// Stand-in for UnityEngine.ParticleSystem: Play/Stop and the main module's settings held as state; no particles.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private Color startColor = Color.white;

        public bool isPlaying { get; private set; }

        public MainModule main => new MainModule(this);

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        // Like Unity's, a copy of the module writes through to its system.
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public MinMaxGradient startColor
            {
                get => new MinMaxGradient(system.startColor);
                set => system.startColor = value.color;
            }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color) { this.color = color; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }
}
