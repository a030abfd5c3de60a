using UnityEngine;
using System.Collections;

/// <summary>
/// Contains one ore more hint sprites and animates them together
/// </summary>
[SelectionBase]
public class TouchHint : AbstractMonoBehaviour {

    /// <summary>
    /// The enum name selects the clip resource. Drag_Horizontal loads
    /// "anim_touchHint_drag_horizontal". The numeric values play no part in that.
    /// </summary>
    public enum Animation {
        None = 0,
        Drag_Horizontal = 1000,
        Drag_Vertical = 1100
    }

    /// <summary>
    /// Determines when the hint will update its position to remain fixed on screen
    /// </summary>
    public enum UpdateMode {
        
        /// <summary>
        /// Never update
        /// </summary>
        Never = -1, 

        /// <summary>
        /// Always update in late update
        /// </summary>
        Always = 0, 

        /// <summary>
        /// Update only when the hint is played.
        /// </summary>
        OnPlay = 100,

        /// <summary>
        /// Update the anchoring position whenever the level is more significantly changed, e.g. when the player is being auto-ported.
        /// </summary>
        OnAnyStateChange = 200
    }

	[SerializeField] private TouchHintSprite _hintSprite;

    [Header("Animation")]
    [SerializeField] private Animation _animation;

    [SerializeField] private float _delay;

    [SerializeField] private bool _isPlaying;

    [Header("Master Values")]
    [SerializeField] private float _distance = 0.2f;

    private float _alpha = 0f;

    [Header("Anchoring")]
    [SerializeField] private UpdateMode _updateMode = UpdateMode.OnPlay;
    [SerializeField] private ScreenAnchor.VerticalPosition _playAnchorVertical = ScreenAnchor.VerticalPosition.Middle;
    [SerializeField] private ScreenAnchor.HorizontalPosition _playAnchorHorizontal = ScreenAnchor.HorizontalPosition.Center;

    private Color _color = Color.white;

    private static AnimationClip GetClip(Animation animation) {
        // Returns null, after logging an error, when no clip resource matches the name.
        AnimationClip animationClip = Resources.Load<AnimationClip>("anim_touchHint_" + animation.ToString().ToLower());
        if(animationClip == null) {
            Debug.LogError("[TouchHint] Animation." + animation + " has not been configured");
        }
        return animationClip;
    }

    /// <summary>
    /// Is this hint playing (animating)
    /// </summary>
    public bool IsPlaying
    {
        get { return _isPlaying; } 
    }

    /// <summary>
    /// The effect distance of this hint
    /// </summary>
    public float Distance
    {
        get { return _distance; }
        set { _distance = value; }
    }

    /// <summary>
    /// The effect alpha of this hint
    /// </summary>
    public float Alpha
    {
        get { return _alpha; }
        set { _alpha = value; }
    }

    protected override void Awake() {
		base.Awake ();
        // Alpha starts at 0, and Update then moves it each frame based on _isPlaying.
        _alpha = 0f;
    }

    protected override void Start() {
		base.Start ();

        // The clip is chosen once here. Changing _animation after Start does not change the clip.
        _hintSprite.Setup(this, GetClip(_animation), _distance) ;

        StartCoroutine(coroutine_Animation());
    }

    protected override void Update() {
		base.Update ();

		_alpha = MathUtils.FrameLerp (_alpha, 0.3f, _isPlaying);
    }

	protected override void LateUpdate() {
		base.LateUpdate ();

        // Only hints in Always mode re-anchor, every frame after Update.
        CheckForAnchorUpdate(UpdateMode.Always);
    }

    #region Public Functions

    /// <summary>
    /// Play the animation
    /// </summary>
    public void Play() {
        _isPlaying = true;

        // Both modes are checked, so OnAnyStateChange hints also re-anchor when played.
        CheckForAnchorUpdate(UpdateMode.OnPlay);
        CheckForAnchorUpdate(UpdateMode.OnAnyStateChange);
    }

    /// <summary>
    /// Stop playing the animation
    /// </summary>
    public void Stop() {
        _isPlaying = false;
    }
    #endregion


