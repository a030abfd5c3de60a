/*
 * Runs an ordered list of content nodes one at a time, moving between them with configurable
 * transitions. Start gives each node its index and, unless automatic start is off, starts the
 * sequence after a delay. StartSequence snaps the camera to the first enabled node and starts it.
 * Next and Previous act only while Running: they start the configured transition, switch to
 * Transition, and start the neighbouring enabled node when the transition ends. Both directions
 * skip disabled entries, and nodes set to auto-continue call Next a set delay after they complete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Renmelor.CSM;
using Random = UnityEngine.Random;

public class ContentSequence : AbstractMonoBehaviour
{
    public enum State { Inactive, Running, Transition }

    public delegate IEnumerator TransitionHandler(ContentNode from, ContentNode to, Action<float> updateCallback);

    [Serializable]
    public class NodeProperties
    {
        public ContentNode                  node;

        /// <summary>
        /// Seconds between the node completing and the automatic Next.
        /// </summary>
        [SerializeField]                    private float   _autoContinueDelay;
        [SerializeField]                    private bool    _canGoBack;
        [SerializeField]                    private bool    _enabled = true;
        [SerializeField]                    private bool    _autoContinue = true;
        /// <summary>
        /// When true, going back from this node plays the previous node's forward transition
        /// instead of this node's backward one.
        /// </summary>
        [SerializeField]                    private bool    _inheritPrevious = true;
        [SerializeField]                    private TransitionProperties    _transitionToPrevious = new TransitionProperties();
        [SerializeField]                    private TransitionProperties    _transitionToNext = new TransitionProperties();

        /// <summary>
        /// Field initialisers still apply, so AutoContinue and PreviousInheritsLast stay true after
        /// these constructors.
        /// </summary>
        public NodeProperties (ContentNode n)
        {
            node = n;

            _enabled = true;
        }

        public NodeProperties(ContentNode n, bool canGoBack)
        {
            node = n;

            _canGoBack = canGoBack;
            _enabled = true;
        }

        // -------

        public TransitionProperties                 ToPrevious          { get { return _transitionToPrevious; } }
        public TransitionProperties                 ToNext              { get { return _transitionToNext; } }
        public bool                                 Enabled             { get { return _enabled; } }
        public bool                                 CanGoBack           { get { return _canGoBack; } }
        public bool                                 PreviousInheritsLast{ get { return _inheritPrevious; }}
        public bool                                 AutoContinue        { get { return _autoContinue; } }
        public float                                AutoContinueDelay   { get { return _autoContinueDelay; } }

        // -------

        public void Setup(int index)
        {
            node.Setup(index);
        }
    }

    [SerializeField] private float              _startDelay;

    /// <summary>
    /// Indexes _nodes directly, counting disabled entries.
    /// </summary>
    private int                                 _currentNodeIndex;
    [SerializeField] private bool               _startAutomatically = true;
    [SerializeField] private List<NodeProperties> _nodes = new List<NodeProperties>();

    public State CurrentState { get; private set; }
    private NodeProperties CurrentNodeProperties
    {
        get { return _nodes[_currentNodeIndex]; }
    }
    private NodeProperties NextNodeProperties
    {
        get 
        {
            // Returns the nearest enabled entry after the current one, or null if none remains;
            // Next uses the null to stop before trailing disabled entries.
            for (int i = _currentNodeIndex + 1; i < _nodes.Count; i++)
            {
                if (_nodes[i] != null && _nodes[i].Enabled) 
                    return _nodes[i];
            }

            return null;
        }
    }
    private NodeProperties PreviousNodeProperties
    {
        get 
        {
            for (int i = _currentNodeIndex - 1; i >= 0 ; i--)
            {
                if (_nodes[i] != null && _nodes[i].Enabled) 
                    return _nodes[i];
            }
            return null;
        }
    }
    public NodeProperties[] Nodes
    {
        // Returns a copy, so callers cannot change the list.
        get { return _nodes.ToArray(); }
    }
    public ContentNode CurrentNode
    {
        get { return CurrentNodeProperties.node; }
    }
    public bool IsFirst
    {
        // Compares raw positions, so a disabled first or last entry still counts as first or last.
        get { return _currentNodeIndex == 0; }
    }
    public bool IsLast
    {
        get { return _currentNodeIndex == _nodes.Count - 1; }
    }
    public bool IsCurrentComplete 
    {
        get { return CurrentNodeProperties.node.CurrentState == ContentNode.State.Complete; }
    }
    public bool CanGoBack
    {
        get
        {
            // Adds the first-position check that the node's own flag does not cover.
            if (IsFirst)
                return false;
            return CurrentNodeProperties.CanGoBack;
        }
    }
    public bool CanGoForward
    {
        get { return CurrentNodeProperties.node.CurrentState == ContentNode.State.Complete; }
    }

    protected override void Start()
    {
        base.Start();

        // With fewer than two entries, no node is set up and the sequence never starts
        // automatically.
        if (_nodes.Count < 2)
        {
            Debug.LogError("[ContentSequence] CSM must contain at least two nnnnnnodes");
            return;
        }

        // Setup

        for (int i = 0; i < _nodes.Count; i++)
        {
            // Each node receives its list position before any node starts.
            _nodes[i].Setup(i);
        }

        // -------

        if (_startAutomatically)
        {
            StartCoroutine(coroutine_AutoStart(_startDelay));
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Positions camera and starts the sequence.
    /// </summary>
    public void StartSequence()
    {
        if (CurrentState != State.Inactive)
        {
            Debug.LogWarning("[ContentSequence] CSM has already been started");
            return;
        }

        Debug.Log("[ContentSequence] Positioning Camera" + "\r\nThis happens automatically when a ContentSequence is started".Colored(MoreColors.DimGray));
        // If no entry is enabled, the loop ends on the last index and that node is used.
        int index = 0;
        for (int i = 0; i < _nodes.Count; i++)
        {
            index = i;

            if (_nodes[i].Enabled)
                break;
        }
        // The camera jumps to the node's region without a transition.
        LevelCamera.Instance.Set(_nodes[index].node.CameraRegion);
        StartNode(_nodes[index], index);
    }

    private IEnumerator coroutine_AutoStart(float delay)
    {
        // The state is checked before the wait; StartSequence checks it again after the delay.
        if (CurrentState == State.Inactive)
        {
            yield return new WaitForSeconds(delay);
            StartSequence();
        }
    }

    public void Previous()
    {
        if (CurrentState != State.Running)
            return;

        if (!CurrentNodeProperties.CanGoBack)
        {
            Debug.Log("[ContentSequence] Current Node is flagged as " + "CantGoBack".Colored(MoreColors.OrangeRed));
            return;
        }

        if (PreviousNodeProperties == null)
            return;

        // Every node loses the active flag during the transition; StartNode sets it again on the
        // arriving node.
        foreach (var n in _nodes)
        {
            n.node.IsActiveNode = false;
        }
        AbstractTransition t = null;

        // FIXES TRANSITIONS - Use previous node last fwd/bck transition as current nodes fwd/bck

        if (CurrentNodeProperties.PreviousInheritsLast)
        {
            t = PreviousNodeProperties.ToNext.Start(this, CurrentNodeProperties.node, PreviousNodeProperties.node);
        }
        else
        {
            t = CurrentNodeProperties.ToPrevious.Start(this, CurrentNodeProperties.node, PreviousNodeProperties.node);
        }

        // The Transition state blocks further Next and Previous calls until the end handler runs
        // StartNode, which sets Running again.
        CurrentState = State.Transition;
        t.OnEndEvent += () => 
        {
            // PreviousNodeProperties is evaluated when the transition ends, while
            // _currentNodeIndex still points at the departing node.
            StartNode(PreviousNodeProperties, _currentNodeIndex - 1);
        };
    }

    public void Next()
    {
        if (IsLast)
        {
            Debug.Log("[ContentSequence] " + "No more nodes!".Colored(MoreColors.OrangeRed));
            return;
        }

        if (CurrentState != State.Running)
            return;

        // Moving forward requires the current node to be Complete.
        if (CurrentNodeProperties.node.CurrentState != ContentNode.State.Complete)
            return;

        if (NextNodeProperties == null)
            return;

        foreach (var n in _nodes)
        {
            n.node.IsActiveNode = false;
        }
        AbstractTransition t = CurrentNodeProperties.ToNext.Start(this, CurrentNodeProperties.node, NextNodeProperties.node);
        CurrentState = State.Transition;
        t.OnEndEvent += () => 
        {
            StartNode(NextNodeProperties, _currentNodeIndex + 1);
        };
    }

    /// <summary>
    /// Begins a Node's state and completion checks.
    /// </summary>
    private void StartNode(NodeProperties node, int newIndex)
    {
        // The index is found by searching the list for this exact entry; if the entry is absent,
        // the current index stays.
        for (int i = 0; i < _nodes.Count; i++)
        {
            if (_nodes[i] == node)
            {
                _currentNodeIndex = i;
                break;
            }
        }
        CurrentState = State.Running;
        CurrentNodeProperties.node.IsActiveNode = true;

        // Only a Waiting node is started, so returning to an earlier node does not restart it.
        if (CurrentNodeProperties.node.CurrentState == ContentNode.State.Waiting)
            CurrentNodeProperties.node.StartNode();

        // Auto-continue is wired only if the node is not yet complete; its completion then
        // schedules Next after the node's delay, and Next still checks the Running state.
        if (CurrentNodeProperties.node.CurrentState != ContentNode.State.Complete && CurrentNodeProperties.AutoContinue)
            CurrentNodeProperties.node.OnCompleteEvent += () =>
            {
                TimeDelayedCallback(CurrentNodeProperties.AutoContinueDelay, Next);
            };
    }

    public void SetCustomOverride(string id, TransitionHandler transitionCoroutine)
    {
        // Every node's forward and backward custom transition whose ID hash code matches receives
        // the override; a warning is logged if none matches.
        bool customTransitionFound = false;
        foreach (var n in _nodes)
        {
            if (n.ToNext.Custom.ID.GetHashCode() == id.GetHashCode())
            {
                n.ToNext.Custom.SetOverride(transitionCoroutine);
                customTransitionFound = true;
            }
            if (n.ToPrevious.Custom.ID.GetHashCode() == id.GetHashCode())
            {
                n.ToPrevious.Custom.SetOverride(transitionCoroutine);
                customTransitionFound = true;
            }
        }

        if (!customTransitionFound)
            Debug.LogWarning("[ContentSequence] No Custom transition found with ID '" + id + "'");
    }

    public void SetCustomOverride(string id, AbstractTransition transitionObject)
    {
        // Same matching as the handler overload, but it installs a transition object.
        bool customTransitionFound = false;
        foreach (var n in _nodes)
        {
            if (n.ToNext.Custom.ID.GetHashCode() == id.GetHashCode())
            {
                n.ToNext.Custom.SetOverride(transitionObject);
                customTransitionFound = true;
            }
            if (n.ToPrevious.Custom.ID.GetHashCode() == id.GetHashCode())
            {
                n.ToPrevious.Custom.SetOverride(transitionObject);
                customTransitionFound = true;
            }
        }

        if (!customTransitionFound)
            Debug.LogWarning("[ContentSequence] No Custom transition found with ID '" + id + "'");
    }
}
