/*
 * Applies a timeline panel's state: fade goes straight to the CanvasGroup alpha, and t spreads the
 * two optional side images outward from where they stood at Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Levels.Memories
{
    /// <summary>
    /// Fades the frame and moves the side figures apart as the timeline progresses.
    /// </summary>
    public class MemoriesLevelTimelineBehaviourFrame1 : AbstractMemoriesLevelTimelineBehaviour
    {
        [SerializeField] private Image _leftFriend;
        [SerializeField] private Image _rightFriend;
        [SerializeField] private float _distance;

        private float _leftFriendPosition;
        private float _rightFriendPosition;

        protected override void Start()
        {
            base.Start();

            // Start positions are recorded once, so the spread is measured from the scene layout;
            // a missing image is skipped here and in Set.
            if (_leftFriend != null) 
                _leftFriendPosition = _leftFriend.transform.localPosition.x;

            if (_rightFriend != null)
                _rightFriendPosition = _rightFriend.transform.localPosition.x;
        }

        public override void Set(float t, float fade)
        {
            CanvasGroup.alpha = fade;
            
            // The left image moves by −_distance and the right by +_distance: from 0 with
            // _distance 40 and t 0.5, values of −20 and 20 are passed.
            if (_leftFriend != null) 
                _leftFriend.transform.SetLocalPosition(Mathf.Lerp(_leftFriendPosition, _leftFriendPosition - _distance, t));
            
            if (_rightFriend != null)
                _rightFriend.transform.SetLocalPosition(Mathf.Lerp(_rightFriendPosition, _rightFriendPosition + _distance, t));
        }
    }
}
