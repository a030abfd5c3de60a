/*
 * Holds the ordered list of dots and tracks the puzzle's progress. _currentIndex is the dot a drag
 * must start from, and Update advances it by one whenever that dot reports IsSolved. Dots call
 * StartDrag, Drag and EndDrag. Only one touch-and-dot pair is recorded, and Drag and EndDrag
 * ignore any other pair. Two line renderers show progress: an outline through every dot up to the
 * current one, and a drag line from the current dot to the touch point projected onto the layer
 * plane. NewDot and RemoveDot edit the list, in or out of play mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Puzzles.Dots {
	public class DotsPuzzleInteractionLayer : AbstractDotsPuzzleLayer {

        [Header("Line Renderers")]
        [SerializeField] private LineRenderer _outlineRenderer;
        [SerializeField] private LineRenderer _dragRenderer;
        [SerializeField] private float outlineWidth = 0.2f;

        [Header("Dots")]
        [SerializeField] internal List<DotsPuzzleDot> _dots;

        private int _currentIndex = 0;
        public int CurrentIndex { get { return _currentIndex; } }

        private TouchInfo _currentTouch;
        private DotsPuzzleDot _currentDot;
        public bool Dragging { get { return _currentTouch != null; } }

        protected override void Awake() {
            base.Awake();
            UpdateOutline(0);
            UpdateDragLine(Vector2.zero,Vector2.zero);
        }

        protected override void Update() {
            base.Update();
            // Advances at most one dot per frame. The last dot has no next dot and so never
            // becomes solved, which keeps _currentIndex at or below Count-1; the list must not be
            // empty.
            if( _dots[_currentIndex].IsSolved ) {
                _currentIndex++;
            }
            // Passing current+1 draws the line through dots 0 to current. At _currentIndex 0 the
            // count is 1, and UpdateOutline draws nothing.
            UpdateOutline(_currentIndex+1);
        }

        public int GetDotIndex( DotsPuzzleDot dot ) {
            for (int i = 0; i < _dots.Count; i++) {
                if( _dots[i] == dot ) {
                    return i;
                }
            }
            // -1 means the dot is not in this layer's list.
            return -1;
        }

        internal int GetPreviousDotIndex( DotsPuzzleDot dot ) {
            // The first dot gets -1, which never equals CurrentIndex; a dot outside the list gets
            // -2.
            int index = GetDotIndex( dot ) - 1 ;
            return index;
        }

        internal int GetNextDotIndex( DotsPuzzleDot dot ) {
            int index = GetDotIndex( dot ) + 1 ;
            // The last dot returns -1 instead of Count, and callers treat -1 as having no next
            // dot.
            if( index >= _dots.Count ) {
                index = -1;
            }
            return index;
        }

        internal DotsPuzzleDot NewDot() {
            float x = 0f;
            if( _dots.Count > 0 ) {
                // Each new dot goes one unit right of the last dot in local x; the first dot goes
                // at x 0.
                x = _dots[_dots.Count-1].transform.localPosition.x + 1f;
            }
            DotsPuzzleDot dot = DotsPuzzleDot.CreateNew(this);
            dot.transform.SetLocalPosition(x, 0f, 0f);
            _dots.Add(dot);
            return dot;
        }

        internal void RemoveDot( int index ) {
            DotsPuzzleDot action = _dots[index];
            _dots.Remove(action);
            // Destroy is deferred and meant for play mode; in edit mode DestroyImmediate is needed
            // to remove the object at once.
            if( Application.isPlaying ) {
                Destroy(action.gameObject);
            } else {
                DestroyImmediate(action.gameObject);
            }
        }

        internal void UpdateDragLine( Vector2 start , Vector2 end ) {
            _dragRenderer.positionCount = 2;
            _dragRenderer.SetPosition(0,start);
            _dragRenderer.SetPosition(1,end);
        }

        internal void ClearDragLine() {
            // The line is parked far off-screen at (-5000,-5000) rather than hidden.
            this.UpdateDragLine( new Vector3(-5000,-5000) , new Vector3(-5000,-5000) );
        }

        internal void UpdateOutline( int index ) {
            Vector3[] positions = new Vector3[0];
            _outlineRenderer.positionCount = 0;

            // A line needs at least two points, so index 0 or 1 leaves the renderer empty. Index 3
            // copies the local positions of dots 0, 1 and 2.
            if( index > 1 ) {
                _outlineRenderer.positionCount = index;
                positions = new Vector3[index];
                for (int i = 0; i < index; i++) {
                    positions[i] = _dots[i].transform.localPosition;
                }
            }
            _outlineRenderer.SetPositions(positions);
        }

        internal void StartDrag( TouchInfo touch , DotsPuzzleDot dot ) {
            if( this.Dragging ) {
                return;
            }
            // Only the dot at the current index may start a drag; requests from other dots are
            // dropped.
            if( GetDotIndex( dot ) != _currentIndex ) {
                return;
            }
            _currentTouch = touch;
            _currentDot = dot;
        }

        internal void Drag( TouchInfo touch , DotsPuzzleDot dot ) {
            // Drag and EndDrag act only for the exact touch and dot recorded by StartDrag.
            if( (_currentTouch!=touch) || _currentDot!=dot) {
                return;
            }
            Vector3 endPoint = GetDragPoint( touch.position );
            this.UpdateDragLine( _dots[_currentIndex].transform.localPosition , endPoint );
        }

        internal void EndDrag( TouchInfo touch , DotsPuzzleDot dot ) {
            if( (_currentTouch!=touch) || _currentDot!=dot) {
                return;
            }
            _currentTouch = null;
            _currentDot = null;
            this.ClearDragLine();
        }

        private Vector2 GetDragPoint( Vector2 screenPoint ) {
            float distance = 0;
            Ray dragRay = Camera.main.ScreenPointToRay(screenPoint);
            // The hit is returned as an offset from the layer's world position.
            if (this.Plane.Raycast(dragRay, out distance)) {
                 return (dragRay.GetPoint(distance) - transform.position);
            }
            // If the ray misses the layer plane, the screen point itself is returned instead.
            Vector3 delta = new Vector3(screenPoint.x , screenPoint.y ,  transform.position.z - Camera.main.transform.position.z );
            return delta;
        }

    }// End Script
}// End Namespace
