/*
 * Moves the photo card between three poses: hidden far below, the start pose for viewing, and the
 * end pose for pinning. It also cross-fades a low-res image against the full-res parts. Every
 * movement tween is stored in `_animationCoroutine` and stops the previous one first, so one tween
 * at a time drives the transform. Flash runs separately and is never stopped. `_lastTransform` is
 * a hidden child used only to store a snapshot of the current local pose. Dismiss and ShowAgain
 * lerp from that snapshot, so they begin from wherever a drag or shake left the card.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Puzzles.Photo {
public class PhotoPuzzlePolaroid : AbstractMonoBehaviour {
  /// <summary>
  /// Hide and ShowFirst place the card this many units below the start pose's local position.
  /// </summary>
  private const float START_Y_OFFSET = 2048f;

  [SerializeField] private Image _image;
  [SerializeField] private Image _border;
  [SerializeField] private Image _caption;
  [SerializeField] private Image _background;
  [SerializeField] private Image _lowRes;
  /// <summary>
  /// Viewing and pinned poses. Only their local position, rotation and scale are read.
  /// </summary>
  [SerializeField, HideInInspector] private RectTransform _startTransform;
  [SerializeField, HideInInspector] private RectTransform _endTransform;

  private RectTransform _lastTransform;
  private IEnumerator _animationCoroutine;

  public Vector3 StartPosition { get { return _startTransform.localPosition; } }

  protected override void Awake() {
    base.Awake();

    // The snapshot object is parented without keeping world position and hidden in the hierarchy.
    // Only its local values are used, as stored numbers.
    _lastTransform = new GameObject("CURRENT POSITION", typeof(RectTransform)).GetComponent<RectTransform>();
    _lastTransform.SetParent(transform, false);
    _lastTransform.hideFlags = HideFlags.HideInHierarchy;
  }

  public void Hide() {
    StopAnimation();
    // Rotation and scale come from the start pose. The position is then pushed below it, and the
    // snapshot taken so later lerps begin from this hidden pose.
    SetPolaroidTransform(_startTransform);
    transform.localPosition = StartPosition + Vector3.down * START_Y_OFFSET;
    GetLastTransform();
  }

  public void SetCaptionAlpha(float alpha) {
    // The RGB channels are kept and only alpha is replaced.
    _caption.color = new Color(_caption.color.r, _caption.color.g, _caption.color.b, alpha);
  }

  public void SetPolaroidAlpha(float alpha) {
    _image.color = new Color(_image.color.r, _image.color.g, _image.color.b, alpha);
  }

  // Animations:

  public void ShowFirst(Action onComplete = null) {
    StopAnimation();

    // The card slides up from the hidden offset to the start position over 1 s with BackOut
    // easing.
    _animationCoroutine = Easing.tweenPosition_cr(
      transform,
      true,
      StartPosition + Vector3.down * START_Y_OFFSET,
      StartPosition,
      1f,
      Easing.Type.BackOut,
      null,
      onComplete
    );
    StartCoroutine(_animationCoroutine);

    // The low-res image stays invisible while the full photo is being shown.
    SetLowResAlpha(0f);
  }

  public void Dismiss(Action onComplete = null) {
    StopAnimation();
    // The current pose is snapshotted, so the dismiss lerp starts from where the card actually is.
    GetLastTransform();
    _animationCoroutine = Easing.tweenValue_cr(
      0f,
      1f,
      0.5f,
      Easing.Type.SineOut,
      LerpLastToEnd,
      onComplete + HideHiRes
    );
    StartCoroutine(_animationCoroutine);
  }

  public void ShowAgain() {
    StopAnimation();
    GetLastTransform();
    // The full-res parts are re-enabled before the lerp, so they are visible while the low-res
    // image fades from 1 to 0.
    ShowHiRes();
    _animationCoroutine = Easing.tweenValue_cr(
      0f,
      1f,
      0.5f,
      Easing.Type.SineOut,
      LerpLastToStart);
    StartCoroutine(_animationCoroutine);
  }

  public void SetDrag(Vector2 position) {
    StopAnimation();
    // Dragging sets the position directly and cancels any tween that would fight it.
    transform.localPosition = position;
  }

  public void ReturnToIdle() {
    StopAnimation();
    _animationCoroutine = Easing.tweenPosition_cr(
      transform,
      true,
      transform.localPosition,
      StartPosition,
      0.5f,
      Easing.Type.SineOut
    );
    StartCoroutine(_animationCoroutine);
  }

  public void Flash() {
    StartCoroutine(Coroutine_Flash());
  }

  public void Shake() {
    // The direction is taken from gyro acceleration with y replaced by y+z and z set to 0, then
    // normalised to a 128-unit offset from the start position.
    var offset = Vector3Extensions
      .Set(Input.gyro.userAcceleration, null, Input.gyro.userAcceleration.y + Input.gyro.userAcceleration.z, 0)
      .normalized * 128f;
    StopAnimation();
    _animationCoroutine = Easing.tweenPosition_cr(
      transform,
      true,
      transform.localPosition,
      StartPosition + offset,
      0.2f,
      Easing.Type.SineOut,
      onUpdate: null,
      onComplete: ShakeReturn
    );
    StartCoroutine(_animationCoroutine);
  }

  // Helper methods:
  private void HideHiRes() {
    // Without a low-res image, the full-res parts are never hidden or shown, and the low-res alpha
    // is never set.
    if (_lowRes != null) {
      _background.enabled = false;
      // The border is faded to transparent rather than disabled. ShowHiRes reverses this with
      // `ToOpaque`.
      _border.color = _border.color.ToTransparent();
      _image.enabled = false;
      _caption.enabled = false;
    }
  }

  private void ShowHiRes() {
    if (_lowRes != null) {
      _background.enabled = true;
      _border.color = _border.color.ToOpaque();
      _image.enabled = true;
      _caption.enabled = true;
    }
  }

  private void SetLowResAlpha(float alpha) {
    if (_lowRes != null) {
      _lowRes.color = _lowRes.color.ToAlpha(alpha);
    }
  }

  private void GetLastTransform() {
    _lastTransform.localPosition = transform.localPosition;
    _lastTransform.localRotation = transform.localRotation;
    _lastTransform.localScale = transform.localScale;
  }

  private void StopAnimation() {
    // Only the tracked movement tween is stopped. Flash and caption tweens keep running.
    if (_animationCoroutine != null) {
      StopCoroutine(_animationCoroutine);
    }
  }

  private void SetPolaroidTransform(Transform target) {
    transform.localPosition = target.localPosition;
    transform.localRotation = target.localRotation;
    transform.localScale = target.localScale;
  }

  private void LerpPolaroidTransform(Transform start, Transform end, float t) {
    // The unclamped lerps let the easing value map straight onto the pose, with no clamping to
    // 0..1.
    transform.localPosition = Vector3.LerpUnclamped(start.localPosition, end.localPosition, t);
    transform.localRotation = Quaternion.LerpUnclamped(start.localRotation, end.localRotation, t);
    transform.localScale = Vector3.LerpUnclamped(start.localScale, end.localScale, t);
  }

  private void LerpLastToStart(float t) {
    LerpPolaroidTransform(_lastTransform, _startTransform, t);
    // Low-res alpha runs opposite to progress: 1 at the snapshot, 0 at the start pose.
    SetLowResAlpha(1f - t);
  }

  private void LerpLastToEnd(float t) {
    LerpPolaroidTransform(_lastTransform, _endTransform, t);
    // Low-res alpha follows progress, reaching 1 exactly at the end pose.
    SetLowResAlpha(t);
  }

  // Animation subroutine methods:
  public void ShakeReturn() {
    StopAnimation();
    _animationCoroutine = Easing.tweenPosition_cr(
      transform,
      true,
      transform.localPosition,
      StartPosition,
      0.3f,
      Easing.Type.SineIn
    );
    StartCoroutine(_animationCoroutine);
  }

  // Coroutines:
  private IEnumerator Coroutine_Flash() {
    // The full image is brought to alpha 1 over 0.1 s and the background set to white. The image
    // then fades out over 0.5 s and back in over 1.5 s.
    yield return Easing.TweenValue(_image.color.a, 1f, 0.1f, Easing.Type.SineOut, SetPolaroidAlpha);
    _background.color = Color.white;
    yield return Easing.TweenValue(1f, 0f, 0.5f, Easing.Type.SineOut, SetPolaroidAlpha);
    yield return Easing.TweenValue(0f, 1f, 1.5f, Easing.Type.SineOut, SetPolaroidAlpha);
  }
}
}
