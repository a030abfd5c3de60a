/*
 * Draws a sliced, tinted sprite over the grid cells an item would cover, green for a placeable
 * range and red otherwise. The owning grid creates it and calls Setup with itself before any
 * SetDimensions call, then resizes and recolours it as the item moves.
 */
using UnityEngine;
using Levels.Minigames.Grid;

namespace Levels.Minigames.Grid
{
    /// <summary>
    /// Wrapper for partially drawn color background to indicate placable or unplacable region.
    /// </summary>
    public class GridMinigameCellBackground : AbstractMonoBehaviour
    {
        public enum State
        {
            Valid,
            Invalid
        }

        //==[ CONSTANTS ]================================================================================

        private static readonly Color COLOR_VALID = new Color32(7, 199, 0, 128);
        private static readonly Color COLOR_INVALID = new Color32(236, 34, 0, 170);

        //==[ FIELDS ]===================================================================================

        private GridMinigame _grid;

        private SpriteRenderer _renderer;

        private State _state;

        //==[ MONO METHODS ]=============================================================================

        protected override void Awake()
        {
            base.Awake();

            _renderer = gameObject.AddComponent<SpriteRenderer>();
            // 32767 is the highest sorting order, so the tint draws above everything else in the
            // background layer.
            _renderer.sortingOrder = 32767;
            _renderer.sortingLayerName = SpriteLayer.Background.ToString();
            // Sliced draw mode lets SetDimensions set the renderer size directly in world units.
            _renderer.drawMode = SpriteDrawMode.Sliced;
            // Translucent black until SetState applies a state colour.
            _renderer.color = new Color(0, 0, 0, 0.25f);
        }

        //==[ METHODS ]==================================================================================

        public void Setup(GridMinigame grid, Sprite sprite)
        {
            // Parenting to the grid makes the local positions set in SetDimensions relative to the
            // grid centre.
            transform.SetParent(grid.transform);
            transform.ResetLocalTransforms();

            _grid = grid;
            _renderer.sprite = sprite;
        }

        public void Setup(Vector2 size)
        {
            _renderer.size = size;
        }

        public void SetDimensions(Int2 min, Int2 max)
        {
            // Clamps each corner into the grid, so a range that overhangs an edge still covers the
            // in-grid cells it touches.
            if (min.x < 0)
                min.x = 0;

            if (min.y < 0)
                min.y = 0;

            if (max.x < 0)
                max.x = 0;

            if (max.y < 0)
                max.y = 0;

            if (min.x >= _grid.CellCount.x)
                min.x = _grid.CellCount.x - 1;

            if (min.y >= _grid.CellCount.y)
                min.y = _grid.CellCount.y - 1;

            if (max.x >= _grid.CellCount.x)
                max.x = _grid.CellCount.x - 1;

            if (max.y >= _grid.CellCount.y)
                max.y = _grid.CellCount.y - 1;

            // Counts cell steps, not cells, so a one-cell range gives 0.
            Int2 size = max - min;
            
            // Places the object at the top-left corner of the min cell, half a cell left of and
            // above its centre.
            Vector3 position = _grid.GetCellPosition(min);
            position.x -= _grid.CellSize.x / 2;
            position.y += _grid.CellSize.y / 2;
            transform.localPosition = position;

            Vector2 rendererSize = Vector2.zero;
            // Covers n + 1 cells plus n gaps; for example, min (0,0), max (1,0), cells of 0.1 and
            // spacing 0.02 give 0.22 by 0.1.
            rendererSize.x = (_grid.CellSize.x * (size.x + 1)) + (_grid.CellSpacing.x * size.x);
            rendererSize.y = (_grid.CellSize.y * (size.y + 1)) + (_grid.CellSpacing.y * size.y);
            _renderer.size = rendererSize;
        }

        public void SetState(State state)
        {
            _state = state;
            switch (_state)
            {
                case State.Valid:
                    _renderer.color = COLOR_VALID;
                    break;
                case State.Invalid:
                    _renderer.color = COLOR_INVALID;
                    break;
                default:
                    Debug.LogWarning("State." + _state + " has not been configured");
                    break;
            }
        }
    }//cls:GridMinigameCellBackground
}
