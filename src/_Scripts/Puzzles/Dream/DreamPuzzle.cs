/*
 * Paint-to-reveal puzzle. Awake creates a PaintingMinigame sized to the before texture, a quad
 * whose material blends the before and after textures using the minigame's render as a mask, and
 * an input bridge on that quad so input paints into the mask. An optional DreamPuzzleRenderer
 * camera renders into a texture that replaces either the before or the after image. Each time a
 * paint stroke ends, Update reads the mask back and averages its red channel. Once that average is
 * at or below the threshold, the puzzle is solved. The quad's collider stays off until the puzzle
 * starts.
 */
using System;
using UnityEngine;

namespace Puzzles.Dream {
    public class DreamPuzzle : AbstractPuzzle {


        private const string VOLUME_PROPERTY = "volume";
        private const string PITCH_PROPERTY = "pitch";
        /// <summary>
        /// Scale reference: a _dimensions value of 2048 gives the quad a local scale of 1 on that
        /// axis, so the default 1024x1024 gives 0.5 by 0.5.
        /// </summary>
        private const float SIZE_AT_1 = 2048f;

        public enum RendererTarget {
            None,
            Before,
            After
        }

        [SerializeField] private Texture _beforeTexture;
        [SerializeField] private Texture _afterTexture;

        [Header( "Renderer" )]
        [SerializeField] private RendererTarget _rendererTarget = RendererTarget.None;
        [SerializeField] private DreamPuzzleRenderer _renderer;
        [SerializeField] private Texture _brushTexture;
        /// <summary>
        /// Mask red average, from 0 to 1, at or below which the puzzle counts as solved.
        /// </summary>
        [Range(0f, 1f)][SerializeField] private float _thresshold = 0.55f;

        [Header( "Painting" )]
        [SerializeField] private Int2 _dimensions = new Int2(1024,1024);
        [SerializeField] private float _brushScale = 1f;

        [Header( "Audio" )]
        [SerializeField] private FMODUnity.StudioEventEmitter _brushSfx;

        private Levels.Minigames.Painting.PaintingMinigame.Brush _brush;
        private Levels.Minigames.Painting.PaintingMinigame _minigame ;
        private Levels.Minigames.Painting.PaintingMinigameInputBridge _inputBridge;
        private MeshRenderer _beforeRenderer;
        private Material _beforeMaterial;

        private Texture2D _render;

        private bool _painting;
        /// <summary>
        /// Starts at 1 and is recomputed only when a stroke ends or the S key clears the mask.
        /// </summary>
        private float _average = 1f;

        private RenderTexture _renderTexture;

        private Collider _collider;

        protected override void Awake() {
            base.Awake();
            _minigame = new GameObject("[PaintingMinigame]").AddComponent<Levels.Minigames.Painting.PaintingMinigame>();

            _minigame.transform.SetParent( this.transform );
            _minigame.transform.ResetLocalTransforms();

            // The painting canvas matches the before texture's pixel size, so _beforeTexture must
            // be assigned before Awake; _dimensions only sets the quad's scale.
            _minigame.Dimensions = new Int2( _beforeTexture.width , _beforeTexture.height );
            if( _brushTexture != null ) {
                _brush = new Levels.Minigames.Painting.PaintingMinigame.Brush( _brushTexture );
                _brush.Scale = _brushScale;
                _minigame.CurrentBrush = _brush;
            } else {
               // Without a brush texture, _brush stays null and the minigame keeps its own brush,
               // so Update skips the rotation jitter.
               Debug.Log("[DreamPuzzle] No Brush texture was found. Using default" );
            }

            // CreateRenderTexture runs first because SetupRenderers may bind _renderTexture into
            // the material.
            CreateRenderTexture();
            SetupRenderers();
            // CPU-side copy read by GetAverageColor. It matches the mask's size so ReadPixels
            // fills it completely, and the last argument requests linear colour.
            _render = new Texture2D( _minigame.Render.width  ,_minigame.Render.height , TextureFormat.ARGB32  , false , true );
        }

