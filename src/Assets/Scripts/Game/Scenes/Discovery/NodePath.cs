/*
 * Builds a path through the node transforms' positions, optionally smoothed, and returns the point
 * at fraction t of its total length. Positions and length are cached, so RecalculatePositions must
 * run again after nodes move. GetPointAlongPath recomputes on its own only when nothing is cached
 * or the length is 0.
 */
using UnityEngine;
using System.Linq;

namespace Levels.Shared.Discovery
{
    [ExecuteInEditMode]
    public class NodePath : AbstractPath
    {
        [SerializeField] private UnityEngine.Transform[] _nodes;
        [SerializeField] private float _smoothness;
        [SerializeField] private Color _color = Color.white;
        
        float _pathLength;
        Vector3[] _positions;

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
            _pathLength = MathUtils.GetPathDistance(_positions);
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

            // Segments are walked until the cumulative fraction passes t: with segments 3 and 1
            // long, the first covers fractions 0 to 0.75, so t = 0.5 lands in it and is lerped
            // within it.
            for(int i=1; i<path.Length; i++)
            {
                var dist = Vector3.Distance(path[i-1], path[i]);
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

            // Reached only if rounding keeps the last fraction from exceeding t.
            return path[path.Length-1];
        }
    }
}
