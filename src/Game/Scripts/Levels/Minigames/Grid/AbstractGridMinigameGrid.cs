/*
 * Base for grid drop targets that items can be previewed over, added to and removed from. Each
 * instance joins a static list in Awake and leaves it in OnDestroy, so SceneCount and GetSceneGrid
 * index the live grids. Hit tests map the BoxCollider2D's world bounds to a screen rectangle
 * through the level camera on each call, then test points against it. Here the item hooks do
 * nothing beyond calling an empty Log, and CanItemBeAdded returns false, so a subclass must
 * override them to accept items.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Levels.Minigames.Grid
{
    public abstract class AbstractGridMinigameGrid : AbstractMonoBehaviour
    {
        #region Private Variables

        private const bool LOG = false;

        /// <summary>
        /// Cached list of scene grids.
        /// </summary>
        private static List<AbstractGridMinigameGrid> _grids = new List<AbstractGridMinigameGrid>();

        /// <summary>
        /// List of the touches registered on this grid.
        /// </summary>
        private List<int> _touches = new List<int>();

        protected BoxCollider2D _collider;
        /// <summary>
        /// Rebuilt on every hit test from the collider and the current camera.
        /// </summary>
        protected Rect _screenRect = new Rect();

        #endregion

        #region Abstract Properties

        public abstract string GridID { get; }
        public abstract int ItemCount { get; }

        #endregion

        #region Properties

        public static int SceneCount => _grids.Count;

        /// <summary>
        /// The index must be in [0, SceneCount); the list is ordered by Awake order, with removals
        /// closing gaps.
        /// </summary>
        public static AbstractGridMinigameGrid GetSceneGrid(int index)
        {
            return _grids[index];
        }

        public virtual int GridPriority => 0;

        #endregion

        #region Monobehaviour

        protected override void Awake()
        {
            base.Awake();

            // The check keeps the list free of duplicates.
            if (!_grids.Contains(this))
            {
                _grids.Add(this);
            }

            // A collider is added when none exists, so hit tests always have bounds; a newly added
            // one starts with its default size.
            _collider = GetComponent<BoxCollider2D>();

            if (_collider == null)
            {
                _collider = gameObject.AddComponent<BoxCollider2D>();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (_grids.Contains(this))
            {
                _grids.Remove(this);
            }
        }

        #endregion

        #region Grid

        public void UpdateScreenRect()
        {
            // The centre is the transform position plus the collider offset. The offset and size
            // are used as given, without the transform's scale or rotation.
            Vector3 point = transform.position + (Vector3)_collider.offset;
            _screenRect = new Rect();
            // The lower and upper world corners are projected to screen space and become the
            // rectangle's min and max.
            _screenRect = _screenRect.SetMin(LevelCamera.Instance.Camera.WorldToScreenPoint(point - (Vector3)_collider.size / 2));
            _screenRect = _screenRect.SetMax(LevelCamera.Instance.Camera.WorldToScreenPoint(point + (Vector3)_collider.size / 2));
        }

        public bool ContainsWorldPoint(Vector3 point)
        {
            // Recomputed first so that any camera movement since the last call is reflected.
            UpdateScreenRect();

            return _screenRect.Contains(LevelCamera.Instance.Camera.WorldToScreenPoint(point));
        }

        public bool ContainsScreenPoint(Vector2 point)
        {
            UpdateScreenRect();

            return _screenRect.Contains(point);
        }

        #endregion

        #region Items

        public virtual void OnItemPreviewBegin(GridMinigameItem item, Vector3 position)
        {
            Log($"{"Previewing:".Colored(MoreColors.GreenYellow)}{" BEGIN".Colored(MoreColors.GreenYellow)}", item);
        }

        public virtual void OnItemPreviewing(GridMinigameItem item, Vector3 position)
        {
            Log($"{"Previewing:".Colored(MoreColors.GreenYellow)}{" STAY".Colored(MoreColors.DimGray)}", item);
        }

        public virtual void OnItemPreviewEnd(GridMinigameItem item, Vector3 position)
        {
            Log($"{"Previewing:".Colored(MoreColors.GreenYellow)}{" END".Colored(MoreColors.OrangeRed)}", item);
        }

        /// <summary>
        /// Items are refused unless a subclass overrides this.
        /// </summary>
        public virtual bool CanItemBeAdded(GridMinigameItem item, Vector3 position)
        {
            Log($"{"Item: ".Colored(MoreColors.DodgerBlue)}{"CAN ADD?".Colored(Color.yellow)}", item);
            return false;
        }

        public virtual void AddItem(GridMinigameItem item, Vector3 position)
        {
            Log($"{"Item: ".Colored(MoreColors.DodgerBlue)}{"ADD".Colored(Color.green)}", item);
        }

        public virtual void RemoveItem(GridMinigameItem item)
        {
            Log($"{"Item: ".Colored(MoreColors.DodgerBlue)}{"REMOVE".Colored(Color.red)}", item);
        }

        private void Log(string v, GridMinigameItem item)
        {
        }

        #endregion
    }
}