        protected override void Update() {
            base.Update();

            if( _brushSfx != null ) {
                // The sound parameters are updated every frame, even after the puzzle is solved.
                _brushSfx.SetParameter( VOLUME_PROPERTY , _minigame.SfxVolume );
                _brushSfx.SetParameter( PITCH_PROPERTY , _minigame.SfxPitch );
            }

            if( IsSolved ) {
                return;
            }

            // The S key clears the mask to black and sets _average to 0 without marking the puzzle
            // solved; the next stroke end recomputes the average.
            if( Input.GetKeyDown(KeyCode.S) ) {
                _minigame.Clear(Color.black);
                _average = 0f;
            }

            if( _brush != null ) {
                // A new random rotation between 0 and 0.2 each frame varies the brush stamps.
                _brush.rotation = UnityEngine.Random.Range(0f,0.2f);
            }

            // Detects the falling edge of Painting, so the costly readback runs once per stroke,
            // on the first frame after painting stops.
            if( _painting && !_minigame.Painting ) {
                _average = GetAverageColor();
                if( _average <= _thresshold ) {
                    _isSolved = true;
                }
            }
            _painting = _minigame.Painting;
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            ReleaseRenderTexture();
        }

        protected override void OnPuzzleStart() {
            base.OnPuzzleStart();
            _collider.enabled = true;
        }

        protected override void OnPuzzleComplete() {
            base.OnPuzzleComplete();
        }

        public void DisableCollider() {
            _collider.enabled = false;
        }

        public void DisableRenderCamera() {
            if( _renderer != null ) {
                _renderer.DisableCamera();
            }
        }

        private void CreateRenderTexture() {
            if( _renderer != null ) {
                // Three quarters of the before texture on each axis, with no depth buffer:
                // 2048x1024 becomes 1536x768.
                _renderTexture = new RenderTexture(Mathf.RoundToInt(_beforeTexture.width*0.75f),Mathf.RoundToInt(_beforeTexture.height*0.75f),0);
                _renderer.Setup(this,_renderTexture);
            }
        }

        private void ReleaseRenderTexture() {
            if( _renderTexture != null ) {
                _renderTexture.Release();
            }
        }

        private void SetupRenderers() {
            Vector3 scale = new Vector3( _dimensions.x / SIZE_AT_1 , _dimensions.y / SIZE_AT_1 , 1);
            // Copying the loaded material means the texture changes below do not alter the asset
            // other instances use.
            _beforeMaterial = new Material( Resources.Load<Material>("mat_puzzle_dream") );
            _beforeMaterial.SetTexture("_Before",_beforeTexture);
            _beforeMaterial.SetTexture("_After",_afterTexture);
            if( _renderer != null ) {
                // With a renderer present, the target chooses which slot the live camera image
                // overrides; None keeps both original textures.
                if( _rendererTarget == RendererTarget.Before ) {
                    _beforeMaterial.SetTexture("_Before",_renderTexture);
                } else if( _rendererTarget == RendererTarget.After ) {
                    _beforeMaterial.SetTexture("_After",_renderTexture);
                }
            }

            // The minigame's render is the mask that controls the blend between the two images.
            _beforeMaterial.SetTexture("_Mask",_minigame.Render);
            
            _beforeRenderer = GameObject.CreatePrimitive(PrimitiveType.Quad).GetComponent<MeshRenderer>();
            _beforeRenderer.transform.SetParent( this.transform );
            _beforeRenderer.transform.ResetLocalTransforms();
			_beforeRenderer.transform.localScale = scale;
            _beforeRenderer.sharedMaterial = _beforeMaterial;
            // CreatePrimitive gives the quad a collider; it stays disabled until OnPuzzleStart.
            _collider = _beforeRenderer.GetComponent<Collider>();
            _collider.enabled = false;

            _inputBridge = _beforeRenderer.gameObject.AddComponent<Levels.Minigames.Painting.PaintingMinigameInputBridge>();
            _inputBridge.paintingMinigame = _minigame;
        }

        private float GetAverageColor() {
            // ReadPixels copies from the active render texture, so the mask is made active first.
            RenderTexture.active = _minigame.Render;
            _render.ReadPixels( new Rect(0f,0f,_render.width,_render.height) , 0 , 0 );
            _render.Apply();
            Color32[] colors = _render.GetPixels32();

            int pixelCount = colors.Length;
            float average = 0f;
            // Only the red channel counts. A 2x2 mask with red values 255, 255, 0, 0 averages
            // 127.5 and returns 0.5, which is under the default 0.55 threshold.
            for (int i = 0; i < pixelCount; i++) {
                average += colors[i].r;
            }
            average /= pixelCount;
            return average / 255f ;

        }
    }// End Script
}// End Namespace
