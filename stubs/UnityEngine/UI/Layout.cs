// Stand-in for Unity UI's layout components and CanvasScaler (Unity engine): they keep the settings the
// scripts give them; a vertical layout group stacks its children each frame (and grows to hold them with a
// content size fitter beside it); no other layout pass or canvas scaling is run.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : EventSystems.UIBehaviour
    {
        public float preferredWidth = -1f;
        public float preferredHeight = -1f;
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : EventSystems.UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }

    // Once a frame, as the canvas rebuilds its layout: the active children stacked from the top, each as wide
    // as the group and as tall as its layout element's preferred height (else its own height).
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected virtual void LateUpdate()
        {
            float y = 0f;
            int count = 0;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf || !(child is RectTransform item)) continue;
                if (count++ > 0) y += spacing;
                var element = item.GetComponent<LayoutElement>();
                float height = element != null && element.preferredHeight >= 0f ? element.preferredHeight : item.rect.height;
                item.anchorMin = new Vector2(0f, 1f);
                item.anchorMax = Vector2.one;
                item.sizeDelta = new Vector2(0f, height);
                item.anchoredPosition = new Vector2(0f, -y - height * (1f - item.pivot.y));
                y += height;
            }
            var fitter = GetComponent<ContentSizeFitter>();
            // Only a vertical PreferredSize fit resizes the group here. Unity's fitter also
            // applies MinSize and a horizontal fit.
            if (fitter == null || fitter.verticalFit != ContentSizeFitter.FitMode.PreferredSize) return;
            var rect = (RectTransform)transform;
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, rect.sizeDelta.y + y - rect.rect.height);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : EventSystems.UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        public FitMode verticalFit;
    }

    public class GridLayoutGroup : LayoutGroup
    {
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : EventSystems.UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }

        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution = new Vector2(800f, 600f);
        public float matchWidthOrHeight;
    }
}
