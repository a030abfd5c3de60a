/*
 * Builds and animates the tray strip along the bottom of the camera view. Setup creates a
 * container holding a TRAY shelf with a box collider across the screen width and, optionally, a
 * STORAGE shelf at its right end, then places the given items on the tray shelf. Update slides the
 * tray up or down with its visibility and slides the storage panel in from the right. LateUpdate
 * keeps the tray on the camera's x. OnComplete locks both shelves and lets the container animate
 * out.
 */
using System;
using UnityEngine;

namespace Levels.Minigames.Shelf
{
	public class ShelfMinigameTray : AbstractMonoBehaviour
	{
		/// <summary>
		/// Height of the tray band in world units; the shelf collider is this tall.
		/// </summary>
		public const float HEIGHT = 0.17f;
		private const float STORAGE_WIDTH = 0.21f;
		/// <summary>
		/// Width taken from the tray shelf for the storage area when storage is shown.
		/// </summary>
		private const float STORAGE_SLOT_WIDTH = 0.19999999f;

		// Components
		//---------------------------------------------

		[Header( "Storage" )]
		[SerializeField()]
		private SpriteRenderer _storagePanel;

		[Space( 5f )]
		[SerializeField()]
		private Transform _storageIconContainer;
		[SerializeField()]
		private SpriteRenderer _storageIconBack;
		[SerializeField()]
		private SpriteRenderer _storageIconFront;

		// State
		//---------------------------------------------

		private ShelfMinigameTrayContainer _container;
		private ShelfMinigameTrayShelf _shelf;
		private ShelfMinigameTrayStorageShelf _storage;

		/// <summary>
		/// Visibility weights from 0 to 1, eased by FrameLerp and then CubicOut to place the tray
		/// between its out and in positions.
		/// </summary>
		private float _influence;
		private float _inY;
		private float _outY;

		private float _storageInfluece;
		private float _storageInX;
		private float _storageOutX;

		// Properties
		//---------------------------------------------

		public bool IsVisible { get; set; }
		public bool IsStorageVisible { get; private set; }

		public int SlotCount { get; private set; }
		public float PositionX { get { return LevelCamera.Instance.transform.position.x; } }

		/// <summary>
		/// Valid only after Setup, which creates _shelf.
		/// </summary>
		public int TrayedItemCount { get { return _shelf.ItemCount; } }
		public int StorageItemCount { get { return _storage != null ? _storage.ItemCount : 0; } }

		// Initialization
		//---------------------------------------------

		protected override void Awake()
		{
			base.Awake();

			var sceneItems = FindObjectsOfType<ShelfMinigameItem>();

			foreach ( var sceneItem in sceneItems ) {
				sceneItem.OnMoveEndEvent += OnItemReleased;
			}

			IsVisible = false;
			IsStorageVisible = false;

			// Both are placeholders until Setup computes the real in and out heights.
			_inY = -0.65f;
			_outY = -0.65f;
		}

		private void OnItemReleased( ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo )
		{
			if ( item.IsShelved ) { return; }
			if ( item.IsBeingPreviewed ) { return; }
			if ( item.IsBeingTouched ) { return; }
		}

		public void Setup( bool enabled, bool showStorage, int slotCount, ShelfMinigameItem[] trayedItems )
		{
			IsVisible = enabled;
			IsStorageVisible = showStorage;
			SlotCount = slotCount;

			_container = new GameObject( "[Shelves]" ).AddComponent<ShelfMinigameTrayContainer>();
			_container.transform.SetParent( transform );
			_container.transform.ResetLocalTransforms();

			// Screen rect centered on the origin, twice GetOrthographicWidth wide and twice
			// orthographicSize high; the tray follows the camera's x separately.
			var screenRect = RectUtils.NewFromCenter( 0, 0, LevelCamera.Instance.Camera.GetOrthographicWidth() * 2f, LevelCamera.Instance.Camera.orthographicSize * 2 );

			// Example: an orthographicSize of 0.5 gives a yMin of -0.5, so the tray sits at -0.33
			// when shown and at -0.5 when hidden, which pushes the band below the bottom edge.
			_inY = screenRect.yMin + HEIGHT;
			_outY = screenRect.yMin;

			_storageInX = screenRect.xMax - STORAGE_WIDTH;
			_storageOutX = screenRect.xMax;

			// The local rect hangs below the tray origin, from -HEIGHT to 0, and spans the full
			// screen width.
			var rect = new Rect( -screenRect.width / 2f, -HEIGHT, screenRect.width, HEIGHT );

			if ( showStorage ) {
				// Example: a width of 1.78 leaves the shelf 1.58 wide, from -0.89 to 0.69, and the
				// storage rect then covers 0.69 to 0.89.
				rect.width -= STORAGE_SLOT_WIDTH;
			}

			var shelfGameObject = new GameObject( "[Shelf]" );
			shelfGameObject.transform.SetParent( _container.transform, false );
			shelfGameObject.transform.ResetLocalTransforms();
			shelfGameObject.transform.localPosition = rect.center;

			var shelfBoxCollider2D = shelfGameObject.AddComponent<BoxCollider2D>();
			shelfBoxCollider2D.size = new Vector2( rect.width, rect.height );

			_shelf = shelfGameObject.AddComponent<ShelfMinigameTrayShelf>();
			// Called right after AddComponent and before the shelf's Start, which needs the rects
			// array allocated by this call.
			_shelf.Setup( slotCount );

			if ( showStorage ) {
				var storageRect = rect;
				storageRect.x += storageRect.width;
				storageRect.width = STORAGE_SLOT_WIDTH;

				var storageGameObject = new GameObject( "[Storage]" );
				storageGameObject.transform.SetParent( _container.transform, false );
				storageGameObject.transform.ResetLocalTransforms();
				storageGameObject.transform.localPosition = storageRect.center;

				var storageBoxCollider2D = storageGameObject.AddComponent<BoxCollider2D>();
				storageBoxCollider2D.size = new Vector2( storageRect.width, storageRect.height );

				_storage = storageGameObject.AddComponent<ShelfMinigameTrayStorageShelf>();
			}

			for ( int i = 0; i < trayedItems.Length; i++ ) {
				// No touch is involved; ShelveItem skips any item whose valid IDs lack TRAY.
				_shelf.ShelveItem( trayedItems[i], trayedItems[i].transform.position, null );
			}
		}

		public void OnComplete()
		{
			_shelf.OnComplete();

			if ( _storage != null ) {
				_storage.OnComplete();
			}

			// The shelves are disabled first; the container then slides down and destroys itself
			// along with both shelf objects.
			_container.OnComplete();
		}

		// Functions
		//---------------------------------------------

		protected override void Update()
		{
			base.Update();

			_influence = MathUtils.FrameLerp( _influence, 0.3f, IsVisible );
			transform.SetLocalPosition( x: PositionX, y: Mathf.LerpUnclamped( _outY, _inY, Easing.Ease( Easing.Type.CubicOut, 0f, 1f, _influence ) ) );

			_storageInfluece = MathUtils.FrameLerp( _storageInfluece, 0.3f, IsStorageVisible );
			_storagePanel.transform.SetLocalPosition( x: Mathf.LerpUnclamped( _storageOutX, _storageInX, Easing.Ease( Easing.Type.CubicOut, 0f, 1f, _storageInfluece ) ) );
		}

		protected override void LateUpdate()
		{
			base.LateUpdate();

			// Reapplies the camera's x after all Update calls, so the tray stays aligned even if
			// the camera moved later in the frame.
			transform.SetLocalPosition( x: PositionX );
		}
	}
}
