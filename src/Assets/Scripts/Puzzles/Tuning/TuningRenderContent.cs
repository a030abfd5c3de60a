/*
 * Animates a tuning puzzle's content, and optionally a second renderer, each frame by the enabled
 * modes. Spin rotates both about z. Pan scrolls the main texture horizontally. Radial moves the
 * two renderers vertically in opposite directions on a sine. Double pan pushes them apart
 * horizontally, either in position or in texture offset. Start records the local pose of both so
 * ResetContent can restore them and clear the main texture offset. SetCamera centres the render
 * camera on the content in x and y.
 */
using UnityEngine;

namespace Puzzles.Tuning
{
    public class TuningRenderContent : AbstractMonoBehaviour
    {
        #region Private Members

        [SerializeField] private Renderer _renderer;
        [SerializeField] private Transform _renderCamera;

        /// <summary>
        /// Spin and pan values are the fraction of a cycle, kept below 1 by the modulo in Spin and
        /// Pan.
        /// </summary>
        private float _spinValue = 0.0f;
        private float _panValue = 0.0f;
        /// <summary>
        /// The sine argument for Radial; it grows without wrapping.
        /// </summary>
        private float _radialValue = 0.0f;

        [Header("Spin")]
        public bool spin = false;
        [Tooltip("Rotations per second")]
        public float spinSpeed = 0.0f;

        [Header("Pan")]
        public bool pan = false;
        [Tooltip("Wraps per second")]
        public float panSpeed = 0.0f;

        [Header("Radial Movement")]
        public bool radial = false;
        [Tooltip("Rotations per second")]
        public float radialSpeed = 0.0f;
        [Tooltip("Radius of circle")]
        public float radius;

        [Header("Double image pan")]
        public bool doublePan = false;
        public bool doublePanUV = false;
        [Tooltip("Wraps per second")]
        public float doublePanSpeed;

        /// <summary>
        /// Optional for Spin and ResetContent, but Radial and DoublePan use it directly and need it
        /// assigned.
        /// </summary>
        public Renderer secondRenderer;

        private Vector3 _originalPosition;
        private Quaternion _originalRotation;

        private Vector3 _secondRendererOriginalPosition;
        private Quaternion _secondRendererOriginalRotation;

        private float _doublePanTime;

        #endregion
        #region Public Properties

        public float SpinValue
        {
            get { return _spinValue; }
            set { _spinValue = value; }
        }

        public float PanValue
        {
            get { return _panValue; }
            set { _panValue = value; }
        }

        public float PanOffset { get; set; }

        public float DoublePanValue { get; set; }

        public Renderer Renderer
        {
            get { return _renderer; }
        }

        #endregion

        protected override void Start()
        {
            base.Start();

            _originalPosition = transform.localPosition;
            _originalRotation = transform.localRotation;

            if (secondRenderer != null)
            {
                _secondRendererOriginalPosition = secondRenderer.transform.localPosition;
                _secondRendererOriginalRotation = secondRenderer.transform.localRotation;
            }
        }

        protected override void Update()
        {
            base.Update();

            if (spin)
            {
                this.Spin();
            }

            if (pan)
            {
                this.Pan();
            }

            if (radial)
            {
                this.Radial();
            }

            if (doublePan)
            {
                this.DoublePan();
            }
        }

        #region Private Methods

        private void Spin()
        {
            this._spinValue += Time.deltaTime * this.spinSpeed;

            // For example, 0.75 + 0.5 wraps to 0.25, which is 90°.
            this._spinValue = this._spinValue % 1.0f;

            this.transform.SetEulerAngles(z: this._spinValue * 360.0f);
            if (this.secondRenderer != null)
                this.secondRenderer.transform.SetEulerAngles(z: this._spinValue * 360.0f);
        }

        private void Pan()
        {
            this._panValue += Time.deltaTime * this.panSpeed;

            this._panValue = this._panValue % 1.0f;

            // PanOffset is added after the wrap, so it shifts the texture without being wrapped
            // itself.
            this._renderer.material.mainTextureOffset = new Vector2(this._panValue + this.PanOffset, 0.0f);
        }

        private void Radial()
        {
            // The argument grows by radialSpeed per second, so one full cycle takes 2π /
            // radialSpeed seconds, about 6.3 s at speed 1.
            this._radialValue += Time.deltaTime * this.radialSpeed;

            this.transform.SetLocalPosition(y: this._originalPosition.y + this.radius * Mathf.Sin(this._radialValue));
            this.secondRenderer.transform.SetLocalPosition(y: this._secondRendererOriginalPosition.y - this.radius * Mathf.Sin(this._radialValue));
        }

        private void DoublePan()
        {
            this._doublePanTime += Time.deltaTime * this.doublePanSpeed;

            // The value is scaled by sin of the accumulated time every frame. Since |sin| ≤ 1 it
            // can only shrink or flip sign unless something sets it again. Once it is exactly 0
            // the time restarts.
            this.DoublePanValue = Mathf.Sin(this._doublePanTime) * this.DoublePanValue;

            if (this.DoublePanValue == 0.0f)
            {
                this._doublePanTime = 0.0f;
            }

            if (this.doublePanUV)
            {
                // The two renderers get mirrored offsets, both scaled by doublePanSpeed.
                this._renderer.material.mainTextureOffset = new Vector2(this.DoublePanValue * this.doublePanSpeed, 0.0f);
                this.secondRenderer.material.mainTextureOffset = new Vector2(-this.DoublePanValue * this.doublePanSpeed, 0.0f);
            }
            else
            {
                this.transform.SetLocalPosition(x: this._originalPosition.x + this.DoublePanValue * this.doublePanSpeed);
                this.secondRenderer.transform.SetLocalPosition(x: this._secondRendererOriginalPosition.x - this.DoublePanValue * this.doublePanSpeed);
            }
        }

        #endregion
        #region Public Methods

        public void SetCamera()
        {
            // Only x and y are copied; the camera keeps its own z.
            _renderCamera.transform.SetPosition(x: this.transform.position.x, y: this.transform.position.y);
        }

        public void SetMaterial(Material material)
        {
            _renderer.material = material;
        }

        public void ResetContent()
        {
            this.transform.localPosition = _originalPosition;
            this.transform.localRotation = _originalRotation;

            this._renderer.material.mainTextureOffset = Vector2.zero;

            if (this.secondRenderer != null)
            {
                this.secondRenderer.transform.localPosition = this._secondRendererOriginalPosition;
                this.secondRenderer.transform.localRotation = this._secondRendererOriginalRotation;
            }
        }

        #endregion
    }
}
