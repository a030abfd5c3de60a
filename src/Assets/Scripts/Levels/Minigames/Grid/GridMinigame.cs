/*
 * Maintains a rectangular grid of cells where dragged items are previewed and placed, and records
 * each item in every cell it covers. While an item hovers, the preview callbacks pin it at its
 * drag position. They also drive one tinted background per item, which shows the target range and
 * whether a drop would succeed. A drop maps the world point to the nearest cell, widens that into
 * a cell range from the item's size, checks the range is inside the grid and free of other items,
 * and snaps the item to the range's centre. Awake must run first, since it allocates the cell
 * array and sizes the collider.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.EventSystems;

namespace Levels.Minigames.Grid
{
    /// <summary>
    /// A dynamic grid of cells into which items can be placed.
    /// </summary>
    public class GridMinigame : AbstractGridMinigameGrid
    {
        //==[ CONSTANTS ]================================================================================
        public const string ID_DEFAULT = "DEFAULT";
        /// <summary>
        /// GridMinigameItem.Awake appends the tray and storage IDs to an item's accepted list when
        /// its tray or store flags are set, and IDs are compared case-insensitively there.
        /// </summary>
        public const string ID_TRAY = "TRAY";
        public const string ID_STORAGE = "STORAGE";

        //==[ FIELDS ]===================================================================================

        [SerializeField]
        private string _gridID = ID_DEFAULT;

        /// <summary>
        /// Columns are x and rows are y; Awake reads them to size the cell array, and every bounds
        /// check reads them afterwards.
        /// </summary>
        [SerializeField, Header("Cells")]
        private Int2 _cellCount = new Int2(2, 2);
        [SerializeField]
        private Vector2 _cellSize = new Vector2(0.1f, 0.1f);
        [SerializeField]
        private Vector2 _cellSpacing = Vector2.zero;

        [SerializeField]
        private int _persistenceID;

        /// <summary>
        /// Sorting order handed to every item placed in this grid; an item uses it only while
        /// placed and not being touched.
        /// </summary>
        [SerializeField]
        private int _sortingOrder;

        //==[ FIELDS : Cell BG ]=========================================================================

        [SerializeField, Header("Cell Background")]
        private bool _showCellBackground = true;

        [SerializeField]
        private Sprite _cellSprite;

        /// <summary>
        /// One tinted background per item currently previewing over this grid, created when the
        /// preview begins and destroyed when it ends.
        /// </summary>
        private Dictionary<GridMinigameItem, GridMinigameCellBackground> _cellBackgrounds = new Dictionary<GridMinigameItem, GridMinigameCellBackground>();
        /// <summary>
        /// Incremented on each successful AddItem and decremented on each RemoveItem call.
        /// </summary>
        private int _itemCount;
        /// <summary>
        /// Indexed [column, row]; a multi-cell item is stored by reference in every cell it covers,
        /// and empty cells hold null.
        /// </summary>
        private GridMinigameItem[,] _gridItems;

        //==[ STATIC ]===================================================================================

        public static Vector2 ScreenToWorldPosition(Vector2 screenPosition)
        {
            // The depth is the main camera's absolute local z, so the returned point lies that far
            // in front of the camera; with the camera on the z axis looking toward the origin
            // plane, this lands on z = 0.
            float depth = Mathf.Abs(Camera.main.transform.localPosition.z);
            return Camera.main.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, depth));
        }

        //==[ PROPERTIES ]===============================================================================

        public override string GridID
        {
            get { return _gridID; }
        }

        public int PersistenceID
        {
            get { return _persistenceID; }
        }

        public Int2 CellCount
        {
            get { return _cellCount; }
        }

        public Vector2 CellSize
        {
            get { return _cellSize; }
        }

        public Vector2 CellSpacing
        {
            get { return _cellSpacing; }
        }

        public override int ItemCount
        {
            get { return _itemCount; }
        }

        public GridMinigameItem[,] GridItems
        {
            get { return _gridItems; }
        }

        //==[ METHODS :: Init ]==========================================================================

        /// <summary>
        /// Initializes the grid.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // The array is sized once here, and all later indexing assumes _cellCount still
            // matches it.
            _gridItems = new GridMinigameItem[_cellCount.x, _cellCount.y];
            // The collider covers the whole grid including gaps; for example, 2 cells of 0.1 with
            // 0.02 spacing give a width of 0.22.
            _collider.size = GetGridSize();

            transform.SetLocalPosition(z: 0.0001f);
        }

        //==[ METHODS :: Item Add ]======================================================================

        /// <summary>
        /// Begins the preview state for an item in this grid.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="position"></param>
        public override void OnItemPreviewBegin(GridMinigameItem item, Vector3 position)
        {
            base.OnItemPreviewBegin(item, position);

            // Keeps the hovered item following the pointer; see UpdateItemPreviewState for the
            // shrink and sorting used.
            UpdateItemPreviewState(item, position);

            if (_showCellBackground == false)
                return;

            CreateCellBG(item);
        }

        /// <summary>
        /// Called every frame during a period of item previewing.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="position"></param>
        public override void OnItemPreviewing(GridMinigameItem item, Vector3 position)
        {
            base.OnItemPreviewing(item, position);

            UpdateItemPreviewState(item, position);

            if (_showCellBackground == false)
                return;

            // Moves the background over the range the item would occupy at this point and
            // recolours it each frame.
            UpdateCellBG(item, position);
        }

        /// <summary>
        /// Ends the preivew state for an item in this grid.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="position"></param>
        public override void OnItemPreviewEnd(GridMinigameItem item, Vector3 position)
        {
            base.OnItemPreviewEnd(item, position);

            if (_showCellBackground == false)
                return;

            ClearCellBG(item);
        }

        public override bool CanItemBeAdded(GridMinigameItem item, Vector3 position)
        {
            base.CanItemBeAdded(item, position);

            Int2 min = Int2.Zero;
            Int2 max = Int2.Zero;
            // The range is centred on the cell nearest the point; GetCellRange explains how even
            // sizes pick a side.
            GetCellRange(position, item.Size, out min, out max);

            // The bounds check must come first, because && then skips the vacancy scan, which
            // indexes the cell array directly and would throw on an out-of-range cell.
            return IsCellRangeValid(min, max) && IsCellRangeVacant(min, max, item);
        }

        public bool CanItemBeAdded(GridMinigameItem item, Int2 position)
        {
            // Here position is the item's top-left cell; for example, position (1,0) with size
            // (2,2) checks cells (1,0) through (2,1).
            return IsCellRangeValid(position, position + item.Size - Int2.One) && IsCellRangeVacant(position, position + item.Size - Int2.One, item);
        }

        public override void AddItem(GridMinigameItem item, Vector3 position)
        {
            base.AddItem(item, position);

            Int2 min = Int2.Zero;
            Int2 max = Int2.Zero;
            GetCellRange(position, item.Size, out min, out max);

            // A failed check returns silently, leaving the item unrecorded and its placed state
            // unchanged.
            if (IsCellRangeValid(min, max) == false || IsCellRangeVacant(min, max, item) == false)
                return;

            _itemCount++;
            // The world target is the grid origin plus the centre of the covered range, minus the
            // item's CellOffset; the item then animates there from its Update.
            item.SetPlacedProperties(position: (Vector2)transform.position + GetCellRangePosition(min, max) - item.CellOffset, scale: 1.0f, sortingOrder: _sortingOrder);

            // Writes the item into every covered cell; IsCellRangeVacant and RemoveItem look up
            // these references later.
            for (int itemY = min.y; itemY <= max.y; itemY++)
                for (int itemX = min.x; itemX <= max.x; itemX++)
                    _gridItems[itemX, itemY] = item;
        }

        /// <summary>
        /// Places by top-left cell instead of by world point, with the same checks, counter update
        /// and cell writes as the world-point version.
        /// </summary>
        public void AddItem(GridMinigameItem item, Int2 position)
        {
            Int2 min = position;
            Int2 max = position + item.Size - Int2.One;

            if (IsCellRangeValid(min, max) == false || IsCellRangeVacant(min, max, item) == false)
                return;

            _itemCount++;
            item.SetPlacedProperties(position: (Vector2)transform.position + GetCellRangePosition(min, max) - item.CellOffset, scale: 1.0f, sortingOrder: _sortingOrder);

            for (int itemY = min.y; itemY <= max.y; itemY++)
                for (int itemX = min.x; itemX <= max.x; itemX++)
                    _gridItems[itemX, itemY] = item;
        }

        public override void RemoveItem(GridMinigameItem item)
        {
            base.RemoveItem(item);

            _itemCount--;

            // Scans the whole array and clears every cell holding this item, so a multi-cell item
            // is freed in one pass without knowing where it was placed.
            for (int cellY = 0; cellY < _cellCount.y; cellY++)
            {
                for (int cellX = 0; cellX < _cellCount.x; cellX++)
                {
                    if (_gridItems[cellX, cellY] == item)
                    {
                        _gridItems[cellX, cellY] = null;
                    }
                }
            }
        }

        //==[ METHODS :: Item Update ]===================================================================

        private void UpdateItemPreviewState(GridMinigameItem item, Vector3 position)
        {
            Int2 itemMin = Int2.Zero;
            Int2 itemMax = Int2.Zero;
            GetCellRange(position, item.Size, out itemMin, out itemMax);

            // The preview target is the item's current drag position at 0.9 scale, sorted one step
            // above dragged items, so the hovered item follows the pointer slightly shrunk and on
            // top.
            item.SetPreviewProperties(position: item.DragPosition, scale: 0.9f, sortingOrder: GridMinigameItem.SORTING_ORDER_DRAG + 1);
        }

        private void CreateCellBG(GridMinigameItem item)
        {
            if (item == null)
                return;
            
            // Returning early keeps an item from ever getting a second background.
            if (_cellBackgrounds.ContainsKey(item))
                return;

            // The background is a new scene object that Setup parents to this grid; it starts at
            // one cell in the valid colour until the first UpdateCellBG.
            GridMinigameCellBackground cellBG = new GameObject(string.Format("[CellBackground: {0}]", item.gameObject.name)).AddComponent<GridMinigameCellBackground>();
            cellBG.Setup(this, _cellSprite);
            cellBG.SetDimensions(Int2.Zero, Int2.Zero);
            cellBG.SetState(GridMinigameCellBackground.State.Valid);
            _cellBackgrounds.Add(item, cellBG);
        }

        private void UpdateCellBG(GridMinigameItem item, Vector3 position)
        {
            // Created lazily, in case previewing reaches this grid without a begin call.
            if (_cellBackgrounds.ContainsKey(item) == false)
            {
                CreateCellBG(item);
            }

            Int2 itemMin = Int2.Zero;
            Int2 itemMax = Int2.Zero;
            GetCellRange(position, item.Size, out itemMin, out itemMax);

            GridMinigameCellBackground cellBG = _cellBackgrounds[item];
            cellBG.SetDimensions(itemMin, itemMax);

            // Red also marks a grid whose ID the item does not accept, even when the cells are
            // free; this matches the ID check HandleGridDrop makes before adding.
            bool validState = IsCellRangeValid(itemMin, itemMax) && IsCellRangeVacant(itemMin, itemMax, item) && item.IsGridIdValid(this.GridID);
            cellBG.SetState(validState ? GridMinigameCellBackground.State.Valid : GridMinigameCellBackground.State.Invalid);
        }

        private void ClearCellBG(GridMinigameItem item)
        {
            if (_cellBackgrounds.ContainsKey(item))
            {
                GameObject temp = _cellBackgrounds[item].gameObject;
                // Dropping the dictionary entry lets the next preview begin create a fresh
                // background.
                _cellBackgrounds.Remove(item);
                GameObject.Destroy(temp);
            }
        }

        //==[ METHODS : Position ]=======================================================================

        /// <summary>
        /// Returns the full size of the grid.
        /// </summary>
        /// <returns></returns>
        public Vector2 GetGridSize()
        {
            // Counts cells plus the gaps between them, since count cells have count - 1 gaps; the
            // Max clamp stops a zero count from producing a negative gap term.
            return new Vector2()
            {
                x = (_cellSize.x * _cellCount.x) + Mathf.Max(0, (_cellSpacing.x * (_cellCount.x - 1))),
                y = (_cellSize.y * _cellCount.y) + Mathf.Max(0, (_cellSpacing.y * (_cellCount.y - 1))),
            };
        }

        public Vector2 GetCellPosition(int index)
        {
            return MathUtils.IndexTo2D(index, _cellCount.x);
        }

        public Vector2 GetCellPosition(int x, int y)
        {
            return GetCellPosition(new Int2(x, y));
        }

        /// <summary>
        /// Returns a cell's centre in local space relative to the grid centre, with x growing right
        /// and rows growing downward. For example, with 2x2 cells of 0.1 and no spacing, the
        /// top-left corner is (-0.1, 0.1), cell (0,0) sits at (-0.05, 0.05) and cell (1,1) at
        /// (0.05, -0.05).
        /// </summary>
        public Vector2 GetCellPosition(Int2 cell)
        {
            // calculate the top left position
            var pos = GetGridSize();
            Vector3 result = new Vector3(-(pos.x / 2), (pos.y / 2), 0);

            // offset by half of the cell
            result.x += _cellSize.x / 2;
            result.y -= _cellSize.y / 2;

            // add by cell size
            result.x += _cellSize.x * cell.x;
            result.y -= _cellSize.y * cell.y;

            // add by cell spacing
            result.x += _cellSpacing.x * cell.x;
            result.y -= _cellSpacing.y * cell.y;

            return result;
        }

        //==[ METHODS : Cell ]===========================================================================

        /// <summary>
        /// Returns the cell position at world position nearest to the given position.
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        private Int2 GetClosestCell(Vector2 position)
        {
            // Brute-force scan in world space; the strict < keeps the first cell in row-major
            // order on ties, and an empty grid returns (0,0).
            var closest = new Int2(0, 0);
            var minDist = float.MaxValue;

            for (int cellY = 0; cellY < _cellCount.y; cellY++)
            {
                for (int cellX = 0; cellX < _cellCount.x; cellX++)
                {
                    var dist = Vector2.Distance(position, ((Vector2)transform.position + GetCellPosition(cellX, cellY)));
                    if (dist < minDist)
                    {
                        closest.x = cellX;
                        closest.y = cellY;
                        minDist = dist;
                    }
                }
            }

            return closest;
        }

        private void GetCellRange(Vector3 position, Int2 size, out Int2 min, out Int2 max)
        {
            // Starts from the nearest cell and extends half the size each way, which is exact for
            // odd sizes; for example, size 3 around column 4 gives columns 3 to 5.
            Int2 closestCell = GetClosestCell(position);
            Vector2 center = (Vector2)transform.position + GetCellPosition(closestCell);
            Int2 cellMin = closestCell;
            Int2 cellMax = closestCell;

            cellMin.x = closestCell.x - Mathf.FloorToInt(size.x / 2);
            cellMax.x = closestCell.x + Mathf.FloorToInt(size.x / 2);

            cellMin.y = closestCell.y - Mathf.FloorToInt(size.y / 2);
            cellMax.y = closestCell.y + Mathf.FloorToInt(size.y / 2);

            // An even size cannot centre on one cell, so the range starts half the size before the
            // nearest cell and spans size cells. It then shifts one column right if the point is
            // right of that cell's centre; for example, size 2 near column 3 gives columns 2 to 3,
            // or 3 to 4 when the point lies right of centre.
            if (size.x % 2 == 0)
            {
                cellMax.x = cellMin.x + (size.x - 1);

                if (position.x > center.x)
                {
                    cellMin.x += 1;
                    cellMax.x += 1;
                }
            }

            if (size.y % 2 == 0)
            {
                cellMax.y = cellMin.y + (size.y - 1);

                // Rows grow downward, so a point below the centre (smaller world y) shifts the
                // range one row down.
                if (position.y < center.y)
                {
                    cellMin.y += 1;
                    cellMax.y += 1;
                }
            }

            // The range may overhang the grid; callers test it with IsCellRangeValid before using
            // it.
            min = cellMin;
            max = cellMax;
        }

        public Vector2 GetCellRangePosition(Int2 min, Int2 max)
        {
            var minPosition = GetCellPosition(min);
            var maxPosition = GetCellPosition(max);
            // The midpoint of the first and last cell centres is the centre of the whole range, in
            // grid-local space.
            return Vector2.Lerp(minPosition, maxPosition, 0.5f);
        }

        /// <summary>
        /// True only when both corners lie inside [0, count) on both axes, for ranges with min
        /// &lt;= max as GetCellRange produces.
        /// </summary>
        private bool IsCellRangeValid(Int2 min, Int2 max)
        {
            if (min.x < 0)
                return false;

            if (min.y < 0)
                return false;

            if (max.x < 0)
                return false;

            if (max.y < 0)
                return false;

            if (min.x >= _cellCount.x)
                return false;

            if (min.y >= _cellCount.y)
                return false;

            if (max.x >= _cellCount.x)
                return false;

            if (max.y >= _cellCount.y)
                return false;

            return true;
        }

        /// <summary>
        /// Any occupied cell other than ignoreItem fails the check, so a moving item never blocks
        /// itself, while a null ignoreItem makes every occupied cell fail. The array is indexed
        /// directly, so the range must already have passed IsCellRangeValid.
        /// </summary>
        private bool IsCellRangeVacant(Int2 min, Int2 max, GridMinigameItem ignoreItem)
        {
            for (int itemY = min.y; itemY <= max.y; itemY++)
            {
                for (int itemX = min.x; itemX <= max.x; itemX++)
                {
                    if (ignoreItem != null)
                    {
                        if (_gridItems[itemX, itemY] != null && _gridItems[itemX, itemY] != ignoreItem)
                        {
                            return false;
                        }
                    }
                    else if (_gridItems[itemX, itemY] != null)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }//cls:GridMinigame
}
