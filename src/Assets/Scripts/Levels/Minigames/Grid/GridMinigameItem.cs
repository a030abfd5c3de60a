/*
 * Makes a grid item draggable by one pointer and animates it between three targets: its placed
 * spot, the drag point and the spot a hovered grid pins it to. Pointer down and drag update the
 * drag target and tell grids when the pointer enters, moves over or leaves them. Pointer up asks
 * the hovered grid to take the item, first removing it from its old grid. Each Update blends
 * placed toward drag and then toward preview by smoothed weights, so a failed drop glides back. At
 * Start an unplaced item joins the grid under it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace Levels.Minigames.Grid
{
    /// <summary>
    /// Data structure representing a single item within a dynamic grid of cells.
    /// </summary>
    [SelectionBase]
    public class GridMinigameItem : AbstractMonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        //==[ CONSTANTS ]================================================================================

        public const int SORTING_ORDER_DEFAULT = 30000;
        /// <summary>
        /// Dragged items sort above the default order, and a GridMinigame preview uses one higher
        /// still (SORTING_ORDER_DRAG + 1).
        /// </summary>
        public const int SORTING_ORDER_DRAG = 31000;
        public const int SORTING_ORDER_TRAY = 10000;
        public const int SORTING_ORDER_STORAGE = 15000;

        //==[ FIELDS ]===================================================================================

        [SerializeField]
        private Int2 _size = new Int2(1, 1);
        [SerializeField]
        private Vector2 _offset = Vector2.zero;

        [SerializeField]
        private string[] _validGrids = new string[] { GridMinigame.ID_DEFAULT };

        [SerializeField, Header("Tray and Storage")]
        private bool _canTray = true;
        [SerializeField]
        private bool _canStore = true;

        [SerializeField]
        private int _persistenceID;

        //==[ FIELDS : Audio ]===========================================================================

        [SerializeField, Header("Audio")]
        private FMODUnity.StudioEventEmitter _sfxUp;
        [SerializeField]
        private FMODUnity.StudioEventEmitter _sfxDown;

        //==[ NON-SERIALIZED ]===========================================================================

        private SortingGroup _sortingGroup;
        private Rigidbody2D _rigidbody;
        /// <summary>
        /// The pointer event that owns the current drag; OnDrag and OnPointerUp compare events
        /// against this reference to ignore other pointers, and null means no drag is in progress.
        /// </summary>
        private PointerEventData _touchInfo;
        /// <summary>
        /// Smoothed weights that Update applies to the drag and preview targets, driven by
        /// IsBeingTouched and IsBeingPreviewed.
        /// </summary>
        private float _touchInfluence;
        private float _previewInfluence;

        //==[ TYPES ]====================================================================================

        public class StateProperties
        {
            public Vector3 position;
            public float scale;
            public int sortingOrder;
            public AbstractGridMinigameGrid grid;

            public StateProperties(Vector3 position, float scale, int sortingOrder)
            {
                this.position = position;
                this.scale = scale;
                this.sortingOrder = sortingOrder;
            }
        }

        //==[ PROPERTIES ]===============================================================================

        public int PersistenceID
        {
            get { return _persistenceID; }
        }

        public Int2 Size
        {
            get { return _size; }
        }

        public Vector2 CellOffset
        {
            get { return _offset; }
        }

        public bool CanTray
        {
            get { return _canTray; }
        }

        public bool CanStore
        {
            get { return _canStore; }
        }

        public bool IsBeingTouched
        {
            get { return _touchInfo != null; }
        }

        public bool IsBeingPreviewed
        {
            get { return PreviewState.grid != null; }
        }

        public bool IsPlaced
        {
            get { return PlacedState.grid != null; }
        }

        public bool IsTrayed
        {
            // Tray and storage are recognised by the grid's type, not by its ID.
            get { return PlacedState.grid != null ? (PlacedState.grid is GridMinigameTrayGrid) : false; }
        }

        public bool IsStorred
        {
            get { return PlacedState.grid != null ? (PlacedState.grid is GridMinigameTrayStorageGrid) : false; }
        }

        public string CurrentGridID
        {
            get { return PlacedState.grid != null ? PlacedState.grid.GridID : string.Empty; }
        }

        private StateProperties DragState { get; set; }
        private StateProperties PreviewState { get; set; }
        private StateProperties PlacedState { get; set; }

        public Vector3 DragPosition
        {
            get { return DragState.position; }
        }

        //==[ MONO METHODS ]=============================================================================

        protected override void Awake()
        {
            base.Awake();

            // A SortingGroup lets one sorting order apply to all the item's child renderers.
            _sortingGroup = GetComponent<SortingGroup>();

            if (_sortingGroup == null)
            {
                _sortingGroup = gameObject.AddComponent<SortingGroup>();
            }

            _rigidbody = GetComponent<Rigidbody2D>();

            if (_rigidbody == null)
            {
                _rigidbody = gameObject.AddComponent<Rigidbody2D>();
            }

            // Kept static so physics never moves the item; SetInputEnabled finds the item's
            // colliders through this body.
            _rigidbody.bodyType = RigidbodyType2D.Static;

            // All three targets start at the scene position, so the first Update does not move the
            // item.
            DragState = new StateProperties(position: transform.position, scale: 1.0f, sortingOrder: SORTING_ORDER_DRAG);
            PreviewState = new StateProperties(position: transform.position, scale: 1.0f, sortingOrder: SORTING_ORDER_DEFAULT);
            PlacedState = new StateProperties(position: transform.position, scale: 1.0f, sortingOrder: SORTING_ORDER_DEFAULT);

            List<string> validGrids = new List<string>(_validGrids);
            if (CanTray)
            {
                validGrids.Add(GridMinigame.ID_TRAY);
            }
            if (CanStore)
            {
                validGrids.Add(GridMinigame.ID_STORAGE);
            }
            _validGrids = validGrids.ToArray();
        }

        protected override void Start()
        {
            base.Start();

            // Skipped when the item was already placed before Start.
            if (PlacedState.grid != null)
                return;

            AbstractGridMinigameGrid grid = GetGridFromWorldPosition(transform.position);
            if (grid != null)
            {
                // Start checks only for free space, not whether the grid's ID is in the accepted
                // list.
                bool addedToGrid = grid.CanItemBeAdded(this, transform.position);
                if (addedToGrid)
                {
                    PlacedState.grid = grid;
                    PlacedState.grid.AddItem(this, transform.position);
                }
            }
        }

        protected override void Update()
        {
            base.Update();

            // The smoothed weight is eased with InQuad while active and OutQuad while releasing.
            _touchInfluence = MathUtils.FrameLerp(_touchInfluence, 0.3f, IsBeingTouched);
            float draggingInfluence = Easing.Ease(IsBeingTouched ? Easing.Type.InQuad : Easing.Type.OutQuad, 0.0f, 1.0f, _touchInfluence);

            _previewInfluence = MathUtils.FrameLerp(_previewInfluence, 0.3f, IsBeingPreviewed);
            float previewingInfluence = Easing.Ease(IsBeingPreviewed ? Easing.Type.InQuad : Easing.Type.OutQuad, 0.0f, 1.0f, _previewInfluence);

            // The blend order matters: placed toward drag first, then that result toward the
            // preview target, so the preview target wins while hovering. When both weights are 0,
            // the item rests at PlacedState.
            Vector3 position = Vector3.Lerp(PlacedState.position, DragState.position, draggingInfluence);
            float scale = Mathf.Lerp(PlacedState.scale, DragState.scale, draggingInfluence);
            int sortingOrder = DragState.sortingOrder;

            position = Vector3.Lerp(position, PreviewState.position, previewingInfluence);
            scale = Mathf.Lerp(scale, PreviewState.scale, previewingInfluence);
            if (IsBeingPreviewed)
            {
                sortingOrder = PreviewState.sortingOrder;
            }

            // Sorting uses drag order by default, preview order while hovering a grid, and the
            // placed order once placed and released.
            if (IsPlaced && IsBeingTouched == false)
            {
                sortingOrder = PlacedState.sortingOrder;
            }

            float springiness = 30.0f;
            transform.position = position;
            // Position is set directly each frame, while scale eases toward its target at a rate
            // of 30 times LocalDeltaTime.
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * scale, LocalDeltaTime * springiness);
            SetSortingOrder(sortingOrder);

            // An open dialogue box releases any drag in progress, running the normal drop at the
            // pointer's last event.
            if (Systems.DialogueBox.DialogueBoxUI.IsActive)
            {
                DisableInput();
            }
        }

        //==[ METHODS : Action ]=========================================================================

        public void DisableInput()
        {
            // Simulates a pointer-up with the stored event, so the normal drop path runs and the
            // touch is cleared.
            if (IsBeingTouched)
            {
                this.OnPointerUp(_touchInfo);
            }
        }

        //==[ METHODS : Grid ]===========================================================================

        /// <summary>
        /// Returns the grid instance, in the primary grid queue during app runtime, which contains the touch event.
        /// </summary>
        /// <param name="eventData"></param>
        /// <returns></returns>
        private AbstractGridMinigameGrid GetGridFromTouch(PointerEventData eventData)
        {
            AbstractGridMinigameGrid result = null;

            // The first scene grid, in index order, whose area contains the screen point is
            // returned; the result is null if none does.
            for (int i = 0; i < AbstractGridMinigameGrid.SceneCount; i++)
            {
                AbstractGridMinigameGrid grid = AbstractGridMinigameGrid.GetSceneGrid(i);
                if (grid.ContainsScreenPoint(eventData.position))
                {
                    result = grid;
                    break;
                }
            }

            return result;
        }

        private AbstractGridMinigameGrid GetGridFromWorldPosition(Vector3 position)
        {
            AbstractGridMinigameGrid result = null;
            int maxPriority = int.MinValue;

            // Returns the first grid in index order that contains the point and whose priority
            // exceeds int.MinValue, or null if none does.
            for (int i = 0; i < AbstractGridMinigameGrid.SceneCount; i++)
            {
                AbstractGridMinigameGrid grid = AbstractGridMinigameGrid.GetSceneGrid(i);
                if (grid.ContainsWorldPoint(position) && grid.GridPriority > maxPriority)
                {
                    result = grid;
                    maxPriority = grid.GridPriority;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Based on a drag event, determine if the item needs to preview a new grid.
        /// </summary>
        /// <param name="eventData"></param>
        private void HandleGridDrag(PointerEventData eventData)
        {
            Vector3 worldPosition = GridMinigame.ScreenToWorldPosition(eventData.position);

            AbstractGridMinigameGrid previewGrid = this.PreviewState.grid;
            AbstractGridMinigameGrid newPreviewGrid = GetGridFromTouch(eventData);

            // Leaving a grid, for another one or for none, ends its preview before the new one
            // begins, so the old cell background is cleared.
            if (previewGrid != null && newPreviewGrid != previewGrid)
            {
                previewGrid.OnItemPreviewEnd(this, worldPosition);
            }

            if (newPreviewGrid != null)
            {
                if (newPreviewGrid != previewGrid)
                {
                    newPreviewGrid.OnItemPreviewBegin(this, worldPosition);
                }

                // Called on every drag event, including the one that began the preview, so the
                // preview target and tint follow the pointer.
                newPreviewGrid.OnItemPreviewing(this, worldPosition);
            }

            this.PreviewState.grid = newPreviewGrid;
        }

        /// <summary>
        /// Based on a release event, determine if the item can successfully be dropped into a new grid.
        /// </summary>
        /// <param name="eventData"></param>
        private void HandleGridDrop(PointerEventData eventData)
        {
            Vector3 worldPosition = GridMinigame.ScreenToWorldPosition(eventData.position);

            // A release outside every grid leaves the placed state untouched, and OnPointerUp then
            // handles an item that has no grid.
            if (PreviewState.grid != null)
            {
                PreviewState.grid.OnItemPreviewEnd(this, worldPosition);

                bool gridValid = IsGridIdValid(PreviewState.grid.GridID);
                if (gridValid)
                {
                    // Both the grid ID and the free space must pass; otherwise the item stays in
                    // its old grid and glides back there.
                    bool addedToGrid = PreviewState.grid.CanItemBeAdded(this, worldPosition);
                    if (addedToGrid)
                    {
                        // Removing from the old grid first releases its cells and count; for a
                        // move within one grid, this frees the item's own cells before re-adding.
                        if (PlacedState.grid != null)
                        {
                            PlacedState.grid.RemoveItem(this);
                        }
                        // These values are provisional, since AddItem on a GridMinigame overwrites
                        // the placed position and sorting order with the snapped cell values.
                        PlacedState.sortingOrder = PreviewState.sortingOrder;
                        PlacedState.position = PreviewState.position;
                        AddToGrid(PreviewState.grid, worldPosition);
                    }
                }

                // Clearing the preview grid lets the preview weight fall back toward 0.
                PreviewState.grid = null;
            }
        }

        public void SetInputEnabled(bool isEnabled)
        {
            // Collects only the colliders attached to this item's Rigidbody2D.
            Collider2D[] colliders = new Collider2D[_rigidbody.attachedColliderCount];
            _rigidbody.GetAttachedColliders(colliders);
            foreach (Collider2D col in colliders)
            {
                col.enabled = isEnabled;
            }
        }

        /// <summary>
        /// Records the grid before calling AddItem and leaves any previous grid alone, so callers
        /// moving an item remove it first, as HandleGridDrop does.
        /// </summary>
        public void AddToGrid(AbstractGridMinigameGrid grid, Vector3 position)
        {
            PlacedState.grid = grid;
            PlacedState.grid.AddItem(this, position);
        }

        public void RemoveFromGrid()
        {
            if (PlacedState.grid != null)
            {
                PlacedState.grid.RemoveItem(this);
                PlacedState.grid = null;
            }
        }

        /// <summary>
        /// Returns true if the given grid id is valid given this items validGrids() collection.
        /// </summary>
        /// <param name="testID"></param>
        /// <returns></returns>
        public bool IsGridIdValid(string testID)
        {
            foreach (string id in _validGrids)
            {
                // Case-insensitive match, so "tray" and "TRAY" count as the same ID.
                if (id.ToLower() == testID.ToLower())
                {
                    return true;
                }
            }

            return false;
        }

        //==[ METHODS ]==================================================================================

        /// <summary>
        /// Sets up the property values this item will reach when previewing a grid configured to drag over the item.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="scale"></param>
        /// <param name="sortingOrder"></param>
        public void SetPreviewProperties(Vector3 position, float scale, int sortingOrder)
        {
            PreviewState.position = position;
            PreviewState.scale = scale;
            PreviewState.sortingOrder = sortingOrder;
        }

        /// <summary>
        /// Sets up the property values when this item is finished dragging and dropped into a grid.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="scale"></param>
        /// <param name="sortingOrder"></param>
        public void SetPlacedProperties(Vector3 position, float scale, int sortingOrder)
        {
            PlacedState.position = position;
            PlacedState.scale = scale;
            PlacedState.sortingOrder = sortingOrder;
        }

        /// <summary>
        /// Snaps instead of animating: resetting the drag target and both weights as well means the
        /// next Update's blend starts and stays at the placed values.
        /// </summary>
        public void SetPlacedPropertiesInstantly(Vector3 position, float scale, int sortingOrder)
        {
            SetPlacedProperties(position, scale, sortingOrder);

            DragState.position = position;
            DragState.scale = scale;
            _touchInfluence = 0;
            _previewInfluence = 0;
            transform.position = position;
            transform.localScale = Vector3.one * scale;
            SetSortingOrder(sortingOrder);
        }

        private void SetSortingOrder(int sortingOrder)
        {
            _sortingGroup.sortingOrder = sortingOrder;
        }

        //==[ INTERFACE : IPointerDownHandler ]==========================================================

        /// <summary>
        /// Implementation for the IPointerDownHandler.
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerDown(PointerEventData eventData)
        {
            // Only one pointer can own a drag; further presses are ignored until that pointer is
            // released.
            if (_touchInfo != null)
                return;

            _touchInfo = eventData;

            HapticFeedback.Trigger(HapticFeedbackPattern.ImpactHeavy);
            if (_sfxUp != null)
            {
                _sfxUp.Play();
            }

            // The drag target is the pointer's world position at full scale in the drag sorting
            // order; HandleGridDrag then starts a preview if the press is over a grid.
            this.DragState.position = GridMinigame.ScreenToWorldPosition(_touchInfo.position);
            this.DragState.scale = 1.0f;
            this.DragState.sortingOrder = GridMinigameItem.SORTING_ORDER_DRAG;

            this.HandleGridDrag(eventData);
        }

        //==[ INTERFACE : IDragHandler ]=================================================================

        /// <summary>
        /// Implementation for the IDragHandler.
        /// </summary>
        /// <param name="eventData"></param>
        public void OnDrag(PointerEventData eventData)
        {
            // Events from any pointer other than the owner are ignored.
            if (eventData != _touchInfo)
                return;

            this.DragState.position = GridMinigame.ScreenToWorldPosition(_touchInfo.position);
            this.DragState.scale = 1.0f;
            this.DragState.sortingOrder = GridMinigameItem.SORTING_ORDER_DRAG;

            this.HandleGridDrag(eventData);
        }

        //==[ INTERFACE : IPointerUpHandler ]============================================================

        /// <summary>
        /// Implementation for the IPointerUpHandler.
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerUp(PointerEventData eventData)
        {
            if (eventData != _touchInfo)
                return;

            this.HandleGridDrop(eventData);

            HapticFeedback.Trigger(HapticFeedbackPattern.ImpactLight);
            if (_sfxDown != null)
            {
                _sfxDown.Play();
            }

            // With no grid holding it, the item stays where it was released and draws at the drag
            // sorting order.
            if (this.PlacedState.grid == null)
            {
                this.PlacedState.position = GridMinigame.ScreenToWorldPosition(_touchInfo.position);
                this.PlacedState.scale = 1.0f;
                this.PlacedState.sortingOrder = GridMinigameItem.SORTING_ORDER_DRAG;
            }

            // Cleared last, so IsBeingTouched stays true throughout the drop.
            _touchInfo = null;
        }
    }//cls:GridMinigamItem
}
