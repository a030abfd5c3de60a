/*
 * Full-screen image effect that tints the camera image through a shader from SHADER_PATH, scaled
 * by value. Flash animates value from 0 up to 1 over flashTime and back to 0 over fadeTime.
 * OnRenderImage pushes the current value into the material every frame, so the coroutine's changes
 * appear immediately. ExecuteInEditMode keeps the effect rendering in the editor, but Flash itself
 * works only in play mode.
 */
#pragma warning disable CS0067
#pragma warning disable CS0109

using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Utility;

/// <summary>
/// Required on a camera for the flash to work.
/// </summary>
[ExecuteInEditMode]
public class VignetteFlashOnComplete : AbstractMonoBehaviour
{
    public const string SHADER_PATH = "_GAME/Camera/Vignette Flash";

    public Color color = Color.white;

    [Range(0f, 1f)]
    public float value;

    [Space(height: 10f)]
    public float flashTime = 0.5f;
    public float fadeTime = 3f;

    private Material _material;

    protected override void Awake()
    {
        base.Awake();

        // The color is copied into the material only here, so later inspector changes to color do
        // not reach it. value is refreshed every frame.
        _material = new Material(Shader.Find(SHADER_PATH));
        _material.SetColor("_Color", color);
        _material.SetFloat("_Value", value);
    }

    protected void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        _material.SetFloat("_Value", value);
        Graphics.Blit(src, dest, _material);
    }

    private static GameObject _prefab;

    [Button]
    public void Flash()
    {
        if (!Application.isPlaying)
        {
            Debug.LogError("[VignetteFlash] Application is not playing, skipping flash.");
            return;
        }

        // Stopping the previous flash first means a repeated Flash restarts from 0 instead of
        // running two tweens at once.
        StopAllCoroutines();
        StartCoroutine(start_cr());
    }

    /// <summary>
    /// Subclasses can override this to map the 0..1 tween value differently.
    /// </summary>
    protected virtual void SetLerp(float t)
    {
        value = t;
    }

    private IEnumerator start_cr()
    {
        // Both phases use QuadOut: a fast rise over flashTime, then a fade back to 0 over
        // fadeTime.
        yield return TweenValue(0f, 1f, flashTime, Easing.Type.QuadOut, SetLerp);
        yield return TweenValue(1f, 0f, fadeTime, Easing.Type.QuadOut, SetLerp);
    }
}
