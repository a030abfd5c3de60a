/*
 * A tuner holds a 0..1 value and is solved when that value lies strictly within solutionThreshold
 * of any entry in solutionValues. Awake collects the AbstractTunerBehaviour components on the same
 * object. The puzzle then calls OnPuzzleStart, LevelUpdate on each frame it runs, and
 * OnPuzzleComplete, and the tuner passes its value or the matching call to every behaviour. Start
 * sets the value to initialValue and subscribes to the level's reset event, which restores that
 * value and re-enables the tuner; OnDestroy unsubscribes.
 */
using UnityEngine;

namespace Puzzles.Tuning {
    public class AbstractTuner : AbstractMonoBehaviour {
        [Header("Abstract Slider value")]
        [Range(0, 1)]
        public float initialValue = 0f;

        private AbstractTunerBehaviour[] _behaviours;
        private float _value;

        [Range(0, 0.5f)]
        public float solutionThreshold = 0.1f;
        public float[] solutionValues = defaultSolution;

        private static readonly float[] defaultSolution = { 0f, 1f };

        public float Value {
            get {
                return _value;
            }
            protected set {
                _value = value;
            }
        }

        public virtual bool IsWithinSolution {
            get {
                // Solved whenever GetSolution finds any match.
                return GetSolution != null;
            }
        }
        public float? GetSolution {
            get {
                foreach (var solution in solutionValues) {
                    // Bounds are strict. With threshold 0.1 and {0, 1}: 0.95 matches 1, 0.9
                    // matches nothing, 0.5 matches nothing. The first match in array order wins.
                    if (_value > solution - solutionThreshold && _value < solution + solutionThreshold) {
                        return solution;
                    }
                }
                return null;
            }
        }

        /// <summary>Mono.Behaviour: Awake</summary>
        protected override void Awake() {
            base.Awake();
            _behaviours = GetComponents<AbstractTunerBehaviour>();
        }

        /// <summary>Mono.Behaviour: Start</summary>
        protected override void Start() {
            base.Start();
            // Needs a current level when Start runs.
            LevelManager.CurrentLevel.OnLevelResetEvent += LevelReset;
            Debug.LogError("This is not broken, after the removal of OnLevelComplete");
            Value = initialValue;
            // Only a warning; the value is kept.
            if (IsWithinSolution) {
                Debug.LogWarning($"Slider begins in solution state!", this);
            }
        }
        protected override void OnDestroy() {
            base.OnDestroy();
            // The level may already be gone when this tuner is destroyed.
            if (LevelManager.CurrentLevel != null) {
                LevelManager.CurrentLevel.OnLevelResetEvent -= LevelReset;
                Debug.LogError("This is not broken, after the removal of OnLevelComplete");
            }
        }

        /// <summary>On complete level behaviour.</summary>
        /// <param name="level">Level completed.</param>
        protected virtual void LevelComplete(AbstractLevel level) {
            Debug.Log("Completing level.");
            enabled = false;
        }

        /// <summary>On level reset behaviour.</summary>
        /// <param name="level">Level reset.</param>
        protected virtual void LevelReset(AbstractLevel level) {
            // Also re-enables a tuner that LevelComplete switched off.
            Value = initialValue;
            enabled = true;
        }

        /// <summary>Passes the tuner's current value to the linked behaviours.</summary>
        public virtual void LevelUpdate() {
            // Behaviours are collected in Awake; destroyed entries are skipped.
            if (_behaviours != null) {
                foreach (var behaviour in _behaviours) {
                    if (behaviour != null) {
                        behaviour.OnUpdate(_value);
                    }
                }
            }
        }
        /// <summary>Moves tuner to first solution.</summary>
        public void Solve() {
            // Needs at least one entry in solutionValues.
            Value = solutionValues[0];
        }

        public void OnPuzzleStart() {
            if (_behaviours != null) {
                foreach (var behaviour in _behaviours) {
                    if (behaviour != null) {
                        // Behaviours start from initialValue, not from the current Value.
                        behaviour.OnPuzzleStart(initialValue);
                    }
                }
            }
        }
        public void OnPuzzleComplete() {
            if (_behaviours != null) {
                foreach (var behaviour in _behaviours) {
                    if (behaviour != null) {
                        behaviour.OnPuzzleEnd();
                    }
                }
            }
        }

    }
}
