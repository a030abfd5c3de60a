/*
 * Shows the player's collage image on this object's renderer. In Start, if CollageData reports the
 * image as Available it becomes the material's main texture; otherwise a warning is logged and the
 * renderer is hidden. Awake caches the renderer so Start can use it.
 */
using UnityEngine;

public class SavedTexture : AbstractMonoBehaviour
{
    private Renderer _renderer = null;

    protected override void Awake()
    {
        base.Awake();

        _renderer = GetComponent<Renderer>();
    }
    protected override void Start()
    {
        base.Start();

        if(CollageData.Data.CollageImageState == PlayerCollageImageData.State.Available)
        {
            _renderer.material.mainTexture = CollageData.Data.CollageImage;
        }
        else
        {
            Debug.LogWarning("Collage image data not available.");
            _renderer.enabled = false;
        }
    }
}
