/*
 * Flashes a shader float on this object's renderer when the puzzle on the same object completes.
 * Awake finds the renderer, falling back to a child named "Quad", and Start subscribes to the
 * puzzle. On completion the value tweens from 0 to 1 over flashTime, then back to 0 over fadeTime.
 */
using UnityEngine;

public class VignetteFlashOnPuzzleComplete : AbstractMonoBehaviour
{
    private const string FLASH_PROPERTY_NAME = "_FlashValue";

    public Renderer renderer;
    public float flashTime = 0.5f;
    public float fadeTime = 1f;
    public Color color = Color.white;

    private AbstractPuzzle _puzzle;

    protected override void Awake()
    {
        base.Awake();

        if (renderer == null)
        {
            renderer = transform.Find("Quad").GetComponent<Renderer>();
        }

        _puzzle = GetComponent<AbstractPuzzle>();
    }

    protected override void Start()
    {
        base.Start();
        
        _puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
    }

    public void OnPuzzleComplete(AbstractPuzzle puzzle)
    {
        // If completion fires again mid-flash, the running tween is dropped and the flash restarts
        // from 0.
        StopAllCoroutines();
        StartCoroutine(Coroutine_Start());
    }

    protected virtual void SetLerp(float t)
    {
        renderer.material.SetFloat(FLASH_PROPERTY_NAME, t); 
    }

    private System.Collections.IEnumerator Coroutine_Start()
    {
        yield return TweenValue(0, 1, flashTime, Easing.Type.QuadOut, SetLerp);
        yield return TweenValue(1, 0, fadeTime, Easing.Type.QuadOut, SetLerp);
    }
}
