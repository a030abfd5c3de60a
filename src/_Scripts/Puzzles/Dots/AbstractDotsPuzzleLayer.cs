/*
 * Base class for the layers of a dots puzzle. It keeps the owning DotsPuzzle, exposes the layer's
 * Z-axis plane for raycasts, and in Awake subscribes the overridable start and complete handlers
 * to that puzzle's events. _parent must be set, either serialized or through Validate, before
 * Awake runs, or the subscription throws.
 */
using UnityEngine;

namespace Puzzles.Dots {
	public class AbstractDotsPuzzleLayer : AbstractMonoBehaviour {

        [SerializeField] protected DotsPuzzle _parent;

        public Plane Plane {
            get {
                return this.transform.GetAxisPlane(Axis.Z);
            }
        }

        internal virtual void Validate( DotsPuzzle parent ) {
            _parent = parent;
        }

        protected override void Awake() {
            base.Awake();
            _parent.OnPuzzleStartEvent += OnPuzzleStart;
            _parent.OnPuzzleCompleteEvent += OnPuzzleComplete;
        }

        protected virtual void OnPuzzleComplete( AbstractPuzzle puzzle ) {
        }

        protected virtual void OnPuzzleStart( AbstractPuzzle puzzle ) {
        }

    }// End Script
}// End Namespace
