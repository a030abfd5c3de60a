/*
 * Holds one step of a content sequence. Its state moves from Waiting to Started to Complete
 * through StartNode and CompleteNode, and each call raises the general state-change event before
 * its own event. Content components on the same object subscribe to OnStartEvent and call
 * CompleteNode when done, while the sequence reads the node's state and camera region.
 */
using UnityEngine;
using System;

public sealed class ContentNode : AbstractMonoBehaviour
{
    public enum State { Waiting, Started, Complete }

    public delegate void StateChangeHandler(State previousState, State newState);
    public event StateChangeHandler OnStateChangedEvent;
    public event Action OnSetupEvent, OnStartEvent, OnCompleteEvent;

    // -------

    [SerializeField]
    private CameraRegionComponent   _cameraRegion;

    private State                    _currentState;

    public int Index { get; private set; }
    public bool IsActiveNode { get; set; }
    public State CurrentState
    {
        get { return _currentState; }
        private set
        {
            // The change event fires on every assignment, even when the state stays the same.
            State previousState = _currentState;
            _currentState = value;

            if (OnStateChangedEvent != null)
                OnStateChangedEvent(previousState, _currentState);
        }
    }
    public CameraRegion CameraRegion
    {
        get { return _cameraRegion.region; }
        // Assignments are ignored; the region always comes from the serialized component.
        set
        {
        }
    }
    public CameraRegionComponent CameraRegionComponent
    {
        get { return _cameraRegion; }
    }

    public void Setup(int index)
    {
        Index = index;
        if (OnSetupEvent != null)
            OnSetupEvent();
    }

    /// <summary>
    /// Has no state guard; ContentSequence calls it only while the node is Waiting.
    /// </summary>
    public void StartNode()
    {
        Debug.Log("[ContentSequenceNode] Node '" + gameObject.name + "' (" + GetType().Name + ") " + " STARTED".Colored(MoreColors.Orange));
        CurrentState = State.Started;

        if (OnStartEvent != null)
            OnStartEvent();
    }

    public void CompleteNode()
    {
        // Repeated completion is ignored, so OnCompleteEvent fires at most once.
        if (CurrentState == State.Complete)
            return;

        Debug.Log("[ContentSequenceNode] Node '" + gameObject.name + "' (" + GetType().Name + ") " + " COMPLETE".Colored(MoreColors.Green));
        CurrentState = State.Complete;

        if (OnCompleteEvent != null)
            OnCompleteEvent();
    }
}
