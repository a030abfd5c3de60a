/*
 * Transition whose behaviour is supplied at runtime through SetOverride and matched by the
 * serialized ID that ContentSequence.SetCustomOverride searches for. When a handler coroutine is
 * set, it runs on the sequence with the base Update as its progress callback. Without one, the
 * transition logs a warning and ends at once.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Renmelor.CSM
{
    /// <summary> Custom transition from Scene to Scene. </summary>
    [Serializable]
    public class CustomTransition : AbstractTransition
    {
        [SerializeField]
        private string                                                  _id = "CHANGE ME!";

        private AbstractTransition                                      _transitionOverrideObject;
        private ContentSequence.TransitionHandler                       _transitionOverrideCoroutine;

        public string ID { get { return _id; } }
        public override string Label
        {
            get { return "Custom"; }
        }

        public AbstractTransition TransitionOverride
        {
            // Returns the override object when one is set, otherwise this transition itself.
            get { return _transitionOverrideObject == null ? this : _transitionOverrideObject; }
        }

        protected override void OnReset()
        {
            base.OnReset();

            // Also resets the override object, so its subscribers are cleared too.
            if (_transitionOverrideObject != null)
                _transitionOverrideObject.Reset();
        }

        // -------

        public void SetOverride(ContentSequence.TransitionHandler overrideCoroutine)
        {
            _transitionOverrideCoroutine = overrideCoroutine;
        }

        public void SetOverride(AbstractTransition overrideObject)
        {
            _transitionOverrideObject = overrideObject;
        }

        public void ClearOverride()
        {
            _transitionOverrideCoroutine = null;
            _transitionOverrideObject = null;
        }

        protected override IEnumerator coroutine_Transition()
        {
            if (_transitionOverrideCoroutine != null)
            {
                // Passing Update lets the handler report progress, which also satisfies the
                // wrapper's check for at least one update.
                yield return _csm.StartCoroutine(_transitionOverrideCoroutine(_from, _to, Update));
            }
            else
            {
                Debug.LogWarning("[CustomTransition] No _transitionOverrideCoroutine found for CustomTransition with ID '" + _id + "'");
            }
        }
    }
}
