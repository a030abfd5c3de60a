/*
 * Tints every renderer under this object with the clock camera's background color, in the editor
 * as well as in play. OnEnable wraps each renderer once, and Update pushes the color only when it
 * differs from last frame's.
 */
using System;

using UnityEngine;

[ExecuteInEditMode]
public class ClockLevelBackgroundColorRenderer : AbstractMonoBehaviour {
	private RendererProperties[] _renderers;
	private Color _color;
	private Color _lastColor;

	protected override void OnEnable() {
		base.OnEnable();

		Renderer[] renderers = GetComponentsInChildren<Renderer>();

		_renderers = new RendererProperties[renderers.Length];

		for(int i=0; i<renderers.Length; i++) {
			_renderers[i] = new RendererProperties(renderers[i]);
		}
	}

	protected override void Update() {
		base.Update();

		if(ClockLevelCamera.Instance == null) {
			return;
		}

		_color = ClockLevelCamera.Instance.Camera.backgroundColor;

		if(_color != _lastColor) {
			UpdateColor();
		}

		// _lastColor starts as the default color, so the first frame with any other background
		// color applies it.
		_lastColor = _color;
	}

	private void UpdateColor() {
		for(int i=0; i<_renderers.Length; i++) {
			_renderers[i].Color = _color;
		}
	}

	private class RendererProperties {
		private enum Type {
			Mesh, Sprite
		}

		private Renderer _renderer;
		private SpriteRenderer _spriteRenderer;

		/// <summary>
		/// Sprite renderers take the color directly; any other renderer gets it through its
		/// material.
		/// </summary>
		public RendererProperties(Renderer renderer) {
			if(renderer is SpriteRenderer) {
				_spriteRenderer = renderer as SpriteRenderer;
			} else {
				_renderer = renderer;
			}
		}

		public Color Color {
			set {
				if(_renderer != null) {
					_renderer.material.color = value;
				}

				if(_spriteRenderer != null) {
					_spriteRenderer.color = value;
				}
			}
		}
	}
}
