// Stand-in for UnityEngine.Camera and Canvas (Unity engine): perspective and orthographic
// projections between world and screen both ways, Camera.main; a canvas's render mode, a screen-space
// camera canvas laid out before its camera each frame.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (var go in EngineHost.LiveObjects())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    var camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled) return camera;
                }
                return null;
            }
        }

        public int pixelWidth
        {
            get { return targetTexture != null ? targetTexture.width : Screen.width; }
        }

        public int pixelHeight
        {
            get { return targetTexture != null ? targetTexture.height : Screen.height; }
        }

        public float aspect
        {
            get { return (float)pixelWidth / pixelHeight; }
        }

        // Half the view's height and width at one unit in front (perspective) or in all (orthographic).
        private Vector2 HalfExtents
        {
            get
            {
                float halfHeight = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                return new Vector2(halfHeight * aspect, halfHeight);
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var half = HalfExtents;
            float scale = orthographic ? 1f : local.z;
            float nx = scale == 0f ? 0f : local.x / (half.x * scale);
            float ny = scale == 0f ? 0f : local.y / (half.y * scale);
            return new Vector3((nx * 0.5f + 0.5f) * pixelWidth, (ny * 0.5f + 0.5f) * pixelHeight, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var half = HalfExtents;
            float scale = orthographic ? 1f : position.z;
            float nx = position.x / pixelWidth * 2f - 1f;
            float ny = position.y / pixelHeight * 2f - 1f;
            var local = new Vector3(nx * half.x * scale, ny * half.y * scale, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            var direction = orthographic ? transform.forward : near - transform.position;
            return new Ray(near, direction);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public int sortingOrder;
        public float planeDistance = 100f;

        // Whether the canvas lies in screen pixels: an overlay, or a screen-space camera canvas with no camera (drawn as an overlay).
        internal bool InScreenPixels
        {
            get { return renderMode == RenderMode.ScreenSpaceOverlay || renderMode == RenderMode.ScreenSpaceCamera && worldCamera == null; }
        }

        // Before the cameras render, each root screen-space camera canvas stands before its camera at its plane
        // distance, facing it, the screen's pixels spanning the camera's view.
        internal static void PlaceBeforeCameras()
        {
            foreach (var canvas in FindObjectsOfType<Canvas>())
            {
                var parent = canvas.transform.parent;
                if (canvas.renderMode != RenderMode.ScreenSpaceCamera || canvas.worldCamera == null || parent != null && parent.GetComponentInParent<Canvas>() != null) continue;
                var cam = canvas.worldCamera;
                float halfHeight = cam.orthographic ? cam.orthographicSize : canvas.planeDistance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
                var rect = (RectTransform)canvas.transform;
                rect.position = cam.transform.position + cam.transform.forward * canvas.planeDistance;
                rect.rotation = cam.transform.rotation;
                float scale = 2f * halfHeight / cam.pixelHeight;
                var parentScale = parent == null ? Vector3.one : parent.lossyScale;
                rect.localScale = new Vector3(scale / parentScale.x, scale / parentScale.y, scale / parentScale.z);
                rect.sizeDelta = new Vector2(cam.pixelWidth, cam.pixelHeight);
            }
        }
    }
}
