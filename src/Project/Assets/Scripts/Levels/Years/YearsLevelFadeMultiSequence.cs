/*
 * Passes one progress value to every listed fade sequence so they advance together; none of the
 * inherited pan or curve settings affect Set.
 */
using UnityEngine;

namespace Levels.Years 
{
    public class YearsLevelFadeMultiSequence : AbstractYearsLevelFadeBehaviour 
    {
        [Header("Groups")]
        [SerializeField]
        private YearsLevelFadeSequence[] _sequences = default;
        
        public override void Set(float value)
        {
            for (int i = 0; i < _sequences.Length; i++)
            {
                _sequences[i].Set(value);
            }
        }
    }
}
