using UnityEngine;


/// <summary>
/// A sprite object which is part of a TouchHint object (although could also be played individually)
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class TouchHintSprite : AbstractMonoBehaviour
{
    // The touch hint this sprite belongs to
    private TouchHint _parent;

    // The sprite renderer on this game object
	private SpriteRenderer _spriteRenderer;

    // The animation component
    private new Animation animation;

	public float alpha = 1f;

	public Vector3 position = Vector3.zero;

    /// <summary>
    /// The sprite renderer attatched to this object
    /// </summary>
    public SpriteRenderer SpriteRenderer
    {
        get { return _spriteRenderer; }
    }

    /// <summary>
    /// Is this sprite animating
    /// </summary>
    public bool IsPlaying
    {
        get { return animation.isPlaying;  }
    }

    protected override void Awake()
    {
        base.Awake();

        _spriteRenderer = GetComponent<SpriteRenderer>(); 

        // Animation management.
        animation = GetComponent<Animation>();
        if (animation != null) {
            // Any Animation already on the object is removed at once, before the replacement is
            // added, so no clips or settings from the prefab carry over.
            DestroyImmediate(animation);
        }
        animation = gameObject.AddComponent<Animation>();
        // Playback starts only through Play().
        animation.playAutomatically = false;
    }

    /// <summary>
    /// Must run after Awake, which creates the Animation component this assigns the clip to.
    /// </summary>
    public void Setup(TouchHint parent, AnimationClip clip, float distance) {
        _parent = parent;

        animation.clip = clip;
        animation.AddClip(clip, clip.name);
    }

    /// <summary>
    /// The clip can drive the public alpha and position fields. Applying them in LateUpdate uses
    /// this frame's animated values and the parent's Alpha from its Update.
    /// </summary>
    protected override void LateUpdate()
    {
        base.LateUpdate();

        SetProperties();
    }

    // Plays the sprite 
    public void Play()
    {
        animation.Play();
    }

    // Refreshes the alpha and the position
    private void SetProperties()
    {
        Vector3 pos = position;

        Color c = _spriteRenderer.color;
        c.a = alpha;

        // If we have a parent, use its data as well
        if(_parent != null) {
            // Example: position (1,0,0) with parent Distance 0.2 gives local position (0.2,0,0).
            // Alpha 1 with parent Alpha 0.3 gives 0.3.
            pos *= _parent.Distance;
            c.a *= _parent.Alpha;
        }

        transform.localPosition = pos;
        _spriteRenderer.color = c;
    }

}
