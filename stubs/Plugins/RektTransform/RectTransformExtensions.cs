// Stand-in for RektTransform's RectTransform extensions (RektTransform): size, anchors and offsets of a
// RectTransform, resized about its pivot.
using UnityEngine;

namespace RektTransform
{
    public static class RectTransformExtensions
    {
        public static Vector2 GetSize(this RectTransform trans)
        {
            return trans.rect.size;
        }

        public static float GetWidth(this RectTransform trans)
        {
            return trans.rect.width;
        }

        public static float GetHeight(this RectTransform trans)
        {
            return trans.rect.height;
        }

        // The offsets move apart on each side in the pivot's proportion, so the pivot stays in place.
        public static void SetSize(this RectTransform trans, Vector2 newSize)
        {
            var delta = newSize - trans.rect.size;
            trans.offsetMin -= Vector2.Scale(delta, trans.pivot);
            trans.offsetMax += Vector2.Scale(delta, Vector2.one - trans.pivot);
        }

        public static void SetWidth(this RectTransform trans, float newWidth)
        {
            SetSize(trans, new Vector2(newWidth, trans.rect.height));
        }

        public static void SetHeight(this RectTransform trans, float newHeight)
        {
            SetSize(trans, new Vector2(trans.rect.width, newHeight));
        }

        public static void SetAnchors(this RectTransform trans, MinMax anchors)
        {
            trans.anchorMin = anchors.min;
            trans.anchorMax = anchors.max;
        }

        public static void SetOffsets(this RectTransform trans, MinMax offsets)
        {
            trans.offsetMin = offsets.min;
            trans.offsetMax = offsets.max;
        }
    }
}
