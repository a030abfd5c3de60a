/*
 * Pans the level camera from the from node's camera region to the to node's over duration seconds,
 * easing the camera but reporting raw progress.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Renmelor.CSM
{
    /// <summary> Pans the level camera from one node's camera region to the next one's. </summary>
    [Serializable]
    public class PanTransition : AbstractTransition
    {
        public float                                        duration = 2f;
        public Easing.Type                                  ease = Easing.Type.SineInOut;

        public override string Label
        {
            get { return "Pan"; }
        }

        // -------

        protected override IEnumerator coroutine_Transition()
        {
            float time = 0f;
            while (time < duration)
            {
                float t = time / duration;
                LevelCamera.Instance.Lerp(_from.CameraRegion, _to.CameraRegion, Easing.Ease(ease, 0f, 1f, t));
                Update(t);
                time += Time.deltaTime;
                yield return null;
            }

            // The loop ends with t below 1, so the camera is snapped to the target and 1 is
            // reported. A duration of 0 or less comes straight here.
            LevelCamera.Instance.Set(_to.CameraRegion);
            Update(1f);
        }
    }
}
