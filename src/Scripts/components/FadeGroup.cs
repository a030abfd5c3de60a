/*
 * Fades every renderer under this object at once through the public alpha field. Start wraps each
 * child renderer found then with its starting colour, and Update pushes a new alpha only on frames
 * when the field has changed. Sprite renderers are tinted through their colour, and other
 * renderers through their material colour.
 */
using UnityEngine;

public class FadeGroup : AbstractMonoBehaviour
{
    private FadeGroup.RendererProperties[] _renderers;
    [Range(0f, 1f)] public float alpha = 1f;

    private float _lastAlpha = 1f;

    private class RendererProperties
    {
        private enum Type { Mesh, Sprite };

        private Renderer _renderer;
        private SpriteRenderer _spriteRenderer;

        private Color _initialColor;

        public RendererProperties(Renderer renderer)
        {
            if (renderer is SpriteRenderer)
            {
                _spriteRenderer = renderer as SpriteRenderer;
                _initialColor = _spriteRenderer.color;
            }
            else
            {
                _renderer = renderer;
                // Reading material gives this renderer its own material instance, so the fade
                // leaves other objects that share the material alone.
                _initialColor = renderer.material.color;
            }
        }

        public float Alpha
        {
            set
            {
                // Only alpha is scaled: a starting alpha of 0.8 with value 0.5 becomes 0.4, and
                // RGB keeps its starting values.
                if (_renderer != null)
                    _renderer.material.color = _initialColor * new Color(1f, 1f, 1f, value);
                if (_spriteRenderer != null)
                    _spriteRenderer.color = _initialColor * new Color(1f, 1f, 1f, value);
            }
        }
    }

    protected override void Start()
    {
        base.Start();

        // Renderers are collected once here, so children added later are not faded.
        Renderer[] renders = GetComponentsInChildren<Renderer>();
        _renderers = new FadeGroup.RendererProperties[renders.Length];

        for (int i = 0; i < renders.Length; ++i)
        {
            _renderers[i] = new FadeGroup.RendererProperties(renders[i]);
        }
    }

    protected override void Update()
    {
        base.Update();

        // _lastAlpha starts at 1, so a group left at alpha 1 is never touched, and any change is
        // applied once on the frame it is seen.
        if (alpha != _lastAlpha)
            UpdateAlpha();

        _lastAlpha = alpha;
    }

    private void UpdateAlpha()
    {
        for (int i = 0; i < _renderers.Length; ++i)
        {
            _renderers[i].Alpha = alpha;
        }
    }
}
