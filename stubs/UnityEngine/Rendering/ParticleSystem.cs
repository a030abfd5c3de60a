// Stand-in for UnityEngine.ParticleSystem (Unity engine): play state, simulated time and the main
// module's settings; no particle is made or drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private float _duration = 5f;
        private bool _loop = true;
        private MinMaxCurve _startLifetime = new MinMaxCurve(5f);
        private bool _playing;
        private bool _paused;

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        /// <summary>The main module: a view onto its system's settings, as in Unity.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public float duration
            {
                get { return _system._duration; }
                set { _system._duration = value; }
            }

            public bool loop
            {
                get { return _system._loop; }
                set { _system._loop = value; }
            }

            public MinMaxCurve startLifetime
            {
                get { return _system._startLifetime; }
                set { _system._startLifetime = value; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public bool useAutoRandomSeed { get; set; } = true;
        public uint randomSeed { get; set; }

        /// <summary>Seconds into the system's cycle, as last simulated.</summary>
        public float time { get; set; }

        public bool isPlaying
        {
            get { return _playing && !_paused; }
        }

        public void Play()
        {
            _playing = true;
            _paused = false;
        }

        public void Pause()
        {
            _paused = true;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            time = 0f;
        }

        /// <summary>Moves the system t seconds on (from its start when restart is set) and leaves it paused.</summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
            float at = (restart ? 0f : time) + t;
            time = _loop && _duration > 0f ? Mathf.Repeat(at, _duration) : Mathf.Min(at, _duration);
            _playing = true;
            _paused = true;
        }
    }
}
