/*
 * Keeps a tray pinned to the bottom of the screen that follows the camera horizontally and eases
 * vertically between a hidden height and a shown height. Setup builds a container child and, under
 * it, a grid child that copies the serialized panel's local position and collider shape and
 * carries the MovingOut3LevelBoxTrayGrid. Setup must run before TrayedItemCount or Flush are used,
 * since both dereference the grid or container it creates. Each Update blends y from _outY to _inY
 * with CubicOut easing of _influence, and LateUpdate sets x to the camera's x again once other
 * scripts have moved the camera.
 */
using Puzzles.Box;
using Levels.Minigames.Grid;
using UnityEngine;
using UnityEngine.Events;

namespace Levels.MovingOut3
{
    public class MovingOut3LevelBoxTray : AbstractMonoBehaviour
    {
        /// <summary>
        /// Shown height above the screen's bottom edge. With orthographicSize 5 the rect spans y -5
        /// to 5, so _inY = -5 + 0.17 = -4.83 and _outY = -5.
        /// </summary>
        public const float HEIGHT = 0.17f;

        [SerializeField]
        private Transform _boxPanel;
        [SerializeField]
        private BoxCollider2D _boxCollider;

        private GridMinigameTrayContainer _container;
        private MovingOut3LevelBoxTrayGrid _grid;

        /// <summary>
        /// Blend factor passed through CubicOut easing to pick a y between _outY (at 0) and _inY
        /// (at 1).
        /// </summary>
        private float _influence;
        /// <summary>
        /// Both are -0.65 until Setup runs, so before then the tray sits at -0.65 whatever
        /// _influence is.
        /// </summary>
        private float _inY;
        private float _outY;

        #region Properties

        public bool IsGridValid {
            get { return _grid != null; }
        }

        public bool IsVisible { get; set; }

        /// <summary>
        /// The camera's world x, written as the tray's local x in both Update and LateUpdate.
        /// </summary>
        public float PositionX {
            get { return LevelCamera.Instance.transform.position.x; }
        }

        /// <summary>
        /// Reads the grid directly, so it only works after Setup; IsGridValid reports whether the
        /// grid exists yet.
        /// </summary>
        public int TrayedItemCount
        {
            get { return _grid.ItemCount; }
        }

        #endregion

        #region Init

        protected override void Awake()
        {
            base.Awake();

            IsVisible = false;

            _inY = -0.65f;
            _outY = -0.65f;
        }

        /// <summary>
        /// Each call creates a new container and grid under this tray, so it is meant to run once
        /// per tray.
        /// </summary>
        public void Setup(bool enabled)
        {
            IsVisible = enabled;

            _container = new GameObject("[Shelves]").AddComponent<GridMinigameTrayContainer>();
            _container.transform.SetParent(transform);
            _container.transform.ResetLocalTransforms();

            // Get screen rect
            var screenRect = RectUtils.NewFromCenter(0, 0, LevelCamera.Instance.Camera.GetOrthographicWidth()*2, LevelCamera.Instance.Camera.orthographicSize*2);
            
            // The rect is built around (0, 0) rather than the camera position, so its y bounds are
            // used as local offsets from the tray's parent.
            Debug.Log(screenRect);

            // Set inY/outY using bounds
            _inY = screenRect.yMin + HEIGHT;
            _outY = screenRect.yMin;

            // Setup grid
            var trayGridGo = new GameObject("[TrayGrid]");
            // Passing false keeps local values, so the grid sits relative to the container rather
            // than keeping a world position.
            trayGridGo.transform.SetParent(_container.transform, false);
            trayGridGo.transform.ResetLocalTransforms();
            // Puts the grid where the serialized box panel sits locally, but now under the
            // container.
            trayGridGo.transform.localPosition = _boxPanel.localPosition;

            var boxCollider = trayGridGo.AddComponent<BoxCollider2D>();
            // Copying size and offset gives the new grid the same hit area as the serialized
            // collider.
            boxCollider.size = _boxCollider.size;
            boxCollider.offset = _boxCollider.offset;

            _grid = trayGridGo.AddComponent<MovingOut3LevelBoxTrayGrid>();
        }

        #endregion

        #region Updates

        protected override void Update()
        {
            base.Update();

            _influence = MathUtils.FrameLerp(_influence, 1, IsVisible);

            // CubicOut makes the motion fast at first and slow near the target; e.g. _influence
            // 0.5 eases to 0.875, giving -5 + 0.875 * 0.17 ≈ -4.85.
            transform.SetLocalPosition(PositionX, Mathf.LerpUnclamped(_outY, _inY, Easing.Ease(Easing.Type.CubicOut, 0, 1, _influence)));
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();

            // Repeats the x update after every Update has run, so a camera moved earlier in this
            // frame is matched before rendering.
            transform.SetLocalPosition(PositionX);
        }

        #endregion

        public void Flush()
        {
            // Freezing first makes the grid's AddItem and RemoveItem ignore changes, so its list
            // stays as it was while the container flushes.
            _grid.Freeze();
            _container.Flush();
        }
    }
}
