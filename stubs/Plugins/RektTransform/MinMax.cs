// Stand-in for RektTransform.MinMax and Anchors (RektTransform): a pair of corners (anchors or offsets) and the anchor presets.
using UnityEngine;

namespace RektTransform
{
    public struct MinMax
    {
        public Vector2 min;
        public Vector2 max;

        public MinMax(Vector2 min, Vector2 max)
        {
            this.min = min;
            this.max = max;
        }

        public MinMax(float minX, float minY, float maxX, float maxY)
        {
            min = new Vector2(minX, minY);
            max = new Vector2(maxX, maxY);
        }
    }

    public static class Anchors
    {
        public static readonly MinMax BottomLeft = new MinMax(0f, 0f, 0f, 0f);
        public static readonly MinMax MiddleCenter = new MinMax(0.5f, 0.5f, 0.5f, 0.5f);
        public static readonly MinMax StretchStretch = new MinMax(0f, 0f, 1f, 1f);
    }
}
