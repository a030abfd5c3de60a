/*
 * Builds a tray along the bottom of the level camera's view. Setup makes a container holding a
 * tray grid and, when asked, a storage grid, each sized by a BoxCollider2D worked out from the
 * camera's extents. Update eases the tray between hidden and shown heights and slides the storage
 * panel in or out, while LateUpdate keeps the tray at the camera's x. Flush freezes the grids and
 * lets the container animate away. Setup must run before TrayedItemCount or Flush are used, since
 * both read objects it creates.
 */
using Levels.Minigames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Levels.Minigames.Grid
{
	public class GridMinigameTray : AbstractMonoBehaviour
	{
		/// <summary>
		/// Height of the tray strip: the tray grid's collider height, and how far the shown tray
		/// sits above the bottom edge of the view.
		/// </summary>
		public const float HEIGHT = 0.17f;
		/// <summary>
		/// Width carved from the tray's right end for storage, and also the distance the storage
		/// panel slides.
		/// </summary>
		private const float STORAGE_WIDTH = 0.2f;
		private const float STORAGE_HEIGHT_MULTIPLIER = 1.15f;
		
		[Header("Storage")]
		[SerializeField] private Transform                  _storagePanel                   = null;
		
		[Header("Audio")]
		[SerializeField] private FMODUnity.StudioEventEmitter _sfxStorageAdd 			= null;
		[SerializeField] private FMODUnity.StudioEventEmitter _sfxStorageRemove 		= null;
		
		private GridMinigameTrayContainer                   _container                      = null;
		private GridMinigameTrayGrid                        _trayGrid                       = null;
		private GridMinigameTrayStorageGrid                 _storageGrid                    = null;
		
		[SerializeField] private bool 						_startStorageVisible			= true;
		
		/// <summary>
		/// Eased 0..1 progress toward the visible states; the In/Out fields below are the positions
		/// these blend between, filled in by Setup.
		/// </summary>
		private float                                       _influence                      = 0f;
		private float                                       _inY                            = 0;
		private float                                       _outY                           = 0f;
		private float                                       _storageInfluece                = 0f;
		private float                                       _storageInX                     = 0f;
		private float                                       _storageOutX                    = 0f;
		
		//--------------------------------------
		// Getters / Setters
		//--------------------------------------
		
		public bool   IsVisible       { get;        set; }
		public bool   IsStorageVisible { get; private set; } = true;
		public float  PositionX       => LevelCamera.Instance.transform.position.x;
		public int    TrayedItemCount => _trayGrid.ItemCount;
		public int    StorageItemCount => _storageGrid != null ? _storageGrid.ItemCount : 0;
		
		//--------------------------------------
		// Initialization
		//--------------------------------------
		
		protected override void Awake()
		{
			base.Awake();
			
			IsVisible = false;
			IsStorageVisible = _startStorageVisible;

			// Until Setup runs both heights are equal, so the tray rests at y -0.65 whatever
			// IsVisible says.
			_inY     = -0.65f;
			_outY    = -0.65f;
		}

		public void Setup(bool enabled, bool showStorage, GridMinigameItem[] trayedItems)
		{
			IsVisible = enabled;
			IsStorageVisible = showStorage;

			// The container parents both grids so that Flush can drop and destroy them together.
			_container = new GameObject("[Shelves]").AddComponent<GridMinigameTrayContainer>();
			_container.transform.SetParent(transform);
			_container.transform.ResetLocalTransforms();
            
			// Camera view centred on the origin: orthographic size 1 and width 1.5 give x
			// -1.5..1.5 and y -1..1, so the tray shows at y -0.83, hides at -1.612, and storage
			// slides between x 1.3 and 1.5.
			Rect camRect = RectUtils.NewFromCenter(0, 0, LevelCamera.Instance.Camera.GetOrthographicWidth() * 2, LevelCamera.Instance.Camera.orthographicSize * 2);

			Debug.Log (camRect);
			
			_inY     = camRect.yMin + HEIGHT;
			_outY    = camRect.yMin - 0.612f;

			_storageInX  = camRect.xMax - STORAGE_WIDTH;
			_storageOutX = camRect.xMax;
			
			// The tray grid rect hangs HEIGHT below the tray origin (y -0.17..0); with width 3 and
			// storage it spans x -1.5..1.3.
			Rect rect = new Rect(-camRect.width/2, -HEIGHT, camRect.width, HEIGHT);
			if (showStorage)
			{
				rect.width -= STORAGE_WIDTH;
			}
			
			Debug.Log (rect);
			
			GameObject gridObject = new GameObject("[TrayGrid]");
			gridObject.transform.SetParent(_container.transform, false);
			gridObject.transform.ResetLocalTransforms();
			gridObject.transform.localPosition = rect.center;
			
			BoxCollider2D gridCollider = gridObject.AddComponent<BoxCollider2D>();
			gridCollider.size = new Vector2(rect.width, rect.height);
			
			_trayGrid = gridObject.AddComponent<GridMinigameTrayGrid>();

			if (showStorage)
			{
				// Storage starts where the tray rect ends and keeps the same bottom, so its taller
				// height pokes above the tray strip.
				Rect storageRect = rect;
				storageRect.height = rect.height * STORAGE_HEIGHT_MULTIPLIER;
				storageRect.x += storageRect.width;
				storageRect.width   = STORAGE_WIDTH;
				
				GameObject storageObject = new GameObject("[Storage]");
				storageObject.transform.SetParent(_container.transform, false);
				storageObject.transform.ResetLocalTransforms();
				storageObject.transform.localPosition = storageRect.center;
				
				BoxCollider2D storageCollider = storageObject.AddComponent<BoxCollider2D>();
				storageCollider.size = new Vector2(storageRect.width, storageRect.height);
				
				_storageGrid = storageObject.AddComponent<GridMinigameTrayStorageGrid>();
				_storageGrid.OnItemAddedEvent += OnItemAddedToStorage;
				_storageGrid.OnItemRemovedEvent += OnItemRemovedFromStorage;
			}
			
			// Put items in
			_trayGrid.Setup(trayedItems);
		}

		//--------------------------------------
		// Life Cycle
		//--------------------------------------
		
		protected override void Update()
		{
			base.Update();
			
			// The CubicOut-eased influence picks a height between hidden and shown; the storage
			// panel below follows the same scheme on x.
			_influence = MathUtils.FrameLerp(_influence, 0.5f, IsVisible);
			transform.SetLocalPosition(PositionX, Mathf.LerpUnclamped(_outY, _inY, Easing.Ease(Easing.Type.CubicOut, 0f, 1f, _influence)));
			
			_storageInfluece = MathUtils.FrameLerp(_storageInfluece, 0.5f, IsStorageVisible);
			_storagePanel.transform.SetLocalPosition(Mathf.LerpUnclamped(_storageOutX, _storageInX, Easing.Ease(Easing.Type.CubicOut, 0f, 1f, _storageInfluece)));
		}

		protected override void LateUpdate()
		{
			base.LateUpdate();
			
			// Re-applies the camera x late in the frame, picking up any camera movement made
			// during Update.
			transform.SetLocalPosition(PositionX);
		}

		public void Flush()
		{
			// Freezing first makes both grids ignore adds and removes while the container drops
			// away.
			_trayGrid.Freeze();
			if (_storageGrid != null)
			{
				_storageGrid.Freeze();
			}
			
			_container.Flush();
		}
		
		//--------------------------------------
		// Events
		//--------------------------------------
		
		private void OnItemAddedToStorage(GridMinigameItem item)
		{
			// Sound is optional, and the handlers ignore which item moved.
			if (_sfxStorageAdd != null)
			{
				_sfxStorageAdd.Play();
			}
		}
		
		private void OnItemRemovedFromStorage(GridMinigameItem item)
		{
			if (_sfxStorageRemove != null)
			{
				_sfxStorageRemove.Play();
			}
		}
	}
}
