/*
 * Builds and runs a tile-matching grid. On Awake it clones a template cell into a shuffled set and
 * lays the clones out in column containers. Cells report releases through OnClickEvent, and the
 * controller keeps the list of selected cells. Once two are picked, it pops them when their icons
 * agree or shakes them when they differ. Popped cells move to the end of their column, and the
 * remaining cells take their rows from sibling order and slide into place. CurrentState gates
 * input in the cells, so StartGame must be called before any press is accepted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Levels.Minigames;
using UnityEngine;
using UnityEngine.Assertions;

namespace Levels.Adulthood3
{
    public class Adulthood3LevelGameMatching : AbstractMonoBehaviour
    {
        #region Constants
        private const int COLUMN_COUNT = 4;
        private const int CELL_COUNT = 31;
        private const int SELECTION_COUNT = 2;
        #endregion

        public enum State
        {
            Init = 0,
            Interactive,
            Animating,
            Complete
        }

        #region Inspector
        [SerializeField]
        private Adulthood3LevelGameMatchingCell _templateCell;
        #endregion

        private int _matches;
        /// <summary>
        /// Backing field for CurrentState. It starts at Init (0), so cells ignore presses until
        /// StartGame runs.
        /// </summary>
        private State _state;

        private List<Adulthood3LevelGameMatchingCell> _cells;
        private Dictionary<int, RectTransform> _columnContainers; 
        private List<Adulthood3LevelGameMatchingCell> _selectedCells;
        public State CurrentState
        {
            get
            {
                return _state;
            }
            // Once Complete is reached, the setter ignores every later assignment, so a coroutine
            // that finishes after CompleteGame cannot set the game back to Interactive.
            private set
            {
                if (_state != State.Complete)
                {
                    _state = value;
                }
            }
        }

        // Events
        public event Action OnSelectionSolved;

        protected override void Awake()
        {
            base.Awake();

            _selectedCells = new List<Adulthood3LevelGameMatchingCell>();

            Adulthood3LevelGameMatchingCell.Icon[] iconValues = EnumUtils.GetValues<Adulthood3LevelGameMatchingCell.Icon>();

            // Instantiate copies the template's active flag. The template is switched on while
            // cloning and off afterwards, so the clones stay active and the template itself never
            // shows.
            _templateCell.gameObject.SetActive(true);
            _cells = new List<Adulthood3LevelGameMatchingCell>();
            // Integer division: with the four Icon values, 31 / 4 gives 7 copies of each icon, so
            // 28 cells are built.
            int duplicateCount = CELL_COUNT / iconValues.Length;
            for (int j = 0; j < duplicateCount; j++)
            {
                for (int i = 0; i < iconValues.Length; i++)
                {
                    Adulthood3LevelGameMatchingCell cell = Instantiate(_templateCell, _templateCell.transform.parent,
                        false);
                    // The icon comes straight from the inner loop index, so each pass of j adds
                    // one cell of every icon.
                    cell.Setup(this, j + i, (Adulthood3LevelGameMatchingCell.Icon) i);
                    cell.OnClickEvent += OnCellClicked;
                    _cells.Add(cell);
                }
            }
            _templateCell.gameObject.SetActive(false);

            // Shuffles the cells so the icon layout differs per run; the layout loop below places
            // cells in this shuffled order.
            _cells.SortRandom();

            _columnContainers = new Dictionary<int, RectTransform>();
            for (int i = 0; i < COLUMN_COUNT; i++)
            {
                // Each column is a new RectTransform under the template's parent. It copies the
                // template's rect settings and is shifted 256 units per column, matching the
                // 256-unit row spacing in the cell's GetConvertedY.
                RectTransform column = new GameObject("[Column] " + i).AddComponent<RectTransform>();
                column.SetParent(_templateCell.transform.parent, false);
                column.Copy(_templateCell.GetComponent<RectTransform>());
                column.anchoredPosition = new Vector2(i * 256f, 0f);
                _columnContainers.Add(i, column);
            }

            for (int i = 0; i < _cells.Count; i++)
            {
                // position.x picks the column container and position.y the row. Cells are appended
                // to a column in loop order, and UpdatePositionFromSiblingIndex later reads that
                // sibling order back as the row.
                Int2 position = MathUtils.IndexTo2D(i, COLUMN_COUNT);
                _cells[i].transform.SetParent(_columnContainers[position.x]);
                // Passing true places the cell at once instead of animating it in.
                _cells[i].UpdatePosition(position.x, position.y, true);
            }
        }

        public void StartGame()
        {
            CurrentState = State.Interactive;
        }

        public void CompleteGame()
        {
            CurrentState = State.Complete;
        }

        /// <summary>
        /// Read by each cell's Selected property every frame to fade its background in or out.
        /// </summary>
        public bool IsCellSelected(Adulthood3LevelGameMatchingCell cell)
        {
            return _selectedCells.Contains(cell);
        }

        /// <summary>
        /// Clicks only arrive from cells that accepted a press while the state was Interactive.
        /// Clicking a selected cell deselects it without a comparison. Otherwise the cell joins the
        /// selection, and at two cells the icons are compared.
        /// </summary>
        private void OnCellClicked(Adulthood3LevelGameMatchingCell cell)
        {
            if (_selectedCells.Contains(cell))
            {
                _selectedCells.Remove(cell);
                return;
            }
            _selectedCells.Add(cell);
            if (_selectedCells.Count >= SELECTION_COUNT)
            {

                bool match = true;
                // Every selected icon is compared with the first one, and a single mismatch fails
                // the whole selection.
                Adulthood3LevelGameMatchingCell.Icon icon = _selectedCells[0].CurrentIcon;
                foreach (Adulthood3LevelGameMatchingCell matchCell in _selectedCells)
                {
                    if (matchCell.CurrentIcon != icon)
                    {
                        match = false;
                        break;
                    }
                }

                if (match)
                {
                    StartCoroutine(coroutine_SolveSelection());
                }
                else
                {
                    StartCoroutine(coroutine_ClearSelection());
                }
            }
        }

        private IEnumerator coroutine_SolveSelection()
        {
            // The event fires before any animation, so listeners react at the moment the match is
            // found.
            OnSelectionSolved?.Invoke();
            CurrentState = State.Animating;
            // Copied because _selectedCells is cleared after the wait, while this list must still
            // tell the popped cells apart from the rest.
            List<Adulthood3LevelGameMatchingCell> matchedCells = new List<Adulthood3LevelGameMatchingCell>(_selectedCells);
            foreach (Adulthood3LevelGameMatchingCell matchedCell in matchedCells)
            {
                // Pop runs its coroutine up to the first yield right away, which moves the cell to
                // the last sibling slot. The loop below therefore already sees the shifted sibling
                // indices.
                matchedCell.Pop();
            }
            foreach (Adulthood3LevelGameMatchingCell cell in _cells)
            {
                if (matchedCells.Contains(cell))
                {
                    continue;
                }

                // Example: if the cell at row 2 of a column popped, the cells that were at rows 3
                // and above now have sibling indices one lower and animate down one row each. The
                // popped cell is later placed at the freed last index.
                cell.UpdatePositionFromSiblingIndex(false);
            }
            
            // The selection stays filled during the wait, so the popped cells keep their selected
            // background while the pop plays.
            yield return WaitForSeconds(0.2f);
            _selectedCells.Clear();
            CurrentState = State.Interactive;
        }

        private IEnumerator coroutine_ClearSelection()
        {
            // While the state is Animating, cells reject presses, so no third cell can join the
            // failed pair before it is cleared.
            CurrentState = State.Animating;
            foreach (Adulthood3LevelGameMatchingCell matchedCell in _selectedCells)
            {
                matchedCell.Shake();
            }
            yield return WaitForSeconds(0.3f);
            _selectedCells.Clear();
            CurrentState = State.Interactive;
        }
    }
}
