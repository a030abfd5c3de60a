/*
 * Adds to the clock level animation a music progress value that is serialized, hidden from the
 * inspector and readable only.
 */
using FMODUnity;
using UnityEngine;

namespace Levels.Clock
{
    public class ClockLevelSceneAnimation : AbstractClockLevelAnimation
    {
        [SerializeField]
        private StudioEventEmitter _backgroundMusic;

        [HideInInspector]
        [SerializeField]
        private float _musicProgress;
        public float MusicProgress { get { return _musicProgress; } }
    }
}
