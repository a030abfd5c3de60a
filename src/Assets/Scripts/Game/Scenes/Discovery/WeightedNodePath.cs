/*
 * Builds a path through node positions and samples it by fraction of length, like a plain node
 * path. Here, though, each segment's length is multiplied by a weight from _nodeLengths. Heavier
 * segments therefore take up more of the t range, and a point moving at a steady t crosses them
 * more slowly. Weights are spread across segments in proportion, so there can be fewer weights
 * than segments.
 */
using UnityEngine;
using System.Linq;

namespace Levels.Shared.Discovery
{
    [ExecuteInEditMode]
    public class WeightedNodePath : AbstractPath
    {
        [SerializeField] private UnityEngine.Transform[] _nodes;
        [SerializeField] private float[] _nodeLengths;
        [SerializeField] private float _smoothness;
        [SerializeField] private Color _colorFast = Color.white;
        [SerializeField] private Color _colorSlow = Color.black;
        
        float _pathLength;
        Vector3[] _positions;
        float[] _positionLengths;

        protected override void Awake()
        {
            base.Awake();
            RecalculatePositions();
        }

        public override void RecalculatePositions()
        {
            _positions = _nodes.Select(n => n.position).ToArray();
            if(_smoothness > 0)
            {
                _positions = MathUtils.SmoothPath(_positions, _smoothness);
            }
            // One entry per segment.
            _positionLengths = new float[_positions.Length-1];

            _pathLength = 0;
            for(int i=1; i<_positions.Length; i++)
            {
                // Example with 5 positions and 2 weights: segments 0 to 2 map to fractions 0, 0.2
                // and 0.4 of the weight array, giving index 0, and segment 3 maps to 0.6, giving
                // index 1.
                _positionLengths[i-1] = _nodeLengths[Mathf.FloorToInt(Mathf.Lerp(0, _nodeLengths.Length, Mathf.InverseLerp(0, _positions.Length, i-1)))];

                _pathLength += Vector3.Distance(_positions[i-1], _positions[i]) * _positionLengths[i-1];
            }
        }

        public override Vector3 GetPointAlongPath(float t)
        {
            if(_positions == null || _pathLength == 0)
            {
                RecalculatePositions();
            }

            return GetPointAlongPath(_positions, t);
        }

        private Vector3 GetPointAlongPath(Vector3[] path, float t)
        {
            if(t <= 0)
            {
                return path[0];
            }

            if(t >= 1)
            {
                return path[path.Length-1];
            }

            //distance travelled so far
            var totalLength = _pathLength;
            var currentLength = 0f;

            for(int i=1; i<path.Length; i++)
            {
                // Uses the same weighted distance as the total: a 2-unit segment with weight 3
                // counts as 6.
                var dist = Vector3.Distance(path[i-1], path[i]) * _positionLengths[i-1];
                if((currentLength + dist) / totalLength > t)
                {
                    //get percentage through this line section
                    var localT = MathUtils.GetPercentage(currentLength / totalLength, (currentLength + dist) / totalLength, t);
                    return Vector3.Lerp(path[i-1], path[i], localT);
                }
                else
                {
                    currentLength += dist;
                }
            }

            return path[path.Length-1];
        }
    }
}
