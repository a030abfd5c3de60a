/*
 * Registers the first enabled camera of this type as the static Instance used by the years panels,
 * in edit mode too, and clears it when that instance is disabled; later cameras do not replace it.
 */
using UnityEngine;

namespace Levels.Years 
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    public class YearsLevelCamera : AbstractMonoBehaviour 
    {
        public static YearsLevelCamera Instance { get; private set; }
        public Camera Camera { get; private set; }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (Instance == null)
            {
                Instance = this;
            }

            Camera = GetComponent<Camera>();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
