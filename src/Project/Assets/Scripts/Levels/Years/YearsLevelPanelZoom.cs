/*
 * Zooms a panel in depth as its progress advances. Start records the local z, and Set eases the
 * value and interpolates z from that start toward -_targetZoom, passing only z to
 * SetLocalPosition.
 */
using UnityEngine;

namespace Levels.Years 
{
    public class YearsLevelPanelZoom : AbstractYearsLevelFadeBehaviour 
    {
        #region INSPECTOR

            [Header("Zoom properties")]
            [SerializeField]
            private float _targetZoom = 0.1f;

            [SerializeField]
            private Easing.Type _ease = Easing.Type.QuadOut;

        #endregion


        private float _initialZoom;


        protected override void Start()
        {
            base.Start();

            _initialZoom = transform.localPosition.z;
        }
        
        public override void Set(float value)
        {
            transform.SetLocalPosition(null, null, Mathf.Lerp(_initialZoom, -_targetZoom, Easing.Ease(_ease, 0, 1, value)));
        }
    }
}
