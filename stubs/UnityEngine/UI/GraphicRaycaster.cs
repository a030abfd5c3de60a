// Stand-in for Unity UI's GraphicRaycaster (Unity engine): finds the raycast-target graphics whose rect
// holds the screen point, topmost first. The event system casts at every graphic (scenes here are
// built without raycasters); a graphic whose canvas raycaster is disabled is not hit.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Hits are ordered by hierarchy order here, not by the rendered depth Unity takes from each
    /// canvas renderer.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public override Camera eventCamera
        {
            get { return CameraFor(GetComponent<Canvas>()); }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            RaycastGraphics(eventData, resultAppendList, GetComponent<Canvas>());
        }

        // The camera a canvas is seen through: none for one in screen pixels.
        private static Camera CameraFor(Canvas canvas)
        {
            if (canvas == null || canvas.InScreenPixels) return null;
            return canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
        }

        // Every live, active object in hierarchy order (the order graphics are drawn in: later is on top).
        private static IEnumerable<GameObject> DrawOrder()
        {
            var stack = new Stack<Transform>(EngineHost.LiveObjects().Where(go => go.transform.parent == null && go.activeSelf).Select(go => go.transform).Reverse());
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                yield return t.gameObject;
                for (int i = t.childCount - 1; i >= 0; i--)
                {
                    if (t.GetChild(i).gameObject.activeSelf) stack.Push(t.GetChild(i));
                }
            }
        }

        /// <summary>Appends the graphics under the point (of one canvas, or of all when canvas is null), topmost first:
        /// screen-space overlay first, then higher canvas sorting order, then later in the draw order.</summary>
        internal static void RaycastGraphics(PointerEventData eventData, List<RaycastResult> results, Canvas onlyCanvas)
        {
            var hits = new List<KeyValuePair<RaycastResult, bool>>();
            int depth = 0;
            foreach (var go in DrawOrder().ToArray())
            {
                depth++;
                foreach (var graphic in go.GetComponents<Graphic>())
                {
                    if (!graphic.enabled || !graphic.raycastTarget || graphic.rectTransform == null) continue;
                    var canvas = graphic.canvas;
                    var raycaster = graphic.GetComponentInParent<GraphicRaycaster>();
                    if (onlyCanvas != null ? canvas != onlyCanvas : raycaster != null && !raycaster.isActiveAndEnabled) continue;
                    var cam = CameraFor(canvas);
                    var rect = graphic.rectTransform;
                    if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, cam, out var local) || !rect.rect.Contains(local)) continue;
                    // Only canvas groups are asked here. Unity also asks each graphic's raycast
                    // filters (masks, an image's alpha threshold), which this stub skips.
                    if (!graphic.GroupsBlockRaycasts) continue;
                    var world = rect.TransformPoint(local);
                    hits.Add(new KeyValuePair<RaycastResult, bool>(new RaycastResult
                    {
                        gameObject = go,
                        module = raycaster,
                        distance = cam == null ? 0f : Vector3.Distance(cam.transform.position, world),
                        worldPosition = world,
                        worldNormal = -rect.forward,
                        screenPosition = eventData.position,
                        depth = depth,
                        sortingOrder = canvas == null ? 0 : canvas.sortingOrder
                    }, cam == null && (canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay)));
                }
            }
            foreach (var hit in hits.OrderByDescending(h => h.Value).ThenByDescending(h => h.Key.sortingOrder).ThenByDescending(h => h.Key.depth))
            {
                var result = hit.Key;
                result.index = results.Count;
                results.Add(result);
            }
        }
    }
}
