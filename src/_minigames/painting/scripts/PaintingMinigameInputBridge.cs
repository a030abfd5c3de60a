/*
 * Turns UI-event drags over this object's MeshCollider into UV positions for
 * PaintingMinigame.Paint. Only one pointer is tracked. The first pointer down claims it, only that
 * same pointer's up releases it, and drags from any other pointer are ignored. Each accepted drag
 * maps the world hit point into the collider's bounds on x and y.
 */
using UnityEngine.EventSystems;
using UnityEngine;

namespace Levels.Minigames.Painting
{
    public class PaintingMinigameInputBridge : AbstractMonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        public PaintingMinigame paintingMinigame;

        private MeshCollider _collider;
        /// <summary>
        /// The event data of the pointer currently painting; events are matched to it by reference.
        /// </summary>
        private PointerEventData _touch;

        private Camera _camera;

        #region Lifecycle
        protected override void Awake()
        {
            base.Awake();


            _collider = GetComponent<MeshCollider>();
            _camera = Camera.main;
        }
        #endregion

        #region IPointers
        public void OnPointerDown(PointerEventData eventData)
        {
            // A second pointer pressed while one is held is ignored.
            if (_touch != null)
            {
                return;
            }


            _touch = eventData;
        }


        public void OnPointerUp(PointerEventData eventData)
        {
            if (eventData != _touch)
            {
                return;
            }


            _touch = null;
        }
        #endregion

        #region IDrag
        public void OnDrag(PointerEventData eventData)
        {
            if (_touch == null)
            {
                return;
            }

            if (eventData != _touch)
            {
                return;
            }

            // A drag that slides off this object is skipped without releasing _touch, so painting
            // resumes if the pointer comes back over it.
            if (eventData.pointerCurrentRaycast.gameObject != gameObject) // check if is valid
            {
                return;
            }

            // The bounds are world-space and only x and y are used; GetPercentage places the hit
            // point within each axis's min..max range.
            var bounds = _collider.bounds;
            var uvPosition = new Vector2(0.5f, 0.5f);
            uvPosition.x = MathUtils.GetPercentage(bounds.min.x, bounds.max.x, eventData.pointerCurrentRaycast.worldPosition.x);
            uvPosition.y = MathUtils.GetPercentage(bounds.min.y, bounds.max.y, eventData.pointerCurrentRaycast.worldPosition.y);
            paintingMinigame.Paint(uvPosition);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Returns true only when the hit's collider belongs to this same GameObject, checking for
        /// nulls first.
        /// </summary>
        private bool IsRaycastHitValid(RaycastHit hit)
        {
            if(hit.collider == null)
            {
                return false;
            }


            if(hit.collider.gameObject == null)
            {
                return false;
            }


            if(hit.collider.gameObject != gameObject)
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// Builds a coloured multi-line debug string showing the hit point, the collider, its
        /// GameObject, and whether that object is this one.
        /// </summary>
        private void LogRaycastInfo(RaycastHit hit)
        {
            var str = ("RAYCAST: (" + hit.point + ") \r\n").Colored(MoreColors.Yellow);

            if (hit.collider != null)
            {
                str += "  Collider: " + hit.collider.ToString() + "\r\n";
                if (hit.collider.gameObject != null)
                {
                    str += "    GameObject: " + hit.collider.gameObject.name + "\r\n";
                    str += "      Is this? " + gameObject.name + "\r\n        ";
                    if (hit.collider.gameObject == gameObject)
                    {
                        str += "TRUE".Colored(MoreColors.Green);
                    }
                    else
                    {
                        str += "FALSE".Colored(MoreColors.Red);
                    }
                }
            }
            str += "\r\n";
            Debug.Log(str);
        }
        #endregion
    }
}
