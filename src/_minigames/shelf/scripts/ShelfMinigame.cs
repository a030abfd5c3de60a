/*
 * Treats a shelf as a line from this object's position to position + _end. Items shelved or
 * previewed on it snap onto that line, and their sorting order is interpolated from their distance
 * along it. Each frame, Update pushes overlapping items apart along the line. CanItemFit checks
 * space by subtracting the widths of other shelved and previewed items from the shelf length.
 * Start sets StartPosition, EndPosition, LineDistance and the forward helper that the positional
 * helpers rely on, and it shelves scene items already lying within 0.05 of the line.
 */
using UnityEngine;

namespace Levels.Minigames.Shelf
{
    [RequireComponent(typeof(Touchable))]
    public class ShelfMinigame : ShelfMinigameAbstractShelf
    {
        #region Types
        public enum SortingDirection
        {
            Right, Left
        }
        #endregion

        #region Constants
        public const string ID_DEFAULT = "DEFAULT";
        public const string ID_TRAY = "TRAY";
        public const string ID_STORAGE = "STORAGE";
        #endregion

        #region Fields
        [SerializeField]
        private string _shelfID = ID_DEFAULT;

        [Space(10)]
        [SerializeField]
        private Vector2 _end = new Vector2(0.5f, 0f);
        [SerializeField]
        private int _sortingOrder;
        [SerializeField]
        private SortingDirection _sortingDirection;
        private Transform _forwardHelper;
        #endregion

        #region Properties
        public override string ShelfID { get { return _shelfID; } }

        public Vector3 StartPosition { get; private set; }
        public Vector3 EndPosition { get; private set; }
        public float LineDistance { get; private set; }
        /// <summary>
        /// Right makes orders rise from base+1 at the start to base+101 at the end; Left reverses
        /// that.
        /// </summary>
        public int SortingOrderMin { get { return _sortingDirection == SortingDirection.Right ? _sortingOrder + 1 : _sortingOrder + 101; } }
        public int SortingOrderMax { get { return _sortingDirection == SortingDirection.Right ? _sortingOrder + 101 : _sortingOrder + 1; } }
        public Vector3 Forward { get { return _forwardHelper.forward; } }
        public Vector3 Back { get { return -_forwardHelper.forward; } }
        /// <summary>
        /// The shelf length, measured the same way CanItemFit measures its available space.
        /// </summary>
        public float Width { get { return Vector2.Distance(Vector2.zero, _end); } }
        #endregion

