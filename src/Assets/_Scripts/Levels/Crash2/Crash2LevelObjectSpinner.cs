/*
 * Rotates about Z by _speed turns per second, taken from Time.time; the default of 0.1 gives 36
 * degrees per second.
 */
namespace Levels.Crash2 {
    using UnityEngine;

    public class Crash2LevelObjectSpinner : AbstractMonoBehaviour {
        [SerializeField] private float _speed = 0.1f;

        protected override void Update() {
            base.Update();

            transform.SetRotation(Quaternion.Euler(0, 0, Time.time * _speed * 360f));
        }        
    }
}
