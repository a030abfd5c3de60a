/*
 * Represents one connect-the-dots point. It listens to its Touchable's drag events and forwards
 * them to its interaction layer, which decides whether that drag is the active one. Index,
 * PreviousIndex and NextIndex are looked up in the layer's list on every access, so reordering the
 * list renumbers the dots. When a drag passes over the next dot in order, this dot marks itself
 * solved, ends its own drag, re-touches and calls that dot's drag-begin handler. Only the current
 * dot and the one after it keep their colliders enabled.
 */
using System;
using UnityEngine;

namespace Puzzles.Dots {
    [RequireComponent(typeof(Touchable))]
    [RequireComponent(typeof(SphereCollider))]
	public class DotsPuzzleDot : AbstractMonoBehaviour {

        [SerializeField] private DotsPuzzleInteractionLayer _parent;
        [SerializeField] private float _touchRadius = 0.3f;

        private Touchable _touchable;
        private SphereCollider _sphereCollider;

        public bool IsSolved { get;private set; }
        public int Index { get { return _parent.GetDotIndex(this); } }
        public int PreviousIndex { get { return _parent.GetPreviousDotIndex(this); } }
        public int NextIndex { get { return _parent.GetNextDotIndex(this); } }

        public Vector2 ScreenPosition {
            get {
                return (Vector2)Camera.main.WorldToScreenPoint(this.transform.position);
            }
        }

        internal static DotsPuzzleDot CreateNew( DotsPuzzleInteractionLayer parent ) {
            DotsPuzzleDot dot = new GameObject("Dot:XX").AddComponent<DotsPuzzleDot>();
            dot.Setup( parent );
            return dot;
        }

        private void Setup( DotsPuzzleInteractionLayer parent ) {
            Validate( parent );
            this.transform.ResetLocalTransforms();
        }

        protected override void Awake() {
            base.Awake();
            _touchable = GetComponent<Touchable>();
            _sphereCollider = GetComponent<SphereCollider>();
            _touchable.OnDragBeginEvent += OnDragBegin;
            _touchable.OnDragEvent += OnDrag;
            _touchable.OnDragEndEvent += OnDragEnd;
        }

        protected override void Update() {
            base.Update();
            // A dot takes hits only if it is the current dot, so a drag can start on it, or the
            // one right after it, so a drag can enter it. With CurrentIndex 2, dots 2 and 3 have
            // colliders on.
            bool draggable = _parent.CurrentIndex == this.Index || _parent.CurrentIndex == this.PreviousIndex ;
            _sphereCollider.enabled = draggable;
        }

        protected virtual void OnValidate() {
            if( _parent != null ) {
                // Names follow list order with two digits: the dot at index 3 becomes Dot:03.
                this.gameObject.name = "Dot:" + _parent.GetDotIndex(this).ToString("00");
                // worldPositionStays is true, so the dot keeps its world position when
                // re-parented; after that only its local z is zeroed to sit on the layer plane.
                this.transform.SetParent( _parent.transform , true );
                this.transform.SetLocalPosition( z:0f );
            }
            GetComponent<SphereCollider>().radius = _touchRadius;
        }

        internal void Validate(DotsPuzzleInteractionLayer parent) {
            _parent = parent;
            OnValidate();
        }

        protected virtual void OnDrawGizmos() {
            Gizmos.color = Color.black;
            Gizmos.DrawSphere(this.transform.position,0.1f);
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(this.transform.position,0.08f);
        }

        private void OnDragBegin( TouchInfo touch ) {
            // The last dot's next index is -1, so a drag that begins on it is ignored.
            if ( this.NextIndex < 0 ) {
                return;
            }
            _parent.StartDrag( touch , this );
        }

        private void OnDrag( TouchInfo touch ) {
            if( touch.pointerData.pointerEnter != null ) {
                DotsPuzzleDot dot = touch.pointerData.pointerEnter.GetComponent<DotsPuzzleDot>();
                // The entered dot must belong to the same layer and be exactly the next one in
                // order. Passing over any other dot just continues the current drag.
                if( dot != null 
                && dot._parent == this._parent 
                && dot.Index == this.NextIndex ) {
                    // The drag is ended here before the next dot's begin handler runs, because the
                    // layer's StartDrag refuses while a drag is still recorded. The layer's Update
                    // later sees IsSolved and advances CurrentIndex.
                    this.IsSolved = true;
                    OnDragEnd( touch );
                    touch.ReTouch();
                    dot.OnDragBegin(touch);
                    return;
                }
            }
            _parent.Drag( touch , this );
        }

        private void OnDragEnd( TouchInfo touch ) {
            _parent.EndDrag( touch , this );
        }
    }// End Script
}// End Namespace