        #region Statics
        public static Vector2 ScreenToWorldPosition(Vector2 screenPosition)
        {
            // Uses the main camera's absolute local z as the depth, placing the point on the plane
            // that far in front of the camera.
            var zDistance = Mathf.Abs(Camera.main.transform.localPosition.z);
            return Camera.main.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, zDistance));
        }
        #endregion

        #region Lifecycle
        protected override void Start()
        {
            base.Start();


            // A child that looks along the line, so Forward and Back give the shelf direction in
            // world space.
            _forwardHelper = new GameObject("[ForwardHelper]").transform;
            _forwardHelper.SetParent(transform);
            _forwardHelper.ResetLocalTransforms();
            _forwardHelper.LookAt(transform.position + (Vector3)_end);

            StartPosition = transform.position;
            EndPosition = transform.position + (Vector3)_end;
            LineDistance = Vector3.Distance(StartPosition, EndPosition);

            //check for any shelved items that were placed in the scene
            foreach (var item in SceneItems)
            {
                if (item.IsShelved)
                {
                    continue;
                }

                var linePosition = GetClosestPositionOnLine(item.transform.position, item);
                // The distance is measured in 2D, ignoring z. Items within 0.05 of the line are
                // shelved with no touch info.
                var distance = Vector2.Distance(linePosition, item.transform.position);

                if (distance >= 0.05f)
                {
                    continue;
                }

                ShelveItem(item, item.transform.position, null);
            }
        }

        protected override void Update()
        {
            base.Update();


            //make sure shelved items don't go past each other
            foreach (var shelvedItem in ShelvedItems)
            {
                // Items being held are never pushed.
                if (shelvedItem.IsBeingTouched)
                {
                    continue;
                }

                foreach (var item in SceneItems)
                {
                    // Only shelved or previewed items can push, and a previewed item pushes from
                    // its preview position.
                    if (!IsItemShelved(item) && !IsItemPreviewed(item))
                    {
                        continue;
                    }

                    if(shelvedItem == item)
                    {
                        continue;
                    }

                    var isPreviewed = IsItemPreviewed(item);

                    var shelvedItemRange = GetItemRange(shelvedItem);
                    var itemRange = GetItemRange(item);

                    if(isPreviewed)
                    {
                        itemRange = GetItemRange(item.PreviewPosition, item.Width);
                    }

                    // A push happens only when MinMax.Contains reports the two ranges as
                    // overlapping.
                    if (!shelvedItemRange.Contains(itemRange))
                    {
                        continue;
                    }

                    var shelvedPosition = shelvedItem.ShelfPosition;

                    // The push is in line fractions; it is halved, halved again for a preview,
                    // then multiplied by LineDistance to get world units.
                    var push = itemRange.Push(shelvedItemRange) / 2;

                    if(isPreviewed)
                    {
                        push = push / 2;
                    }

                    shelvedPosition += Forward * push * LineDistance;
                    // Re-snapping with the width limit keeps a pushed item fully on the shelf.
                    shelvedPosition = GetClosestPositionOnLine(shelvedPosition, shelvedItem);

                    shelvedItem.UpdateOnShelf(shelvedPosition, shelvedItem.ShelfScale, GetSortingOrder(shelvedPosition));
                }
            }
        }

        /// <summary>
        /// For example, a 3-long shelf holding items of 1 and 0.8 leaves 1.2, which fits an item of
        /// width 1.2. The item itself is skipped, so it is not counted twice while already shelved
        /// or previewed.
        /// </summary>
        protected override bool CanItemFit(ShelfMinigameItem item)
        {
            var shelfAvailableSpace = Vector2.Distance(Vector2.zero, _end);

            foreach (var shelvedItem in ShelvedItems)
            {
                if(shelvedItem == item)
                {
                    continue;
                }

                shelfAvailableSpace -= shelvedItem.Width;
            }

            foreach (var previewedItem in PreviewedItems)
            {
                if(previewedItem == item)
                {
                    continue;
                }


                shelfAvailableSpace -= previewedItem.Width;
            }

            return shelfAvailableSpace >= item.Width;
        }

        protected override void OnPreviewItemBegin(ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo)
        {
            item.BeginPreview(this);
        }

        protected override void OnPreviewItem(ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo)
        {
            // The preview passes false here, so it can reach the very ends of the line, unlike the
            // width-limited shelving below.
            var position = GetClosestPositionOnLine(worldPosition, item, false);
            var scale = 1f;
            var sortingOrder = GetSortingOrder(position);

            item.Preview(position, scale, sortingOrder);
        }

        protected override void OnPreviewItemEnd(ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo)
        {
            item.EndPreview();
        }

        protected override void OnShelveItem(ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo)
        {
            var position = GetClosestPositionOnLine(worldPosition, item);
            var scale = 1f;
            var sortingOrder = GetSortingOrder(position);

            item.BeginShelf(this);
            item.UpdateOnShelf(position, scale, sortingOrder);
        }

        protected override void OnUnshelveItem(ShelfMinigameItem item, Vector2 worldPosition, TouchInfo touchInfo)
        {
            
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Mathf.Lerp clamps t to 0..1. With base 10 and Right, an item halfway along the line gets
        /// Lerp(11, 111, 0.5) = 61.
        /// </summary>
        private int GetSortingOrder(Vector3 linePosition)
        {
            var sortingOrder = (int)Mathf.Lerp(SortingOrderMin, SortingOrderMax, Vector2.Distance(transform.position, linePosition) / Vector2.Distance(Vector2.zero, _end));
            return sortingOrder;
        }

        private Vector3 GetClosestPositionOnLine(Vector3 worldPosition, ShelfMinigameItem item, bool limitFromWidth = true)
        {
            if(item != null && limitFromWidth)
            {
                // Shrinks the usable segment by half the item's width at each end. On a 4-long
                // line, an item of width 1 gives 0.125, so it snaps within 12.5%–87.5% of the
                // line.
                var itemPivot = item.Width / 2 / LineDistance;

                var startPosition = Vector3.Lerp(StartPosition, EndPosition, itemPivot);
                var endPosition = Vector3.Lerp(StartPosition, EndPosition, 1 - itemPivot);

                return Line.NearestPoint(startPosition, endPosition, worldPosition);
            }

            return Line.NearestPoint(StartPosition, EndPosition, worldPosition);
        }

        public MinMax GetItemRange(ShelfMinigameItem item)
        {
            return GetItemRange(item.ShelfPosition, item.Width);
        }

        /// <summary>
        /// Gives the item's back and front edges as distances from the shelf start divided by the
        /// line length. On a 4-long line, an item 2 from the start with width 1 gives 0.375..0.625.
        /// </summary>
        public MinMax GetItemRange(Vector3 position, float width)
        {
            var min = Vector3.Distance(transform.position, position + Back * (width / 2)) / LineDistance;
            var max = Vector3.Distance(transform.position, position + Forward * (width / 2)) / LineDistance;

            return new MinMax(min, max);
        }
        #endregion
    }
}
