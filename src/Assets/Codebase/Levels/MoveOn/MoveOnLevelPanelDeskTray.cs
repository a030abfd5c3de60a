/*
 * Tray strip that slides up from the bottom of the camera view and hosts the desk's tray grid.
 * Setup builds a container with a grid object whose collider copies _boxCollider's size and
 * offset, then disables the original. Each Update eases the tray between its hidden and raised
 * heights according to IsVisible. LateUpdate keeps it on the camera's x. Setup must run before
 * TrayedItemCount or Flush, since _grid is null until then.
 */
using Levels.Minigames;
using Levels.Minigames.Grid;
using UnityEngine;

namespace Levels.MoveOn
{
    public class MoveOnLevelPanelDeskTray : AbstractMonoBehaviour
    {

        /// <summary>
        /// Height the tray rises above the bottom edge of the view when shown.
        /// </summary>
        public const float HEIGHT = 170f / 1000f;

        public bool IsGridValid
        {
            get { return _grid != null; }
        }

        public bool IsVisible { get; set; }

        public float PositionX
        {
            get { return LevelCamera.Instance.transform.position.x; }
        }

        public int TrayedItemCount
        {
            get { return _grid.ItemCount; }
        }

        [SerializeField]
        private Transform _boxPanel;
        [SerializeField]
        private BoxCollider2D _boxCollider;

        private GridMinigameTrayContainer _container;
        private MoveOnLevelPanelDeskTrayGrid _grid;

        private float _influence;
        private float _inY;
        private float _outY;

        protected override void Awake()
        {
            base.Awake();

            IsVisible = false;

            // Both heights start equal, so the tray does not move until Setup derives the real
            // ones from the camera.
            _inY = -650f / 1000f;
            _outY = -650f / 1000f;
        }

        public void Setup(bool enabled)
        {
            IsVisible = enabled;

            _container = new GameObject("[Shelves]").AddComponent<GridMinigameTrayContainer>();
            _container.transform.SetParent(transform);
            _container.transform.ResetLocalTransforms();

            Rect bounds = RectUtils
                .NewFromCenter(0f, 0f, LevelCamera.Instance.Camera.GetOrthographicWidth() * 2f, LevelCamera.Instance.Camera.orthographicSize * 2f);
            Debug.Log(bounds);

            // Hidden, the tray sits at the bottom edge of the view; shown, it sits HEIGHT above
            // that edge.
            _inY = bounds.yMin + HEIGHT;
            _outY = bounds.yMin;

            GameObject gridTray = new GameObject("[TrayGrid]");
            gridTray.transform.SetParent(_container.transform, false);
            gridTray.transform.ResetLocalTransforms();
            gridTray.transform.localPosition = _boxPanel.localPosition;
            BoxCollider2D gridTrayCollider = gridTray.AddComponent<BoxCollider2D>();
            gridTrayCollider.size = _boxCollider.size;
            gridTrayCollider.offset = _boxCollider.offset;

            _boxCollider.enabled = false;

            _grid = gridTray.AddComponent<MoveOnLevelPanelDeskTrayGrid>();
        }

        protected override void Update()
        {
            base.Update();

            // _influence eases toward 1 while visible and snaps to 0 when hidden, so showing
            // animates with CubicOut but hiding is immediate.
            _influence = MathUtils.FrameLerp(_influence, 1f, IsVisible);

            if (!IsVisible)
            {
                _influence = 0f;
            }

            transform.SetLocalPosition(
                PositionX,
                Mathf.LerpUnclamped(_outY, _inY, Easing.Ease(Easing.Type.CubicOut, 0f, 1f, _influence))
            );
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();

            transform.SetLocalPosition(PositionX);
        }

        public void Flush()
        {
            // After Freeze, AddItem and RemoveItem leave the grid's list unchanged, so the count
            // no longer moves.
            _grid.Freeze();
            _container.Flush();
        }
    }

}
