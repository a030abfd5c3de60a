/*
 * Full-screen effect that blits the camera image through a paper-grain shader with a tiled overlay
 * texture. It turns itself on or off from the player's settings at start and again on every
 * settings change.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PaperGrainEffect : Colorful.BaseEffect
{
	// Private

	private const string SHADER_PATH = "_GAME/Effects/PaperGrain";
	private const string TEXTURE_PATH = "Effects/img_effects_paper";
	private static readonly Vector2 OVERLAY_UV_TILING = new Vector2(5.0f, 10.0f);

	private Texture _texture;

	// Monobehaviour functions

	protected override void Start()
	{
		base.Start();

        SettingsData.Data.OnSettingsChangedEvent += SetEnabledFromPlayerData;
        SetEnabledFromPlayerData();
    }

    protected virtual void OnDestroy()
    {
        // Unsubscribes so the settings event stops calling into a destroyed component.
        SettingsData.Data.OnSettingsChangedEvent -= SetEnabledFromPlayerData;
    }

    // Private methods

    private void SetEnabledFromPlayerData()
    {
        this.enabled = SettingsData.Data.PaperEffectEnabled;
    }

    protected override void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
		if (_texture == null)
		{
			// The texture loads lazily: this frame passes through unaltered, and the overlay
			// appears from the next frame.
			_texture = Resources.Load<Texture>(TEXTURE_PATH);
			Graphics.Blit(source, destination);
			return;
		}

		Material.SetTexture("_OverlayTex", _texture);
		Material.SetTextureScale("_OverlayTex", OVERLAY_UV_TILING);

        Graphics.Blit(source, destination, Material);
    }

    protected override string GetShaderName()
    {
        return SHADER_PATH;
    }
}
