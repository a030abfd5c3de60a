/*
 * Keeps a RenderTexture canvas and paints it by blitting brush stamps into it through a material
 * loaded from Resources. Awake creates the default Brush and the material, then SetupRenderer
 * allocates a canvas cleared to white. Changing Dimensions later reallocates the canvas and clears
 * it again. Paint takes one UV position per input frame, fills the gap from the previous position
 * with extra stamps, triggers haptics as movement adds up, and pushes up a pitch value. Update
 * decays that pitch and eases the volume, and SfxVolume and SfxPitch expose both values.
 */
using UnityEngine;

namespace Levels.Minigames.Painting
{
    public class PaintingMinigame : AbstractMonoBehaviour
    {
        #region Constants
        /// <summary>
        /// Editor limits for each canvas axis; only OnValidate applies them, and the Dimensions
        /// setter does not.
        /// </summary>
        private const int SIZE_MIN = 16;
        private const int SIZE_MAX = 2048;
        private const int FINGER_ID_NONE = -1;
        /// <summary>
        /// Turns the UV distance moved in one Paint call into a 0..1 pitch target, so a move of
        /// 0.005 UV already reaches 1 after clamping.
        /// </summary>
        private const float PITCH_STRENGTH = 200f;
        /// <summary>
        /// Lerp rate per second; at 60 fps each frame moves about 20/60 ≈ 0.33 of the remaining
        /// gap.
        /// </summary>
        private const float PITCH_SMOOTHING = 20f;
        #endregion

        #region Fields
        [SerializeField]
        private Int2 _dimensions = new Int2(1024, 1024);
        private Material _brushMaterial;
        private RenderTexture _renderTexture;
        /// <summary>
        /// The last painted UV and the frame it was painted on let the next Paint call join strokes
        /// and detect a lifted finger.
        /// </summary>
        private Vector2 _previousPaintPosition;
        private int _previousPaintFrame;
        private int _paintingFingerID = FINGER_ID_NONE;
        private float _sfxVolumeInfluence;
        private float _sfxPitchInfluence;
        /// <summary>
        /// Running total of Manhattan UV movement; _previousHapticDelta holds the total at the last
        /// haptic pulse.
        /// </summary>
        private float _totalHapticDelta;
        private float _previousHapticDelta;
        #endregion

        #region Properties
        public Brush CurrentBrush { get; set; }
        public RenderTexture Render { get { return _renderTexture; } }
        /// <summary>
        /// Setting this discards the current painting, because SetupRenderer reallocates the canvas
        /// and clears it white.
        /// </summary>
        public Int2 Dimensions { get { return _dimensions; } set { _dimensions = value; SetupRenderer(); } }
        public bool Painting { get; private set;}
        public float SfxVolume
        {
            get
            {
                return _sfxVolumeInfluence;
            }
        }
        public float SfxPitch
        {
            get
            {
                return _sfxPitchInfluence;
            }
        }
        #endregion

        #region Lifecycle
        protected override void Awake()
        {
            base.Awake();


            CurrentBrush = new Brush(Brush.GetDefaultTexture());
            // Instantiating a copy keeps the per-stroke SetFloat and SetTexture calls off the
            // shared Resources asset.
            _brushMaterial = new Material(Resources.Load<Material>("mat_minigame_painting_brush"));

            SetupRenderer();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();


            _renderTexture.Release();
        }

        protected override void Update()
        {
            base.Update();


            // Painting is reset every frame, so it reads true only in frames where Paint ran after
            // this reset.
            Painting = false;

            var frameMod = 5;
            var recenetlyPainted = Time.frameCount - _previousPaintFrame < frameMod;
            // Volume rises only while Paint ran within the last 4 frames and the pitch is still
            // above 0.01, so a finger held still fades the sound out.
            var volumeActive = recenetlyPainted && _sfxPitchInfluence > 0.01f;
            _sfxVolumeInfluence = MathUtils.FrameLerp(_sfxVolumeInfluence, 0.2f, volumeActive);

            // Pitch decays toward 0 every frame, and only Paint pushes it back up.
            _sfxPitchInfluence = Mathf.Lerp(_sfxPitchInfluence, 0, Time.deltaTime * PITCH_SMOOTHING);
        }
        #endregion

        #region Setters
        /// <summary>
        /// Releases any previous canvas before allocating the new one. The new canvas has no depth
        /// buffer and no mipmaps, so blits write only the base level. It ends cleared to white.
        /// </summary>
        private void SetupRenderer()
        {
            if (_renderTexture != null)
            {
                _renderTexture.Release();
                _renderTexture = null;
            }


            _renderTexture = new RenderTexture(_dimensions.x, _dimensions.y, 0, RenderTextureFormat.Default);
            _renderTexture.autoGenerateMips = false;
            _renderTexture.useMipMap = false;
            _renderTexture.Create();

            Clear(Color.white);
        }
        #endregion

        #region Commands
        public void Clear(Color color)
        {
            // Binds the canvas, clears both color and depth, then rebinds null so later rendering
            // is not left drawing into the canvas.
            Graphics.SetRenderTarget(_renderTexture);
            GL.Clear(true, true, color);
            Graphics.SetRenderTarget(null);
        }

