/*
 * Base for puzzles built from AbstractTuner children. OnPuzzleStart collects the tuners and starts
 * each one. While running, each call to UpdateTuners pushes every tuner's value to its behaviours
 * and, when no touch is held, checks the solution. The puzzle is solved only when all tuners match
 * and the player has let go. OnPuzzleComplete stops the updates and ends each tuner.
 */
using System;
using UnityEngine;

namespace Puzzles.Tuning {
    public abstract class AbstractTuningPuzzle : AbstractPuzzle {
        [NonSerialized]
        public AbstractTuner[] tuners;
        private bool _isRunning;

        /// <summary>
        /// Also gathers tuners when the component is reset.
        /// </summary>
        protected override void Reset() {
            base.Reset();
            FetchTuners();
        }

        private void CheckSolution() {
            // With no tuners the puzzle is never solved here.
            if (tuners.Length == 0) {
                return;
            }

            foreach (var tuner in tuners) {
                if (!tuner.IsWithinSolution) {
                    return;
                }
            }
            if (!TouchInputManager.Instance.IsTouching) {
                _isSolved = true;
            }
            return;
        }

        protected void FetchTuners() {
            tuners = GetComponentsInChildren<AbstractTuner>();
        }

        protected virtual void UpdateTuner(AbstractTuner tuner) {
            // Tuners are not updated before OnPuzzleStart or after OnPuzzleComplete.
            if (!_isRunning) {
                return;
            }
            tuner.LevelUpdate();
            // Pressing S while running moves each updated tuner to its first solution.
            if (Input.GetKeyDown(KeyCode.S)) {
                tuner.Solve();
            }
        }
        public virtual void UpdateTuners() {
            // The explicit VisualTuner loop type casts each element, so every tuner in the array
            // must be a VisualTuner.
            foreach (VisualTuner tuner in tuners) {
                UpdateTuner(tuner);
            }
            if (!_isSolved && !TouchInputManager.Instance.IsTouching) {
                CheckSolution();
            }
        }

        public virtual void ValidateMaterials() {

        }

        protected override void OnPuzzleStart() {
            base.OnPuzzleStart();
            _isRunning = true;
            FetchTuners();
            foreach (var tuner in tuners) {
                tuner.OnPuzzleStart();
            }
        }

        protected override void OnPuzzleComplete() {
            base.OnPuzzleComplete();
            _isRunning = false;
            foreach (var tuner in tuners) {
                tuner.OnPuzzleComplete();
            }
        }
    }
}
