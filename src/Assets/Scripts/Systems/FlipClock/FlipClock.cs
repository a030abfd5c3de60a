using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Systems.FlipClock
{
    /// <summary>
    /// A flip clock of two cards, the hours and the minutes (24-hour, two digits each). It shows a time,
    /// and can count forward, minute by minute, to another.
    /// </summary>
    public class FlipClock : AbstractMonoBehaviour
    {
        #region Constants
        public const int MINUTES_PER_HOUR = 60;
        public const int MINUTES_PER_DAY = 24 * MINUTES_PER_HOUR;
        #endregion

        #region Fields
        [SerializeField]
        private Text _hoursCard;

        [SerializeField]
        private Text _minutesCard;

        private int _totalMinutes;
        private Coroutine _animation;
        #endregion

        #region Properties
        /// <summary>
        /// The time shown, in minutes since midnight; a value out of the day is wrapped into it
        /// </summary>
        public int TotalMinutes
        {
            get { return _totalMinutes; }
            set
            {
                // Wraps first, then formats. For example, 1500 becomes 60 and shows "01" "00", and
                // -30 becomes 1410 and shows "23" "30".
                _totalMinutes = Wrap(value);
                _hoursCard.text = (_totalMinutes / MINUTES_PER_HOUR).ToString("00");
                _minutesCard.text = (_totalMinutes % MINUTES_PER_HOUR).ToString("00");
            }
        }
        #endregion

        #region Unity Events
        protected override void Awake()
        {
            base.Awake();
            // Pushes the starting value onto the cards, so they never show the text they were
            // authored with.
            TotalMinutes = _totalMinutes;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// No range check: 25:00 gives 1500, which the setter shows as 01:00.
        /// </summary>
        public static int HourAndMinuteToTotalMinutes(int hour, int minute)
        {
            return hour * MINUTES_PER_HOUR + minute;
        }

        /// <summary>
        /// Shows the time at once, stopping any count
        /// </summary>
        public void SetTime(int hour, int minute)
        {
            StopAnimation();
            TotalMinutes = HourAndMinuteToTotalMinutes(hour, minute);
        }

        /// <summary>
        /// After the delay (seconds), counts forward minute by minute from the time shown to the given time
        /// (minutes since midnight) in the duration (seconds); the count's pace follows the ease
        /// </summary>
        public void AnimateTo(int totalMinutes, float duration, float delay, Easing.Type ease)
        {
            StopAnimation();
            _animation = StartCoroutine(coroutine_AnimateTo(totalMinutes, duration, delay, ease));
        }
        #endregion

        #region Private Methods
        private static int Wrap(int totalMinutes)
        {
            // The double modulo is needed because C# % keeps the dividend's sign: -30 % 1440 is
            // -30, plus 1440 is 1410, and 1410 % 1440 is 1410.
            return ((totalMinutes % MINUTES_PER_DAY) + MINUTES_PER_DAY) % MINUTES_PER_DAY;
        }

        private void StopAnimation()
        {
            if (_animation != null)
            {
                StopCoroutine(_animation);
                _animation = null;
            }
        }
        #endregion

        #region Coroutines
        private IEnumerator coroutine_AnimateTo(int totalMinutes, float duration, float delay, Easing.Type ease)
        {
            // The delay and the count both advance by LocalDeltaTime.
            for (float waited = 0f; waited < delay; waited += LocalDeltaTime)
            {
                yield return null;
            }

            // A clock only goes forward: to an earlier time of day is to that time the next day.
            int start = _totalMinutes;
            // For example, from 23:00 (1380) to 01:00 (60), Wrap(-1320) gives 120 minutes forward.
            // The same time gives 0, so the clock does not move.
            int minutes = Wrap(totalMinutes - start);
            for (float time = 0f; time < duration; time += LocalDeltaTime)
            {
                // Floor shows a minute only once it is reached. start plus the eased value may
                // pass midnight, and the setter wraps it.
                TotalMinutes = start + Mathf.FloorToInt(Easing.Ease(ease, 0f, minutes, time / duration));
                yield return null;
            }

            // Always lands exactly on the target, even when the last eased frame fell short or a
            // zero duration skipped the loop.
            TotalMinutes = start + minutes;
            // Cleared so a later StopAnimation does not stop a finished coroutine.
            _animation = null;
        }
        #endregion
    }
}
