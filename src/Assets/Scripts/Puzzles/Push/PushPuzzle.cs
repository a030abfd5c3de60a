/*
 * A button-mashing puzzle in which each tap adds 0.1 to a target progress that drains at 0.2 per
 * second. A smoothed copy of that target moves the character between the start and end markers.
 * The puzzle counts as solved when the target reaches 1 on a tap. The button stays invisible and
 * unclickable from Start until OnPuzzleStart shows it, and OnPuzzleComplete hides it again and
 * plays the character's exit.
 */
using UnityEngine;

namespace Puzzles.Push
{
    public class PushPuzzle : AbstractPuzzle
    {
        #region Definitions

        /// <summary>
        /// Lerp factor per second; at 60 fps each frame closes 10/60, about 17 percent, of the gap
        /// between current and target.
        /// </summary>
        private const float SMOOTHING = 10;

        /// <summary>
        /// Ten taps with no decay would take the target from 0 to 1.
        /// </summary>
        private const float PRESS_AMOUNT = 0.1f;

        /// <summary>
        /// Draining 0.2 per second against 0.1 per tap means the player must tap faster than twice
        /// a second to make progress.
        /// </summary>
        private const float DECLINE_SPEED = 0.2f;
        #endregion

        #region Object references

        [Header("Object references")]
        [SerializeField]
        private Transform _character = null;

        [SerializeField]
        private UISimpleButton _button = null;
        #endregion

        #region Position references

        [Header("Position references")]
        [SerializeField]
        private Transform _characterStart = null;

        [SerializeField]
        private Transform _characterEnd = null;
        #endregion

        #region Inputs
        private float _targetPosition;
        #endregion

        #region Movement
        private float _currentPosition;
        #endregion

        #region Misc
        private SpriteRenderer _buttonSprite;

        private Collider2D _buttonCollider;
        #endregion

        #region Mono

        protected override void Start()
        {
            // Always set base variables first in Start
            base.Start();

            _buttonSprite = _button.GetComponent<SpriteRenderer>();
            _buttonCollider = _button.GetComponent<Collider2D>();

            // The handler is attached once here; OnPuzzleStart only enables the collider.
            _button.OnDownEvent += OnButtonPress;

            // Hidden and without a collider, the button cannot be pressed before the puzzle
            // starts.
            SetButtonAlpha(0);
            _buttonCollider.enabled = false;
        }

        protected override void Update()
        {
            base.Update();
            // Once solved, Update stops writing the position so the completion tween controls the
            // character.
            if (_isSolved)
                return;

            _targetPosition -= DECLINE_SPEED * Time.deltaTime;
            // Clamping keeps the target in [0, 1], so idling can never drive progress below the
            // start marker.
            _targetPosition = Mathf.Clamp01(_targetPosition);

            // Exponential smoothing: the character eases towards the target instead of jumping by
            // 0.1 per tap.
            _currentPosition = Mathf.Lerp(_currentPosition, _targetPosition, Time.deltaTime * SMOOTHING);

            _character.transform.position = Vector3.Lerp(_characterStart.position, _characterEnd.position, _currentPosition);
        }
        #endregion

        private void OnButtonPress ()
        {
            _targetPosition += PRESS_AMOUNT;
            HapticFeedback.Trigger(HapticFeedbackPattern.ImpactMedium);

            // Checked on the tap before Update clamps, so a tap taking 0.95 to 1.05 solves the
            // puzzle.
            if (_targetPosition >= 1)
                _isSolved = true;
        }

        private void SetButtonAlpha (float alpha)
        {
            _buttonSprite.color = _buttonSprite.color.ToAlpha(alpha);
        }

        private void CharacterEndAnimation (float value)
        {
            // LerpUnclamped lets BackIn's dip below 0 pull the character briefly back past the end
            // marker before it slides 0.5 units right.
            _character.transform.position = Vector3.LerpUnclamped(_characterEnd.position, _characterEnd.position + Vector3.right * 0.5f, value);
        }

        protected override void OnPuzzleComplete()
        {
            base.OnPuzzleComplete();

            // The exit slide (1 s) and the button fade (0.5 s) start together, and the collider is
            // disabled at once, not when the fade ends.
            Easing.TweenValue(0, 1, 1, Easing.Type.BackIn, CharacterEndAnimation);
            Easing.TweenValue(1, 0, 0.5f, Easing.Type.Linear, SetButtonAlpha);
            _buttonCollider.enabled = false;
        }

        protected override void OnPuzzleStart()
        {
            base.OnPuzzleStart();

            _buttonCollider.enabled = true;

            SetButtonAlpha(1);
            // The button rises 0.5 units into its current position over one second.
            Easing.TweenPosition(_button.transform, _button.transform.position + Vector3.down * 0.5f, _button.transform.position, 1, Easing.Type.QuadOut);
        }
    }
}
