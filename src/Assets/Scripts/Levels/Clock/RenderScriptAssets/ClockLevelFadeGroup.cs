/*
 * Applies a shared Alpha to every renderer under this object, in the editor as well as in play.
 * OnEnable sets Alpha to 0.5 and records each renderer's color with full alpha. Update reapplies
 * only when Alpha has changed since the last frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ClockLevelFadeGroup : AbstractMonoBehaviour {
	public float Alpha { get; set; }

	private RendererProperties[] _renderers;
	/// <summary>
	/// Starts at 1 while OnEnable sets Alpha to 0.5, so the first Update applies 0.5.
	/// </summary>
	private float _lastAlpha = 1f;

	protected override void OnEnable() {
		base.OnEnable();

		Alpha = 0.5f;

		Renderer[] renderers = GetComponentsInChildren<Renderer>();

		_renderers = new RendererProperties[renderers.Length];

		for(int i=0; i<renderers.Length; i++) {
			_renderers[i] = new RendererProperties(renderers[i]);
		}
	}

	protected override void Update() {
		base.Update();

		if(Alpha != _lastAlpha) {
			UpdateAlpha();
		}

		_lastAlpha = Alpha;
	}

	private void UpdateAlpha() {
		for(int i=0; i<_renderers.Length; i++) {
			_renderers[i].Alpha = Alpha;
		}
	}

	private class RendererProperties {
		private enum Type {
			Mesh, Sprite
		}

		private Renderer _renderer;
		private SpriteRenderer _spriteRenderer;

		private Color _initialColor;

		public RendererProperties(Renderer renderer) {
			if(renderer is SpriteRenderer) {
				_spriteRenderer = renderer as SpriteRenderer;

				_initialColor = _spriteRenderer.color;
				_initialColor.a = 1f;
			} else {
				_renderer = renderer;

				_initialColor = renderer.material.color;
				_initialColor.a = 1f;
			}
		}

		/// <summary>
		/// Keeps the recorded RGB and only swaps its alpha; Alpha 0.25 on a white sprite gives (1,
		/// 1, 1, 0.25).
		/// </summary>
		public float Alpha {
			set {
				_initialColor.a = value;

				if(_renderer != null) {
					_renderer.material.color = _initialColor;
				}

				if(_spriteRenderer != null) {
					_spriteRenderer.color = _initialColor;
				}
			}
		}
	}
}
