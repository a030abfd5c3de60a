/*
 * Holds the show-animation pose and timing for a polaroid photo. The start pose comes from the
 * _startPosition child transform and the end pose from this object's own transform, and both are
 * read live each time a property is used. The editor gizmo draws both poses as squares sized by
 * their scales. Validate creates the start child when it is missing.
 */
using UnityEngine;

namespace Puzzles.Polaroid
{
    public class PolaroidPuzzleImageExpandedDimensions : AbstractMonoBehaviour
    {
        [Header("Start")]
        [SerializeField]
        private Transform _startPosition;

        [SerializeField]
        private float _startScale = 1.0f;

        [Header("End")]
        [SerializeField]
        private float _endScale = 1.0f;

        [Header("Animation")]
        [SerializeField]
        private float _showAnimationDelay = 1.0f;

        [SerializeField]
        private float _showAnimationTime = 1.0f;

        [SerializeField]
        private Easing.Type _showAnimationEase = Easing.Type.QuadOut;

        public float ShowAnimationTime { get { return _showAnimationTime; } }
        public float ShowAnimationDelay { get { return _showAnimationDelay; } }
        public Easing.Type ShowAnimationEase { get { return _showAnimationEase; } }

        /// <summary>
        /// Read from the transform at call time, so moving the start child in the scene changes
        /// later show animations without other edits.
        /// </summary>
        public Vector3 StartPosition { get { return _startPosition.position; } }
        public float StartScale { get { return _startScale; } }

        /// <summary>
        /// The end pose is wherever this object itself sits, in world space.
        /// </summary>
        public Vector3 EndPosition { get { return transform.position; } }
        public float EndScale { get { return _endScale; } }

        public Quaternion StartRotation { get { return _startPosition.rotation; } }
        public Quaternion EndRotation { get { return transform.rotation; } }

        #region Editor
        protected virtual void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawLine(transform.position, _startPosition.position);

            // The gizmo matrix is saved here and restored after the block, so later gizmo drawing
            // is not affected.
            Matrix4x4 matrix = Gizmos.matrix;
            {
                Gizmos.matrix = transform.localToWorldMatrix;
                // Draws a flat square with side _endScale in this object's local space; an end
                // scale of 2 gives a 2 by 2 outline.
                Gizmos.DrawWireCube(Vector3.zero, new Vector3(_endScale, _endScale, 0));
                Gizmos.matrix = _startPosition.localToWorldMatrix;
                Gizmos.color = Color.yellow;
                Gizmos.DrawWireCube(Vector3.zero, new Vector3(_startScale, _startScale, 0));
            }
            Gizmos.matrix = matrix;
        }

        public void Validate()
        {
            if (_startPosition == null)
            {
                var go = new GameObject("StartPosition");
                // Parenting with worldPositionStays false places the new child at the parent's
                // local origin, so start and end coincide until the child is moved.
                go.transform.SetParent(this.transform, false);

                _startPosition = go.transform;
            }
        }
        #endregion
    }
}
