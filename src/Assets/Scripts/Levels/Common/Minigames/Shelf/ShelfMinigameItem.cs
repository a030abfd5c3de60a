/*
 * A draggable minigame piece that holds three target poses (drag, shelf and preview), each made of
 * a position, a scale and a sorting order. Every Update it eases its transform toward a blend of
 * those poses. Touch callbacks from child Touchables set the drag pose and raise move events that
 * shelves listen to. Shelves answer through BeginPreview, Preview, EndPreview, BeginShelf and
 * UpdateOnShelf, which only write target values. While enabled, the item sits in the shared shelf
 * item list, and in Awake it adds TRAY and STORAGE to its allowed shelf IDs. The shelf an item is
 * on is stored here, not on the shelves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Levels.Minigames.Shelf
{
	[SelectionBase()]
	public class ShelfMinigameItem : AbstractMonoBehaviour
	{
		/// <summary>
		/// Default is used while dragging; tray and storage orders are lower, so a dragged item
		/// draws above shelved ones.
		/// </summary>
		public const int SORTING_ORDER_DEFAULT = 30000;
		public const int SORTING_ORDER_TRAY = 20000;
		public const int SORTING_ORDER_STORAGE = 19500;

		// Delegates
		//---------------------------------------------

		public delegate void OnChangeHandler( ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo );

		// Components
		//---------------------------------------------

		private SpriteRenderer _spriteRenderer;

		// Fields
		//---------------------------------------------

		[SerializeField()]
		private float _width = 0.1f;
		/// <summary>
		/// Matched against each shelf's ShelfID in IsShelfValid; Awake appends to this array.
		/// </summary>
		[SerializeField()]
		private string[] _validShelfIDs = new string[] { "DEFAULT" };
		[SerializeField()]
		private bool _trayable = true; // so we don't need to add this to every single item in the inspector
		[SerializeField()]
		private bool _storageable = true; // so we don't need to add this to every single item in the inspector

		// State
		//---------------------------------------------

		private TouchInfo _touchInfo;
		/// <summary>
		/// Weights from 0 to 1, eased toward 1 while touched or previewed; Update uses them to mix
		/// the poses.
		/// </summary>
		private float _touchInfluence;
		private float _previewInfluence;
		
		// Properties
		//---------------------------------------------

		public bool IsBeingTouched { get { return _touchInfo != null; } }
		public bool IsBeingPreviewed { get { return PreviewShelf != null; } }
		public bool IsShelved { get { return Shelf != null; } }

		// State Property: Drag
		//-------------------------

		public Vector3 DragPosition { get; private set; }

		// State Property: Shelf
		//-------------------------

		public Vector3 ShelfPosition { get; private set; }

		// State Property: Preview
		//-------------------------

		public Vector3 PreviewPosition { get; private set; }

		// Scale Property: Drag
		//-------------------------

		public float DragScale { get; private set; }

		// Scale Property: Shelf
		//-------------------------

		public float ShelfScale { get; private set; }

		// Scale Property: Preview
		//-------------------------

		public float PreviewScale { get; private set; }

		// Sorting Order Property: Drag
		//-------------------------

		public int DragSortingOrder { get; private set; }

		// Sorting Order Property: Shelf
		//-------------------------

		public int ShelfSortingOrder { get; private set; }

		// Sorting Order Property: Preview
		//-------------------------

		public int PreviewSortingOrder { get; private set; }

		// Shelf Property
		//-------------------------

		public ShelfMinigameAbstractShelf PreviewShelf { get; private set; }

		// Shelf Property
		//-------------------------

		public ShelfMinigameAbstractShelf Shelf { get; private set; }

		/// <summary>
		/// The preview shelf wins over the shelf; empty string when neither is set.
		/// </summary>
		public string ShelfOrPreviewID { get { return GetShelfID(); } }
		public string ShelfID { get { return Shelf != null ? Shelf.ShelfID : string.Empty; } }
		public string PreviewShelfID { get { return PreviewShelf != null ? PreviewShelf.ShelfID : string.Empty; } }

		/// <summary>
		/// True only when resting on a shelf, neither held nor previewed anywhere.
		/// </summary>
		public bool IsShelvedAndIdle
		{
			get
			{
				if ( IsBeingTouched ) { return false; }
				if ( IsBeingPreviewed ) { return false; }
				if ( !IsShelved ) { return false; }

				return true;
			}
		}

		public float Width { get { return _width; } }
		public Rect Rect { get { return GetRect(); } }
		/// <summary>
		/// Collider rect measured once in Start, so GetScaleInArea sizes against the starting size
		/// rather than an already shrunk one.
		/// </summary>
		public Rect StaticRect { get; private set; }
		/// <summary>
		/// Offset from the collider center to the transform pivot; shelves add it to a target point
		/// so the collider center, not the pivot, lands there.
		/// </summary>
		public Vector2 CenterOffset { get { return (Vector2)transform.position - GetRect().center; } }

		// Events
		//---------------------------------------------

		public event OnChangeHandler OnMoveBeginEvent;
		public event OnChangeHandler OnMoveEvent;
		public event OnChangeHandler OnMoveEndEvent;
		/// <summary>
		/// Raised every Update with the chosen order, even when it did not change.
		/// </summary>
		public event Action<int> OnSortingOrderChangeEvent;

		// Initialization
		//---------------------------------------------

		protected override void OnEnable()
		{
			base.OnEnable();

			// Items register while enabled, so shelves whose Start runs later see them.
			ShelfMinigameAbstractShelf.RegisterItem( this );
		}

		protected override void OnDisable()
		{
			base.OnDisable();

			ShelfMinigameAbstractShelf.UnregisterItem( this );
		}

		protected override void Awake()
		{
			base.Awake();

			// May be null; SetSortingOrder checks for that.
			_spriteRenderer = GetComponent<SpriteRenderer>();

			// All three poses start at the scene position, scale 1 and the default order, so
			// blending changes nothing until a touch or a shelf moves one.
			DragPosition = transform.position;
			ShelfPosition = transform.position;
			PreviewPosition = transform.position;

			DragScale = 1f;
			ShelfScale = 1f;
			PreviewScale = 1f;
		
			DragSortingOrder = SORTING_ORDER_DEFAULT;
			ShelfSortingOrder = SORTING_ORDER_DEFAULT;
			PreviewSortingOrder = SORTING_ORDER_DEFAULT;

			// Example: with the serialized default and both flags on, the list becomes DEFAULT,
			// TRAY, STORAGE.
			var shelves = new List<string>( _validShelfIDs );

			if ( _trayable ) {
				shelves.Add( "TRAY" );
			}

			if ( _storageable ) {
				shelves.Add( "STORAGE" );
			}

			_validShelfIDs = shelves.ToArray();

			// Includes inactive children, so touch areas activated later still route to this item.
			var touchables = GetComponentsInChildren<Touchable>( true );

			foreach ( var touchable in touchables ) {
				touchable.OnTouchBeginEvent += OnTouchBegin;
				touchable.OnTouchingEvent += OnTouching;
				touchable.OnTouchEndEvent += OnTouchEnd;
			}
		}

		// Functions
		//---------------------------------------------

		protected override void Start()
		{
			base.Start();

			StaticRect = GetRect();
		}

		protected override void Update()
		{
			base.Update();

			// Frame-rate dependent easing: with a LocalDeltaTime of 0.02, the touch weight covers
			// 20% of its remaining gap each frame and the preview weight covers 40%.
			_touchInfluence = Mathf.Lerp( _touchInfluence, IsBeingTouched ? 1f : 0f, LocalDeltaTime * 10f );
			_previewInfluence = Mathf.Lerp( _previewInfluence, IsBeingPreviewed ? 1f : 0f, LocalDeltaTime * 20f );

			// Blend order is shelf to drag by touch weight, then that result to preview by preview
			// weight, so a fully active preview overrides both.
			var position = Vector3.Lerp( ShelfPosition, DragPosition, _touchInfluence );
			var scale = Mathf.Lerp( ShelfScale, DragScale, _touchInfluence );
			var sortingOrder = DragSortingOrder;

			position = Vector3.Lerp( position, PreviewPosition, _previewInfluence );
			scale = Mathf.Lerp( scale, PreviewScale, _previewInfluence );

			// Drag order by default, shelf order when resting, and preview order whenever
			// previewed; the last check wins.
			if ( IsShelved && !IsBeingTouched ) {
				sortingOrder = ShelfSortingOrder;
			}

			if ( IsBeingPreviewed ) {
				sortingOrder = PreviewSortingOrder;
			}

			var smooth = 25f;

			// A second smoothing pass, so the transform approaches its targets gradually even when
			// a pose jumps.
			transform.position = Vector3.Lerp( transform.position, position, LocalDeltaTime * smooth );
			transform.localScale = Vector3.Lerp( transform.localScale, Vector3.one * scale, LocalDeltaTime * smooth );
			SetSortingOrder( sortingOrder );
		}

		private Rect GetRect()
		{
			var bounds = gameObject.GetColliderBounds();

			var rect = RectUtils.NewFromCenter(
				bounds.center.x,
				bounds.center.y,
				bounds.size.x,
				bounds.size.y
			);

			return rect;
		}

		/// <summary>
		/// Find the scale needed for this object to fit inside of the supplied 2D area.
		/// </summary>
		public float GetScaleInArea( Vector2 area )
		{
			// Example: a StaticRect of 0.4 by 0.2 and an area of 0.2 by 0.15 give ratios 0.5 and
			// 0.75, so the scale is 0.5; the cap of 1 means an item is never enlarged.
			var rect = StaticRect;
			var x = area.x / rect.width;
			var y = area.y / rect.height;
			var scale = Mathf.Min( x, y, 1f );

			return scale;
		}

		public bool IsShelfValid( ShelfMinigameAbstractShelf shelf )
		{
			for ( int i = 0; i < _validShelfIDs.Length; i++ ) {
				if ( shelf.ShelfID == _validShelfIDs[i] ) {
					return true;
				}
			}

			return false;
		}

		public void OnComplete()
		{
			// Disables every child Touchable, including inactive ones, so the item can no longer
			// be dragged.
			var touchables = GetComponentsInChildren<Touchable>( true );

			foreach ( var touchable in touchables ) {
				touchable.enabled = false;
			}
		}

		private string GetShelfID()
		{
			var shelfID = Shelf == null ? string.Empty : Shelf.ShelfID;

			if ( PreviewShelf != null ) {
				shelfID = PreviewShelf.ShelfID;
			}

			return shelfID;
		}

		private void SetSortingOrder( int sortingOrder )
		{
			if ( _spriteRenderer != null ) {
				_spriteRenderer.sortingOrder = sortingOrder;
			}

			if ( OnSortingOrderChangeEvent != null ) {
				OnSortingOrderChangeEvent.Invoke( sortingOrder );
			}
		}

		// Events
		//---------------------------------------------

		public void OnTouchBegin( TouchInfo touch )
		{
			_touchInfo = touch;

			if ( OnMoveBeginEvent != null ) {
				OnMoveBeginEvent.Invoke( this, ShelfMinigame.ScreenToWorldPosition( touch.position ), touch );
			}
		}

		private void OnTouching( TouchInfo touch )
		{
			// The drag pose follows the finger in world space; scale and order reset so a dragged
			// item shows at full size above the shelves.
			DragPosition = ShelfMinigame.ScreenToWorldPosition( touch.position );
			DragScale = 1f;
			DragSortingOrder = SORTING_ORDER_DEFAULT;

			if ( OnMoveEvent != null ) {
				// Passes the TouchInfo stored at touch begin, not the one received here.
				OnMoveEvent.Invoke( this, DragPosition, _touchInfo );
			}
		}

		private void OnTouchEnd( TouchInfo touch )
		{
			// Cleared before the end event is raised, so handlers already see IsBeingTouched as
			// false.
			_touchInfo = null;

			if ( OnMoveEndEvent != null ) {
				OnMoveEndEvent.Invoke( this, ShelfMinigame.ScreenToWorldPosition( touch.position ), touch );
			}
		}

		// Functions: Manipulate preview shelf
		//-------------------------

		public void BeginPreview( ShelfMinigameAbstractShelf shelf )
		{
			// When the item switches from one preview shelf to another, the old preview pose
			// becomes the drag pose and the preview weight drops to zero, so the item starts from
			// where it was shown instead of jumping.
			if ( PreviewShelf != null ) {
				DragPosition = PreviewPosition;
				DragScale = PreviewScale;
				DragSortingOrder = PreviewSortingOrder;
				_previewInfluence = 0f;
			}

			PreviewShelf = shelf;
		}

		public void Preview( Vector3 position, float scale, int sortingOrder )
		{
			PreviewPosition = position;
			PreviewScale = scale;
			PreviewSortingOrder = sortingOrder;
		}

		public void EndPreview()
		{
			PreviewShelf = null;
		}

		// Functions: Manipulate shelf
		//-------------------------

		public void BeginShelf( ShelfMinigameAbstractShelf shelf )
		{
			// Copies the preview pose into both the drag and shelf poses, so the fading preview
			// weight does not pull the item away from where it was previewed.
			PreviewShelf = null;
			Shelf = shelf;

			DragPosition = PreviewPosition;
			ShelfPosition = PreviewPosition;
			ShelfScale = PreviewScale;
			ShelfSortingOrder = PreviewSortingOrder;
		}

		/// <summary>
		/// Called by shelves every frame to move the resting pose; the item eases toward it in
		/// Update.
		/// </summary>
		public void UpdateOnShelf( Vector3 position, float scale, int sortingOrder )
		{
			ShelfPosition = position;
			ShelfScale = scale;
			ShelfSortingOrder = sortingOrder;
		}
	}
}
