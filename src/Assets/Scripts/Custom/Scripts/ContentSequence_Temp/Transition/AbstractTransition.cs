/*
 * Base for one transition between two content nodes, run as a coroutine on the ContentSequence.
 * Start stores the sequence and both nodes, then the wrapper raises OnStartEvent, waits for the
 * subclass's coroutine_Transition and raises OnEndEvent. Subclasses report progress through
 * Update(t), and Reset clears subscribers so the object can be reused.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Renmelor.CSM
{
    [Serializable]
    public abstract class AbstractTransition
    {
        public abstract string Label { get; }

        public event Action                                 OnStartEvent, OnEndEvent;
        public event Action<float>                          OnUpdateEvent;

        /// <summary>
        /// Set on the first Update call; the wrapper warns at the end if it is still false.
        /// </summary>
        private bool                                        _updated;

        protected ContentSequence                           _csm { get; private set; }
        protected ContentNode                               _from { get; private set; }
        protected ContentNode                               _to { get; private set; }

        // -------

        public void Start(ContentSequence csm, ContentNode from, ContentNode to)
        {
            _csm = csm;
            _from = from;
            _to = to;

            // Runs on the sequence's MonoBehaviour, because this plain serializable class cannot
            // own coroutines.
            _csm.StartCoroutine(coroutine_Wrapper());
        }

        public void Reset()
        {
            _updated = false;
            // Dropping subscribers keeps end handlers from an earlier run from starting nodes
            // again.
            OnStartEvent = null;
            OnUpdateEvent = null;
            OnEndEvent = null;

            OnReset();
        }

        protected void Update(float t)
        {
            if (OnUpdateEvent != null)
                OnUpdateEvent(t);

            if (!_updated)
            {
                _updated = true;
            }
        }

        protected virtual void OnReset()
        {

        }

        // -------

        private IEnumerator coroutine_Wrapper()
        {
            if (OnStartEvent != null)
                OnStartEvent();

            yield return _csm.StartCoroutine(coroutine_Transition());

            if (!_updated)
            {
                Debug.LogWarning("[" + GetType().Name + "] " + "Update(t) has not been called during this transition!");
            }


            if (OnEndEvent != null)
                OnEndEvent();
        }

        protected abstract IEnumerator coroutine_Transition();
    }
}