        public void Paint(Vector2 uvPosition)
        {
            Painting = true;

            //did the user take their finger off and put it back down? reset
            if(Time.frameCount - _previousPaintFrame > 2)
            {
                // With the previous position set to the new one, the distance is 0 and no
                // interpolated stamps are drawn, so only the single final stamp lands.
                _previousPaintPosition = uvPosition;
            }

            var movementVector = _previousPaintPosition - uvPosition;
            _totalHapticDelta += Mathf.Abs(movementVector.x) + Mathf.Abs(movementVector.y);

            // One haptic tick per 0.08 UV of travel; for example, moves of 0.05 and then 0.04
            // bring the total to 0.09, which fires once.
            if (_totalHapticDelta - _previousHapticDelta > 0.08f)
            {
                HapticFeedback.Trigger(HapticFeedbackPattern.SelectionChange);
                _previousHapticDelta = _totalHapticDelta;
            }

            //SUPER IMPORTANT: remap based on painting resolution and brush resolution
            var canvasDimensions = CurrentBrush.GetCanvasDimensions(_dimensions);
            // These scales are the brush size as a fraction of the canvas on each axis, as
            // computed by GetCanvasDimensions.
            _brushMaterial.SetFloat("_ScaleX", canvasDimensions.x);
            _brushMaterial.SetFloat("_ScaleY", canvasDimensions.y);
            _brushMaterial.SetTexture("_MainTex", CurrentBrush.Texture);
            _brushMaterial.SetColor("_Color", CurrentBrush.color);
            _brushMaterial.SetFloat("_Rotation", CurrentBrush.rotation);


            var distance = Vector2.Distance(uvPosition, _previousPaintPosition);
            var smallest = Mathf.Min(canvasDimensions.x, canvasDimensions.y);
            // The ceiling is taken before doubling, so stamps sit at most half a brush apart. A
            // brush of 0.0625 UV moved 0.2 gives ceil(3.2)=4, times 2 = 8 stamps.
            var pointsCount = (int)Mathf.Ceil(distance / smallest) * 2; // how far apart the brush positions are
            for (var i = 0; i < pointsCount; i++)
            {
                // i starts at 0, so the first stamp repeats the previous position; the last
                // interpolated stamp is at 7/8 of the way, and the explicit stamp below covers the
                // endpoint.
                var iterationPosition = Vector2.Lerp(_previousPaintPosition, uvPosition, i/(float)pointsCount);
                ApplyPaint(iterationPosition);
            }

            ApplyPaint(uvPosition);

            // This must run before _previousPaintPosition is overwritten below, or the measured
            // distance would always be 0.
            _sfxPitchInfluence = Mathf.Lerp(_sfxPitchInfluence, Mathf.Clamp01(Vector2.Distance(uvPosition, _previousPaintPosition) * PITCH_STRENGTH), Time.deltaTime * PITCH_SMOOTHING);

            _previousPaintPosition = uvPosition;
            _previousPaintFrame = Time.frameCount;
        }

        /// <summary>
        /// Each stamp is a full Blit from the brush texture into the canvas, with the stamp
        /// location passed to the material as _PositionX and _PositionY.
        /// </summary>
        private void ApplyPaint(Vector2 position)
        {
            _brushMaterial.SetFloat("_PositionX", position.x);
            _brushMaterial.SetFloat("_PositionY", position.y);
            Graphics.Blit(CurrentBrush.Texture, _renderTexture, _brushMaterial);
        }
        #endregion

        #region Unity Editor
        /// <summary>
        /// Runs in the editor when inspector values change, clamping each axis to 16..2048.
        /// </summary>
        protected virtual void OnValidate()
        {
            _dimensions.x = Mathf.Clamp(_dimensions.x, SIZE_MIN, SIZE_MAX);
            _dimensions.y = Mathf.Clamp(_dimensions.y, SIZE_MIN, SIZE_MAX);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Holds the stamp texture with its pixel size, tint, rotation and Scale; PaintingMinigame
        /// reads all of these on each Paint call.
        /// </summary>
        [System.Serializable]
        public class Brush
        {
            public static readonly Color COLOR_DEFAULT = Color.black;

            public float rotation;
            public Color color = COLOR_DEFAULT;

            public Brush(Texture texture)
            {
                color = COLOR_DEFAULT;
                Texture = texture;
                // The constructor reads the texture's width and height, so it needs a non-null
                // texture.
                Dimensions = new Int2(texture.width, texture.height);
                Scale = 1;
            }

            public float Scale {get; set;}
            public Texture Texture { get; private set; }
            public Int2 Dimensions { get; private set; }

            //how many pixels is this brush in uv space?
            public Vector2 GetCanvasDimensions(Int2 canvasDimensions)
            {
                var result = new Vector2();

                // Dimensions.x / Texture.width * Texture.width cancels out, leaving Dimensions.x *
                // Scale / canvas width. A 64 px brush at Scale 2 on a 1024 canvas gives 0.125.
                result.x = (float)Dimensions.x / Texture.width * Texture.width * Scale / canvasDimensions.x;
                result.y = (float)Dimensions.y / Texture.height * Texture.height * Scale / canvasDimensions.y;

                return result;
            }

            /// <summary>
            /// Awake builds the first Brush from this Resources texture.
            /// </summary>
            public static Texture GetDefaultTexture()
            {
                return Resources.Load<Texture>("img_painting_brush_default");
            }
        }
        #endregion
    }
}