    /// <summary>
    /// Screen size in pixels of the sprite's bounds, measured corner to corner.
    /// </summary>
    private Vector2 GetPixelSize(Camera camera)
    {
        Bounds unitBounds = _hintSprite.SpriteRenderer.bounds;

        Vector3 topRight = unitBounds.center + new Vector3(unitBounds.extents.x, unitBounds.extents.y, 0);
        Vector3 bottomLeft = unitBounds.center - new Vector3(unitBounds.extents.x, unitBounds.extents.y, 0);

        Vector3 topRightScreen = camera.WorldToScreenPoint(topRight);
        Vector3 bottomLeftScreen = camera.WorldToScreenPoint(bottomLeft);

        Vector2 pixelDimensions = new Vector2(Mathf.Abs(bottomLeftScreen.x - topRightScreen.x), Mathf.Abs(bottomLeftScreen.y - topRightScreen.y));
        return pixelDimensions;
    }

    // Updates the hints positioning if the mode is set to the given mode
    private void CheckForAnchorUpdate(UpdateMode mode)
    {
        if(_updateMode == mode)
        {
            AnchorToCameraBounds(_playAnchorVertical, _playAnchorHorizontal);
        }
    }

    /// <summary>
    /// Anchor this hint to the levelcamera
    /// </summary>
    /// <param name="v">Vertical</param>
    /// <param name="h">Horizontal</param>
	public void AnchorToCameraBounds(ScreenAnchor.VerticalPosition v, ScreenAnchor.HorizontalPosition h)
    {
        Camera camera = LevelCamera.Instance.Camera;
        // Anchor to screen
        Vector2 pixelSize = GetPixelSize(camera);

        // We do NOT want to consider camera forward movement for zDistance? The center of the hint is always facing it.
        float zDistance = ScreenAnchor.GetZDistanceFromCamera (transform.position.z, camera);

        // We'll be nudging it inside the screen just a little bit.
        Vector2 pixelOffsets = Vector3.zero;

        // Offsets equal the sprite size, pointing inward. A 40x30 pixel sprite anchored
        // Bottom-Left gets offsets (40,30). Middle and Center leave the offset at 0.
        if (v == ScreenAnchor.VerticalPosition.Bottom)
        {
            pixelOffsets.y = pixelSize.y;
        }
        else if (v == ScreenAnchor.VerticalPosition.Top)
        {
            pixelOffsets.y = -pixelSize.y;
        }

        if (h == ScreenAnchor.HorizontalPosition.Left)
        {
            pixelOffsets.x = pixelSize.x;
        }
        else if (h == ScreenAnchor.HorizontalPosition.Right)
        {
            pixelOffsets.x = -pixelSize.x;
        }

        Vector3 position = ScreenAnchor.GetPosition(camera, zDistance, v, h, pixelOffsets);
       
        // Only x and y come from the anchor. The hint keeps its own depth.
        position.z = transform.position.z;
        transform.position = position;
    }

    /// <summary>
    /// Set the animation then anchor
    /// </summary>
    /// <param name="animation"></param>
    /// <param name="updateMode"></param>
    /// <param name="anchorHorizontal"></param>
    /// <param name="anchorVertical"></param>
    /// <param name="distance"></param>
    public void SetProperties(Animation animation, UpdateMode updateMode, ScreenAnchor.HorizontalPosition anchorHorizontal, ScreenAnchor.VerticalPosition anchorVertical, float distance) {
        // Nothing is re-applied here. The new animation takes effect only if this runs before
        // Start, and anchoring waits for the next matching update.
        _animation = animation;
        _updateMode = updateMode;
        _playAnchorHorizontal = anchorHorizontal;
        _playAnchorVertical = anchorVertical;
        _distance = distance;
    }

    /// <summary>
    /// While playing, the clip plays, runs to its end, then waits _delay before repeating. Stop
    /// takes effect only after the current clip and delay. When idle, it polls once per frame.
    /// </summary>
    private IEnumerator coroutine_Animation() {
        while (true) {
            while (_isPlaying) {
                _hintSprite.Play();

                while (_hintSprite.IsPlaying) {
                    yield return null;
                }

                yield return WaitForSeconds(_delay);
            }

            yield return null;
        }
    }
}
