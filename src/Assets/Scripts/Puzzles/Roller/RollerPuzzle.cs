/*
 * Sets up the roller puzzle's UI during Awake. The roller size comes from the first roller
 * texture, or 200 by 100 when none is assigned. It builds a screen-space overlay canvas with a
 * scaler whose reference resolution is chosen by screen orientation. It then creates a roller
 * object, parents it under that canvas and passes it the size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Puzzles.Roller
{
    public class RollerPuzzle : AbstractPuzzle
    {
        [Header("Roller Puzzle")]

        [SerializeField]
        private Texture[] _rollerImages;

        private Canvas _canvas;
        private RollerPuzzleRoller _roller;
        [SerializeField]
        private int _segments = 4;

        public bool IsPortrait
        {
            get
            {
                return Screen.orientation == ScreenOrientation.Portrait ||
                       Screen.orientation == ScreenOrientation.PortraitUpsideDown;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            float rollerWidth = 200;
            float rollerHeight = 100;
            // Falls back to the 200 by 100 default when the array is empty or its first slot is
            // unset.
            if (_rollerImages.Length > 0 && _rollerImages[0] != null)
            {
                rollerWidth = _rollerImages[0].width;
                rollerHeight = _rollerImages[0].height;
            }

            float segmentWidth = rollerWidth/_segments;

            _canvas = new GameObject("[RollerPuzzle Canvas]").AddComponent<Canvas>();
            _canvas.transform.SetParent(this.transform);
            _canvas.renderMode = RenderMode.ScreenSpaceOverlay;

            var cavnasScaler = _canvas.gameObject.AddComponent<CanvasScaler>();
            cavnasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            // Orientation is read only once in Awake, so a rotation after that keeps the reference
            // resolution chosen here.
            cavnasScaler.referenceResolution = IsPortrait ? new Vector2(1080, 1920) : new Vector2(1920, 1080);
            cavnasScaler.matchWidthOrHeight = 0; // Scale by width

            _roller = new GameObject("[ROLLER]").AddComponent<RollerPuzzleRoller>();
            // AddComponent runs the roller's Awake at once, so its ScrollRect already exists when
            // Setup reparents it under the canvas.
            _roller.Setup(_canvas.transform, new Vector2(rollerWidth, rollerHeight));
        }
    }
}
