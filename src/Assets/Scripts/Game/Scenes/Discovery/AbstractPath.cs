/*
 * Base type for a path component that returns a point for a parameter t and can recompute its
 * stored positions.
 */
using UnityEngine;

namespace Levels.Shared.Discovery
{
	public abstract class AbstractPath : AbstractMonoBehaviour
	{
		public abstract Vector3 GetPointAlongPath(float t);
		public abstract void RecalculatePositions();
	}
}
