// Stand-in for UnityEngine.EventSystems.EventSystem (Unity engine): made when first needed, it raycasts
// a pointer at the UI graphics, then the 2D and then the 3D colliders seen by the cameras' raycasters,
// and has the scene's input module (or one of its own) hand out the pointer events once a frame.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static EventSystem _current;
        private static StandaloneInputModule _ownModule;

        [SerializeField] private int m_DragThreshold = 10;

        public static EventSystem current
        {
            get
            {
                if (_current == null || !_current.isActiveAndEnabled)
                {
                    _current = FindObjectOfType<EventSystem>();
                    if (_current == null)
                    {
                        var go = new GameObject("EventSystem");
                        DontDestroyOnLoad(go);
                        _current = go.AddComponent<EventSystem>();
                    }
                }
                return _current;
            }
        }

        public int pixelDragThreshold
        {
            get { return m_DragThreshold; }
            set { m_DragThreshold = value; }
        }

        /// <summary>Every object under the pointer, topmost first (only EngineHost.PointerTarget when that is set and can be hit).</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            GraphicRaycaster.RaycastGraphics(eventData, raycastResults, null);
            var raycasters = FindObjectsOfType<PhysicsRaycaster>();
            foreach (var raycaster in raycasters.Where(r => r is Physics2DRaycaster)) raycaster.Raycast(eventData, raycastResults);
            foreach (var raycaster in raycasters.Where(r => !(r is Physics2DRaycaster))) raycaster.Raycast(eventData, raycastResults);

            var target = EngineHost.PointerTarget;
            if (target == null || !target.activeInHierarchy || !CanBeHit(target)) return;
            int found = raycastResults.FindIndex(r => r.gameObject == target);
            var hit = found >= 0 ? raycastResults[found] : new RaycastResult { gameObject = target, worldPosition = target.transform.position, screenPosition = eventData.position };
            hit.index = 0;
            raycastResults.Clear();
            raycastResults.Add(hit);
        }

        // A pointer can land on an object unless all it could be hit by is switched off: its colliders
        // disabled, its graphics no raycast targets or under a canvas group that lets rays through.
        private static bool CanBeHit(GameObject go)
        {
            var hittable = go.GetComponents<Collider2D>().Select(c => c.enabled)
                .Concat(go.GetComponents<Collider>().Select(c => c.enabled))
                .Concat(go.GetComponents<Graphic>().Select(g => g.enabled && g.raycastTarget && g.GroupsBlockRaycasts)).ToArray();
            return hittable.Length == 0 || hittable.Contains(true);
        }

        // Called by EngineHost before the scripts' Update: the scene's input module processes the frame's
        // input; with none in the scene, the event system's own standalone module does when there are touches.
        internal static void ProcessFrame()
        {
            var module = FindObjectsOfType<BaseInputModule>().FirstOrDefault(m => m != _ownModule);
            if (module == null)
            {
                if (Input.touchCount == 0) return;
                if (_ownModule == null || !_ownModule.isActiveAndEnabled) _ownModule = current.gameObject.AddComponent<StandaloneInputModule>();
                module = _ownModule;
            }
            module.Process();
        }
    }
}
