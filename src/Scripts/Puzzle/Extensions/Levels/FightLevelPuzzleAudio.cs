/*
 * Plays FMOD sound emitters in response to jigsaw puzzle events. Awake attaches handlers to the
 * pieces and puzzles in three serialized arrays. SubscribePuzzle and SubscribeAIPuzzle wire
 * further puzzles the same way. Each handler plays a single emitter and does nothing when that
 * emitter is unassigned. Solve and merge share the merge emitter, and both kinds of completion
 * share the complete emitter. Subscriptions are never removed here, so a puzzle wired twice plays
 * each of its sounds twice per event.
 */
using UnityEngine;

namespace Levels.Fight
{
    public class FightLevelPuzzleAudio : AbstractMonoBehaviour
    {
        /// <summary>
        /// Any emitter may be left empty in the inspector, because every handler checks for null
        /// before calling Play.
        /// </summary>
        [SerializeField] private FMODUnity.StudioEventEmitter _pickUp;
        [SerializeField] private FMODUnity.StudioEventEmitter _putDown;
        [SerializeField] private FMODUnity.StudioEventEmitter _merge;
        [SerializeField] private FMODUnity.StudioEventEmitter _complete;

        /// <summary>
        /// Player puzzles get completion, solve, pick-up, put-down and merge sounds.
        /// </summary>
        [SerializeField] private Puzzles.Jigsaw.JigsawPuzzle[] _puzzles;
        /// <summary>
        /// AI puzzles get completion, solve, pick-up and put-down sounds, but no merge sound.
        /// </summary>
        [SerializeField] private Puzzles.AIJigsaw.AIJigsawPuzzle[] _aiPuzzles;
        /// <summary>
        /// Final puzzles get only merge, pick-up and put-down sounds, so solving or completing them
        /// makes no sound from this component.
        /// </summary>
        [SerializeField] private Puzzles.Jigsaw.JigsawPuzzle[] _finalPuzzles;

        /// <summary>
        /// Handlers go onto the pieces that Pieces returns when Awake runs.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            foreach (Puzzles.Jigsaw.JigsawPuzzle puzzle in _puzzles)
            {
                puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;

                foreach (Puzzles.Jigsaw.JigsawPuzzlePiece piece in puzzle.Pieces)
                {
                    piece.OnPieceSolve += OnSolve;
                    piece.OnPiecePickUp += OnPickUp;
                    piece.OnPiecePutDown += OnPutDown;
                    piece.OnPieceMerge += OnMerge;
                }
            }

            foreach (Puzzles.AIJigsaw.AIJigsawPuzzle puzzle in _aiPuzzles)
            {
                puzzle.OnPuzzleCompleteEvent += OnAIPuzzleComplete;

                foreach (Puzzles.AIJigsaw.AIJigsawPuzzlePiece piece in puzzle.Pieces)
                {
                    piece.OnPieceSolve += OnAISolve;
                    piece.OnPiecePickUp += OnAIPickUp;
                    piece.OnPiecePutDown += OnAIPutDown;
                }
            }

            foreach (Puzzles.Jigsaw.JigsawPuzzle puzzle in _finalPuzzles)
            {
                foreach (Puzzles.Jigsaw.JigsawPuzzlePiece piece in puzzle.Pieces)
                {
                    piece.OnPieceMerge += OnMerge;
                    piece.OnPiecePickUp += OnPickUp;
                    piece.OnPiecePutDown += OnPutDown;
                }
            }
        }

        /// <summary>
        /// Gives a player puzzle the same wiring as a _puzzles entry in Awake, so passing a puzzle
        /// that is already in that array doubles its sounds.
        /// </summary>
        public void SubscribePuzzle(Puzzles.Jigsaw.JigsawPuzzle puzzle)
        {
            puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;

            foreach (Puzzles.Jigsaw.JigsawPuzzlePiece piece in puzzle.Pieces)
            {
                piece.OnPieceSolve += OnSolve;
                piece.OnPiecePickUp += OnPickUp;
                piece.OnPiecePutDown += OnPutDown;
                piece.OnPieceMerge += OnMerge;
            }
        }

        /// <summary>
        /// Gives an AI puzzle the same wiring as an _aiPuzzles entry in Awake, without a merge
        /// handler.
        /// </summary>
        public void SubscribeAIPuzzle(Puzzles.AIJigsaw.AIJigsawPuzzle puzzle)
        {
            puzzle.OnPuzzleCompleteEvent += OnAIPuzzleComplete;

            foreach (Puzzles.AIJigsaw.AIJigsawPuzzlePiece piece in puzzle.Pieces)
            {
                piece.OnPieceSolve += OnAISolve;
                piece.OnPiecePickUp += OnAIPickUp;
                piece.OnPiecePutDown += OnAIPutDown;
            }
        }

        private void OnPuzzleComplete(AbstractPuzzle puzzle)
        {
            if (_complete != null)
            {
                _complete.Play();
            }
        }

        private void OnAIPuzzleComplete(Puzzles.AIJigsaw.AIJigsawPuzzle puzzle)
        {
            if (_complete != null)
            {
                _complete.Play();
            }
        }

        private void OnPickUp(Puzzles.Jigsaw.JigsawPuzzlePiece piece)
        {
            if (_pickUp != null)
            {
                _pickUp.Play();
            }
        }

        private void OnPutDown(Puzzles.Jigsaw.JigsawPuzzlePiece piece)
        {
            if (_putDown != null)
            {
                _putDown.Play();
            }
        }

        /// <summary>
        /// Both pieces are ignored, and one sound plays per merge event.
        /// </summary>
        private void OnMerge(Puzzles.Jigsaw.JigsawPuzzlePiece parent, Puzzles.Jigsaw.JigsawPuzzlePiece child)
        {
            if (_merge != null)
            {
                _merge.Play();
            }
        }

        /// <summary>
        /// Solving a piece reuses the merge emitter rather than having a sound of its own.
        /// </summary>
        private void OnSolve(Puzzles.Jigsaw.JigsawPuzzlePiece piece)
        {
            if (_merge != null)
            {
                _merge.Play();
            }
        }

        private void OnAIPickUp(Puzzles.AIJigsaw.AIJigsawPuzzlePiece piece)
        {
            if (_pickUp != null)
            {
                _pickUp.Play();
            }
        }

        private void OnAIPutDown(Puzzles.AIJigsaw.AIJigsawPuzzlePiece piece)
        {
            if (_putDown != null)
            {
                _putDown.Play();
            }
        }

        private void OnAISolve(Puzzles.AIJigsaw.AIJigsawPuzzlePiece piece)
        {
            if (_merge != null)
            {
                _merge.Play();
            }
        }
    }
}
