// Stand-in for UnityEngine.EventSystems' UIBehaviour and raycasters (Unity engine): PhysicsRaycaster
// casts its camera's ray at the 3D colliders, Physics2DRaycaster at the 2D colliders (each met in its
// own z plane), both keeping the objects whose layer is in the event mask.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract Camera eventCamera { get; }

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }

    [RequireComponent(typeof(Camera))]
    public class PhysicsRaycaster : BaseRaycaster
    {
        [SerializeField] protected LayerMask m_EventMask = -1;

        public override Camera eventCamera
        {
            get { return GetComponent<Camera>(); }
        }

        public LayerMask eventMask
        {
            get { return m_EventMask; }
            set { m_EventMask = value; }
        }

        protected bool InMask(GameObject go)
        {
            return (m_EventMask.value & (1 << go.layer)) != 0;
        }

        // The camera's ray through the pointer and how far it reaches; false when the pointer is off the camera's view.
        protected bool ComputeRayAndDistance(PointerEventData eventData, out Ray ray, out float distanceToClipPlane)
        {
            ray = new Ray();
            distanceToClipPlane = 0f;
            var cam = eventCamera;
            var p = eventData.position;
            // This stub checks the pointer against 0 to pixelWidth and pixelHeight, so a camera
            // whose viewport is offset is treated as starting at the screen corner; Unity's tests
            // the camera's pixelRect.
            if (cam == null || p.x < 0f || p.y < 0f || p.x > cam.pixelWidth || p.y > cam.pixelHeight) return false;
            ray = cam.ScreenPointToRay(p);
            float z = ray.direction.z;
            distanceToClipPlane = Mathf.Approximately(z, 0f) ? float.PositiveInfinity : Mathf.Abs((cam.farClipPlane - cam.nearClipPlane) / z);
            return true;
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            if (!ComputeRayAndDistance(eventData, out var ray, out float maxDistance)) return;
            var hits = new List<RaycastHit>();
            foreach (var collider in FindObjectsOfType<Collider>())
            {
                // Only the event mask filters colliders in this stub; Unity's raycasters keep just
                // the layers that are in both the event mask and the camera's culling mask.
                if (collider.enabled && InMask(collider.gameObject) && collider.Raycast(ray, out var hit, maxDistance)) hits.Add(hit);
            }
            foreach (var hit in hits.OrderBy(h => h.distance))
            {
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = hit.collider.gameObject,
                    module = this,
                    distance = hit.distance,
                    worldPosition = hit.point,
                    worldNormal = hit.normal,
                    screenPosition = eventData.position,
                    index = resultAppendList.Count
                });
            }
        }
    }

    [RequireComponent(typeof(Camera))]
    public class Physics2DRaycaster : PhysicsRaycaster
    {
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            if (!ComputeRayAndDistance(eventData, out var ray, out float maxDistance)) return;
            var hits = new List<RaycastResult>();
            foreach (var collider in FindObjectsOfType<Collider2D>())
            {
                if (!collider.enabled || !InMask(collider.gameObject) || Mathf.Approximately(ray.direction.z, 0f)) continue;
                float along = (collider.transform.position.z - ray.origin.z) / ray.direction.z;
                var point = ray.GetPoint(along);
                if (along < 0f || along > maxDistance || !collider.OverlapPoint(point)) continue;
                hits.Add(new RaycastResult
                {
                    gameObject = collider.gameObject,
                    module = this,
                    distance = Vector3.Distance(eventCamera.transform.position, point),
                    worldPosition = point,
                    screenPosition = eventData.position,
                    sortingOrder = SortingOrder(collider.gameObject)
                });
            }
            foreach (var hit in hits.OrderByDescending(h => h.sortingOrder).ThenBy(h => h.distance))
            {
                var result = hit;
                result.index = resultAppendList.Count;
                resultAppendList.Add(result);
            }
        }

        private static int SortingOrder(GameObject go)
        {
            var renderer = go.GetComponent<Renderer>();
            return renderer == null ? 0 : renderer.sortingOrder;
        }
    }
}
