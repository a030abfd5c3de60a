// Stand-in for UnityEngine.RectTransform and RectTransformUtility (Unity engine): anchors, pivot,
// anchored position and size resolved against the parent's rect, as Unity's layout does; a root
// screen-space canvas in pixels (an overlay, or a camera canvas with no camera) covers the screen.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        private Vector2 _anchoredPosition;

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        internal override void CopyLocalFrom(Transform source)
        {
            base.CopyLocalFrom(source);
            if (!(source is RectTransform rect)) return;
            _anchoredPosition = rect._anchoredPosition;
            anchorMin = rect.anchorMin;
            anchorMax = rect.anchorMax;
            sizeDelta = rect.sizeDelta;
            pivot = rect.pivot;
        }

        private bool IsScreenCanvas
        {
            get
            {
                if (parent is RectTransform) return false;
                var canvas = gameObject.GetComponent<Canvas>();
                return canvas != null && canvas.InScreenPixels;
            }
        }

        // The parent's rect in the parent's local space (a zero rect when the parent lays nothing out).
        private Rect ParentRect
        {
            get { return parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f); }
        }

        private Vector2 AnchorReference
        {
            get
            {
                var p = ParentRect;
                var min = p.min + Vector2.Scale(anchorMin, p.size);
                var max = p.min + Vector2.Scale(anchorMax, p.size);
                return min + Vector2.Scale(max - min, pivot);
            }
        }

        public Vector2 anchoredPosition
        {
            get { return IsScreenCanvas ? (Vector2)_localPosition : _anchoredPosition; }
            set
            {
                if (IsScreenCanvas) return;
                _anchoredPosition = value;
            }
        }

        public override Vector3 localPosition
        {
            get
            {
                if (IsScreenCanvas) return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
                var xy = AnchorReference + _anchoredPosition;
                return new Vector3(xy.x, xy.y, _localPosition.z);
            }
            set
            {
                _localPosition = value;
                _anchoredPosition = (Vector2)value - AnchorReference;
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size;
                if (IsScreenCanvas)
                {
                    size = new Vector2(Screen.width, Screen.height);
                }
                else
                {
                    var p = ParentRect;
                    size = Vector2.Scale(anchorMax - anchorMin, p.size) + sizeDelta;
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get { return _anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                var offset = value - offsetMin;
                sizeDelta -= offset;
                _anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return _anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                var offset = value - offsetMax;
                sizeDelta += offset;
                _anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }
    }

    public static class RectTransformUtility
    {
        // The camera through which a rect is seen: none for a canvas in screen pixels.
        private static Camera EventCamera(RectTransform rect, Camera cam)
        {
            var canvas = rect.GetComponentInParent<Canvas>();
            return canvas == null || canvas.InScreenPixels ? null : cam;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera passed is dropped for a rect under a canvas in screen pixels or under no
            // canvas, unlike Unity, which uses whatever camera it is given and leaves it to the
            // caller to pass null for an overlay.
            cam = EventCamera(rect, cam);
            localPoint = Vector2.zero;
            if (cam == null)
            {
                // With no camera, the screen point is taken straight into the rect's space at z 0.
                // Unity instead casts a ray along the view axis onto the rect's plane, so the two
                // differ only for a tilted rect.
                localPoint = rect.InverseTransformPoint(screenPoint);
                return true;
            }
            var ray = cam.ScreenPointToRay(screenPoint);
            var plane = new Plane(rect.rotation * Vector3.back, rect.position);
            if (!plane.Raycast(ray, out float distance)) return false;
            localPoint = rect.InverseTransformPoint(ray.GetPoint(distance));
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            // Camera.main is used here, where Unity's two-argument overload passes a null camera.
            return RectangleContainsScreenPoint(rect, screenPoint, Camera.main);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local) && rect.rect.Contains(local);
        }
    }
}
