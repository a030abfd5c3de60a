using System;
using System.Collections.Generic;
using UnityEngine;

namespace Renmelor.CSM
{
    /// <summary>
    /// How a node moves on to another: the kind of transition and its settings, and the events that report
    /// its start, progress and end to the level.
    /// </summary>
    [Serializable]
    public class TransitionProperties
    {
        /// <summary> Listeners told of a transition's start, progress or end. </summary>
        public class TransitionEvent
        {
            private readonly List<Action<TransitionEventInfo>>    _listeners = new List<Action<TransitionEventInfo>>();

            public void AddListener(Action<TransitionEventInfo> listener)
            {
                _listeners.Add(listener);
            }

            public void Invoke(TransitionEventInfo info)
            {
                foreach (var listener in _listeners.ToArray())
                {
                    listener(info);
                }
            }
        }

        public TransitionType                               type = TransitionType.Pan;

        [SerializeField]                                    private PanTransition       _pan = new PanTransition();
        [SerializeField]                                    private CustomTransition    _custom = new CustomTransition();

        private readonly TransitionEvent                    _onStartEvent = new TransitionEvent();
        private readonly TransitionEvent                    _onUpdateEvent = new TransitionEvent();
        private readonly TransitionEvent                    _onEndEvent = new TransitionEvent();

        public TransitionEvent                              OnStartEvent        { get { return _onStartEvent; } }
        public TransitionEvent                              OnUpdateEvent       { get { return _onUpdateEvent; } }
        public TransitionEvent                              OnEndEvent          { get { return _onEndEvent; } }
        public CustomTransition                             Custom              { get { return _custom; } }

        // -------

        /// <summary> The transition that runs for this type: for Custom, the object override set on it, if any. </summary>
        public AbstractTransition GetTransition()
        {
            switch (type)
            {
                case TransitionType.Custom:
                    return _custom.TransitionOverride;
                default:
                    return _pan;
            }
        }

        /// <summary> Runs the transition from one node to another on the sequence, reporting it through this object's events. </summary>
        public AbstractTransition Start(ContentSequence csm, ContentNode from, ContentNode to)
        {
            AbstractTransition transition = GetTransition();
            transition.Reset();

            transition.OnStartEvent += () => _onStartEvent.Invoke(new TransitionEventInfo(this, from, to, 0f));
            transition.OnUpdateEvent += t => _onUpdateEvent.Invoke(new TransitionEventInfo(this, from, to, t));
            transition.OnEndEvent += () => _onEndEvent.Invoke(new TransitionEventInfo(this, from, to, 1f));

            transition.Start(csm, from, to);
            return transition;
        }
    }
}
