// Stand-in for UnityEngine.ParticleSystem: the main module's settings held as state; no particle is emitted.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private Color startColor = Color.white;

        public MainModule main => new MainModule(this);

        public void Play() { }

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
