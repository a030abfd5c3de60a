/*
 * Implements a drag-controlled dial for a tuning puzzle. Touchable drag events set Value from the
 * finger's travel across a plane through the object, and the last drag motion becomes a velocity
 * that keeps the value moving after release. Each Update applies that velocity when no finger is
 * held, damps it by inertia, and writes the negated Value into the dial material. Value is wrapped
 * into [0,1) whenever it is changed here. LevelUpdate eases Value toward the base solution while
 * no touch is active anywhere.
 */
using UnityEngine;

namespace Puzzles
{
    namespace Tuning
    {
        [RequireComponent(typeof(Touchable))]
        public class VisualTuner : AbstractTuner
        {
            public enum Direction { Horizontal, Vertical }

            [Header("Input")]
            public bool active = false;
            public Direction direction;
            public float spinSensitivity = 100;
            public float spinThresholds = 0.01f;
            public float sensitivity = 1.25f;
            public float inertia = 3;

            [Header("Visuals")]
            public Renderer tunerRenderer;
            public string tunerMaterialValue = "_Value";

            private const float VELOCITY_THRESHOLD = 0.001f;
            private Touchable _touchable;
            private float _velocity = 0;
            private Material _material;
            private Plane _plane;
            private TouchInfo _touchInfo = null;
            private float _touchDownValue = 0;
            /// <summary>
            /// Besides the base check, the dial must be almost stationary, so a dial spinning past
            /// the solution does not count as solved.
            /// </summary>
            public override bool IsWithinSolution
            {
                get
                {
                    return base.IsWithinSolution && Mathf.Abs(_velocity) < VELOCITY_THRESHOLD;
                }
            }

            private bool IsTouching
            {
                get
                {
                    return _touchInfo != null;
                }
            }

            /// <summary>
            /// Reading tunerRenderer.material gives this renderer its own material instance, so the
            /// SetFloat calls here do not change other objects that share the material. The plane
            /// faces back through the object's position and serves as the drag surface.
            /// </summary>
            protected override void Awake()
            {
                base.Awake();
                _touchable = GetComponent<Touchable>();
                _material = tunerRenderer.material;
                _material.SetFloat(tunerMaterialValue, initialValue);
                _touchable.OnDragBeginEvent += OnDragBegin;
                _touchable.OnDragEvent += OnDrag;
                _touchable.OnDragEndEvent += OnDragEnd;

                _plane = new Plane(Vector3.back, transform.position);
            }

            protected override void Update()
            {
                base.Update();
                if (!IsTouching)
                {
                    ApplyDelta(_velocity);
                }
                // Lerp toward 0 multiplies the velocity by (1 - deltaTime·inertia). At 60 fps with
                // inertia 3 that factor is 0.95, so the velocity loses about 5% per frame.
                _velocity = Mathf.Lerp(_velocity, 0, Time.deltaTime * inertia);
                ApplyMaterial(_material, tunerMaterialValue, -Value);
            }

            private void ApplyMaterial(Material material, string id, float value)
            {
                material.SetFloat(id, value);
            }

            protected override void LevelReset(AbstractLevel level)
            {
                base.LevelReset(level);
                _velocity = 0;

            }

            private void OnDragBegin(TouchInfo touch)
            {
                // Only the first finger is tracked; further drags are ignored until it lifts. The
                // touch is captured even while the dial is inactive.
                if (_touchInfo != null) return;
                _touchInfo = touch;
                _touchDownValue = Value;
                _velocity = 0; //kill the velocity to avoid jumping
            }

            protected void OnDrag(TouchInfo touch)
            {
                if (!active) return;
                if (_touchInfo == null || _touchInfo.fingerId != touch.fingerId) return;
                // Travel is measured from where the touch started and added to the Value at
                // touch-down, so the dial follows the finger absolutely. For example, with
                // touch-down 0.8, sensitivity 1.25 and 0.4 units of travel, 0.8 + 0.5 = 1.3, which
                // wraps to 0.3.
                Vector3 worldStart = GetWorldPoint(touch.position) - GetWorldPoint(touch.startPosition);
                float start = (direction == Direction.Horizontal ? worldStart.x : worldStart.y);
                Value = _touchDownValue + start * sensitivity;
                Value = Mathf.Repeat(Value, 1.0f);
                //velocity
                Vector3 worldDelta = GetWorldPoint(touch.position + touch.deltaPosition) - GetWorldPoint(touch.position);
                float newVel = (direction == Direction.Horizontal ? worldDelta.x : worldDelta.y);
                // Mathf.Lerp clamps t to 1, so with spinSensitivity 100 at ordinary frame rates
                // the velocity simply becomes this frame's world-space delta.
                _velocity = Mathf.Lerp(_velocity, newVel, Time.deltaTime * spinSensitivity);

            }

            private void OnDragEnd(TouchInfo touch)
            {
                if (_touchInfo == null || _touchInfo.fingerId != touch.fingerId) return;

                _touchInfo = null;
                // Slow releases stop the dial dead; faster ones leave the velocity for Update to
                // keep applying.
                if (Mathf.Abs(_velocity) < spinThresholds) _velocity = 0;
            }

            /// <summary>
            /// Casts a ray from Camera.main onto the drag plane. If the ray misses, it falls back
            /// to the level camera's screen point at the plane's distance from that camera. The
            /// result is returned as a Vector2, so z is dropped.
            /// </summary>
            private Vector2 GetWorldPoint(Vector2 screenPoint)
            {
                float distance = 0;
                var ray = Camera.main.ScreenPointToRay(screenPoint);
                if (_plane.Raycast(ray, out distance))
                {
                    return ray.GetPoint(distance);
                }
                distance = _plane.GetDistanceToPoint(LevelCamera.Instance.Camera.transform.position);
                var screenWorld = LevelCamera.Instance.Camera.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, distance));
                return screenWorld;
            }
            private void ApplyDelta(float delta)
            {
                // Adds the raw velocity once per call and wraps the result into [0,1).
                Value += delta;
                Value = Mathf.Repeat(Value, 1.0f);
            }
            public override void LevelUpdate()
            {
                base.LevelUpdate();
                // Pulls Value toward the solution at rate deltaTime·5 whenever no touch is active,
                // no matter what velocity remains.
                float? solution = base.GetSolution;
                if (!TouchInputManager.Instance.IsTouching) {
                    if (GetSolution != null)
                    {
                        Value = Mathf.Lerp(Value, (float)solution, Time.deltaTime * 5);
                    }
                }
            }
        }
    }
}
