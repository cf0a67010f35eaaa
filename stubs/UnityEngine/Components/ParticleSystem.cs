/*
 * Stand-in for Unity's ParticleSystem with its emission and main modules. No particle is drawn:
 * the system keeps whether it emits and its start colour.
 * As in Unity, a module is a handle onto its system: setting a module's property changes the
 * system, even through a copy of the module.
 */
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        internal bool emissionEnabled = true;
        internal Color startColor = Color.white;

        internal ParticleSystem()
        {
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        // Nothing is drawn here.
        public void Emit(int count)
        {
        }

        public struct EmissionModule
        {
            private ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.emissionEnabled; }
                set { system.emissionEnabled = value; }
            }
        }

        public struct MainModule
        {
            private ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxGradient startColor
            {
                get { return new MinMaxGradient(system.startColor); }
                set { system.startColor = value.color; }
            }
        }

        // Only the single-colour mode.
        public struct MinMaxGradient
        {
            internal Color color;

            internal MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }
    }
}
