/*
 * Maps this object's height inside the camera's view to a 0 to 1 value and passes it to OnScroll.
 * It does this only on frames where the camera's y has moved by more than EPSILON. Subclasses
 * override OnScroll to react.
 */
using UnityEngine;
using System;

namespace Levels.End
{
    public class AbstractEndLevelScrollBehaviour : AbstractMonoBehaviour
    {
		private const float EPSILON = 0.00001f;

        private float _previousY;

        [SerializeField, Range(0, 1)]
        private float _domainBoundTop = 1f;
        [SerializeField, Range(0, 1)]
        private float _domainBoundBottom = 1f;

        protected virtual void OnScroll(float t)
        {

        }

        protected override void Update()
        {
            base.Update();

            var currentY = LevelCamera.Instance.transform.position.y;

			// _previousY starts at 0, so no call happens while the camera stays at y 0.
			if (Math.Abs(_previousY - currentY) > EPSILON)
			{
                var size = LevelCamera.Instance.CurrentRegion.Bounds.extents.y;
                // The range is the camera y minus extent times the top bound, up to the camera y
                // plus extent times the bottom bound. For example, with the camera at 10, an
                // extent of 5 and both bounds at 1, the range is 5 to 15; an object at 12.5 gives
                // 0.75, and InverseLerp clamps anything outside to 0 or 1.
                var t = Mathf.InverseLerp((currentY - (size * _domainBoundTop)), ((size * _domainBoundBottom) + currentY), transform.position.y);
                OnScroll(t);
                _previousY = currentY;
            }
        }
    }
}
