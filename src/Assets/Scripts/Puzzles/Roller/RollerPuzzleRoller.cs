/*
 * Builds a vertical scroll view on its own GameObject in Awake. It makes sure a RectTransform and
 * a CanvasGroup exist and replaces any existing ScrollRect with a new vertical, unrestricted one.
 * The new ScrollRect's content is a fresh child anchored across the bottom edge. Setup then moves
 * the whole roller under a given parent while keeping its local layout.
 */
using UnityEngine;
using UnityEngine.UI;
using RektTransform;

namespace Puzzles.Roller
{
    public class RollerPuzzleRoller : AbstractMonoBehaviour
    {
        private ScrollRect _scrollRect;
        private CanvasGroup _canvasGroup;
        private RectTransform _rectTransform;

        public RectTransform RectTransform
        {
            get { return _rectTransform; }
        }

        protected override void Awake()
        {
            base.Awake();

            _rectTransform = GetComponent<RectTransform>();
            if (_rectTransform == null)
            {
                // Adding a RectTransform to a plain GameObject replaces its Transform, which lets
                // a roller created with new GameObject work inside a canvas.
                _rectTransform = gameObject.AddComponent<RectTransform>();
            }
            _canvasGroup = GetComponent<CanvasGroup>();
            if (_canvasGroup == null)
            {
                _canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }

            _scrollRect = GetComponent<ScrollRect>();
            if (_scrollRect != null)
            {
                Debug.LogWarning("[RollerPuzzleRoller] Sets up its own ScrollRect. Destroying current ScrollRect");
                // DestroyImmediate removes the old component right away, so the new one can be
                // added on this object in the same Awake.
                DestroyImmediate(_scrollRect);
            }

            _scrollRect = gameObject.AddComponent<ScrollRect>();
            _scrollRect.vertical = true;
            _scrollRect.horizontal = false;
            // Unrestricted movement means the view neither springs back nor clamps at the
            // content's edges.
            _scrollRect.movementType = ScrollRect.MovementType.Unrestricted;

            _scrollRect.content = new GameObject("[Roller Content]").AddComponent<RectTransform>();
            _scrollRect.content.transform.SetParent(this.transform, false);
            // Anchors from (0,0) to (1,0) with zero offsets stretch the content across the full
            // width at the bottom edge, with zero height.
            _scrollRect.content.SetAnchors(new RektTransform.MinMax(new Vector2(0,0), new Vector2(1, 0)));
            _scrollRect.content.SetOffsets(new RektTransform.MinMax(Vector2.zero, Vector2.zero));
        }

        public void Setup(Transform parent, Vector2 size)
        {
            // worldPositionStays false keeps the local position, rotation and scale instead of
            // preserving the world pose.
            RectTransform.SetParent(parent, false);
        }
    }
}
