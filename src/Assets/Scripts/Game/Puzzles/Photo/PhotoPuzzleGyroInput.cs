/*
 * Turns gyroscope user acceleration into discrete shake events. The first spike above 1 fires an
 * event and records its direction. Later spikes fire only if they point roughly against the
 * recorded direction, so each back-and-forth swing counts once. After 0.1 s with no spike,
 * direction and state reset, so the next spike counts as a first shake again.
 */
using UnityEngine;

namespace Puzzles.Photo {
public class PhotoPuzzleGyroInput : AbstractMonoBehaviour {
  private const float TIMEOUT = 0.1f;
  private const float DELTA_THRESHOLD = 1f;
  private const float DOT_PRODUCT_THRESHOLD = 0.5f;

  public System.Action OnShakeEvent;

  private Vector3 _shakeDirection;
  private float _shakeTime;

  private bool _hasShaken;

  protected override void Start() {
    base.Start();

    // The gyro is enabled only where supported, but Update reads `Input.gyro` every frame
    // regardless.
    if (SystemInfo.supportsGyroscope) {
      Input.gyro.enabled = true;
    }
  }

  protected override void Update() {
    base.Update();

    float delta = Input.gyro.userAcceleration.magnitude;
    // `Vector2.Dot` drops z from both vectors and uses unnormalised magnitudes. For example, a
    // previous (1.2, 0) and a current (-1.1, 0) give -1.32, which is below -0.5 and counts as a
    // reversal.
    int dot = (Vector2.Dot(_shakeDirection, Input.gyro.userAcceleration) < -DOT_PRODUCT_THRESHOLD) ? 1 : 0;

    if (delta > DELTA_THRESHOLD) {
      if (!_hasShaken || dot == 1) {
        _shakeDirection = Input.gyro.userAcceleration;
        _shakeTime = Time.time;
        _hasShaken = true;

        if (OnShakeEvent != null) {
          OnShakeEvent();
        }
      }
    }

    // These draw only in the editor's Scene view. Green means the current acceleration counts as a
    // reversal.
    Debug.DrawLine(Vector3.zero, Input.gyro.userAcceleration, dot == 1 ? Color.green : Color.red);
    Debug.DrawLine(Vector3.zero, _shakeDirection, Color.cyan);

    // A spike inside the timeout window extends it. Once acceleration is quiet and 0.1 s has
    // passed since the last spike, shake tracking resets.
    if (delta > DELTA_THRESHOLD && Time.time < _shakeTime + TIMEOUT) {
      _shakeTime = Time.time;
    } else if (delta <= DELTA_THRESHOLD && Time.time >= _shakeTime + TIMEOUT) {
      _shakeDirection = Vector3.zero;
      _hasShaken = false;
    }
  }
}
}
