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

        /// <summary>
        /// Every object under the pointer, topmost first; nothing off the screen. When EngineHost.PointerTarget
        /// is set, only the first hit on it (or on what it holds), if the raycast finds it there.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var p = eventData.position;
            if (p.x < 0f || p.y < 0f || p.x > Screen.width || p.y > Screen.height) return;
            GraphicRaycaster.RaycastGraphics(eventData, raycastResults, null);
            var raycasters = FindObjectsOfType<PhysicsRaycaster>();
            foreach (var raycaster in raycasters.Where(r => r is Physics2DRaycaster)) raycaster.Raycast(eventData, raycastResults);
            foreach (var raycaster in raycasters.Where(r => !(r is Physics2DRaycaster))) raycaster.Raycast(eventData, raycastResults);

            var target = EngineHost.PointerTarget;
            if (target == null) return;
            int found = raycastResults.FindIndex(r => Under(r.gameObject.transform, target.transform));
            var hit = found >= 0 ? raycastResults[found] : new RaycastResult();
            raycastResults.Clear();
            if (found < 0) return;
            hit.index = 0;
            raycastResults.Add(hit);
        }

        // Whether the object is the target or lies under it.
        private static bool Under(Transform t, Transform target)
        {
            for (; t != null; t = t.parent)
            {
                if (t == target) return true;
            }
            return false;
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
