// Stand-in for UnityEngine.EventSystems' event data (Unity engine): BaseEventData, PointerEventData
// (one per pointer, kept by the input module across frames) and RaycastResult.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        /// <summary>
        /// The event system passed in is dropped in this stub; Unity's BaseEventData keeps it and
        /// reaches its current input module and selected object through it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        private GameObject _pointerPress;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            eligibleForClick = false;
            pointerId = -1;
            useDragThreshold = true;
        }

        public List<GameObject> hovered = new List<GameObject>();

        public GameObject pointerEnter { get; set; }
        public GameObject lastPress { get; private set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
        public bool useDragThreshold { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }

        public GameObject pointerPress
        {
            get { return _pointerPress; }
            set
            {
                if (_pointerPress == value) return;
                lastPress = _pointerPress;
                _pointerPress = value;
            }
        }

        public Camera pressEventCamera
        {
            get { return pointerPressRaycast.module == null ? null : pointerPressRaycast.module.eventCamera; }
        }

        public bool IsPointerMoving()
        {
            return delta.sqrMagnitude > 0f;
        }
    }

    /// <summary>
    /// Unlike Unity's RaycastResult, this stub has no isValid, Clear or sortingLayer members.
    /// </summary>
    public struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
        public float distance;
        public float index;
        public int depth;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector3 worldNormal;
        public Vector2 screenPosition;

    }
}
