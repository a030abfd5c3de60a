/*
 * Tracks progress along a stream of notes: each NoteTapped call pushes _targetPosition forward by
 * _distancePerNote, and Update flags the puzzle solved once _currentPosition reaches
 * _endPuzzleThreshold. With the defaults of 1 and 25, it takes 25 taps to bring the target to the
 * threshold.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Puzzles.NoteStream
{
    public class NoteStreamPuzzle: AbstractPuzzle
    {
        [SerializeField]
        internal List<NoteStreamPuzzleNote> _notes   = null;
        [SerializeField]
        private float _distancePerNote               = 1;
        [SerializeField]
        private float _endPuzzleThreshold            = 25.0f;

        [SerializeField, HideInInspector]
        internal Transform _notesParent              = null;

        internal float _moveDistance                 = 0;
        internal float _targetPosition               = 0;
        internal float _currentPosition              = 0;
        internal bool _hasStarted                    = false;

        internal void NoteTapped()
        {
            _targetPosition                          += _distancePerNote;
        }

        protected override void Update()
        {
            base.Update();

            // The _isSolved guard makes this a one-way latch that is set only once.
            if (!_isSolved && _currentPosition >= _endPuzzleThreshold)
            {
                _isSolved                            = true;
            }
        }
    }
}
