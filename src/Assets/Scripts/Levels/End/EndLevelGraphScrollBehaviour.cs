/*
 * Grows a row of graph sprites as a scroll value t goes from 0 to 1, each bar in its own
 * overlapping slice of that range. Start stores each sprite's full height and local y. OnScroll
 * rebuilds every bar from those stored values, so scrolling back shrinks the bars again.
 */
using System.Linq;
using UnityEngine;

namespace Levels.End
{
    public class EndLevelGraphScrollBehaviour : AbstractEndLevelScrollBehaviour
    {
        [SerializeField] SpriteRenderer[] _graphs;

        float[]     _sizes;
        float[]     _positions;

        protected override void Start()
        {
            base.Start();
            _sizes = _graphs.Select(graph => graph.size.y).ToArray();
            _positions = _graphs.Select(graph => graph.transform.localPosition.y).ToArray();
        }

        protected override void OnScroll(float t)
        {
            base.OnScroll(t);

            for (int i = 0; i < _graphs.Length; i++)
            {
                var graph = _graphs[i];
                var graphSize = _sizes[i];
                var graphPosition = _positions[i];

                // With 4 graphs, graph 2 grows over t 0.2 to 0.75. Each slice starts 0.3 before
                // i/n, clamped at 0, and ends at (i+1)/n.
                var rangeStart = Mathf.Max(((float) i / (float) _graphs.Length) - 0.3f, 0f);
                var rangeEnd = Mathf.Min((float) (i + 1) / (float) _graphs.Length, 1f);
                var x = Mathf.InverseLerp(rangeStart, rangeEnd, t);
                x = Easing.Ease(Easing.Type.QuadOut, 0f, 1f, x);

                graph.size = new Vector2(graph.size.x, graphSize * x);
                // The centre is placed at the stored y minus half the full height plus half the
                // current height. The lower edge therefore stays at y - size/2, and the bar grows
                // upward.
                graph.transform.SetLocalPosition(y: graphPosition - (graphSize * 0.5f) + (x * graphSize * 0.5f));
            }
        }
    }
}
