/*
 * Base panel tied to the ContentNode on the same object. Awake subscribes to the node's start and
 * complete events: start goes through OnNodeStart to OnPanelStart, and completion goes to
 * OnNodeComplete, both hooks for subclasses. Background color, clock time and spacing settings are
 * exposed read-only for the level to use. An optional FMOD ambience emitter is started in Start,
 * and the internal transition handlers map a transition's t onto its volume parameter, then stop
 * it when a fade out ends.
 */
using Renmelor.CSM;
using UnityEngine;

namespace Levels.Adulthood3
{
    [RequireComponent(typeof(ContentNode))]
    public abstract class AbstractAdulthood3LevelPanel : AbstractMonoBehaviour
    {
        /// <summary>
        /// FMOD event parameter name that the transition handlers write volume into.
        /// </summary>
        protected const string VOLUME_PROPERTY = "volume";

        [Header("Frame Properties")]
        [SerializeField] ToggleColor _bgColor = new ToggleColor(false, Color.white);

        [Header("Clock")]
        [SerializeField] ToggleVector2 _clockTime;

        [Header("Audio")]
        [SerializeField] protected FMODUnity.StudioEventEmitter _ambience;      //ambience that plays while panel is visible
        [SerializeField] bool _ignoreSpacing;

        ContentNode _contentNode;
        Adulthood3Level _level;
        
        public Adulthood3Level Level 
        { 
            get 
            {
                // Resolved on first access and cached; if the current level is not an
                // Adulthood3Level it stays null and the lookup runs again next time.
                if(_level == null)
                {
                    _level = LevelManager.CurrentLevel as Adulthood3Level;
                }
                return _level;
            } 
        }
        public ToggleColor BackgroundColor { get { return _bgColor; } }
        public ToggleVector2 ClockTime { get { return _clockTime; } }
        public ContentNode.State ContentNodeState { get { return _contentNode.CurrentState; } }
        public bool IgnoreSpacing { get { return _ignoreSpacing; } }

        protected override void Awake()
        {
            base.Awake();

            // RequireComponent keeps a ContentNode on this object, so this lookup finds one.
            _contentNode = GetComponent<ContentNode>();
            _contentNode.OnStartEvent += OnNodeStart;
            _contentNode.OnCompleteEvent += OnNodeComplete;
        }

        protected override void Start()
        {
            base.Start();

            if(_ambience != null)
            {
                _ambience.Play();
            }
        }

        protected virtual void OnPanelStart()
        {
            
        }

        protected virtual void OnNodeComplete()
        {
            
        }

        protected virtual void OnNodeStart()
        {
            OnPanelStart();
        }

        protected void CompleteContentNode()
        {
            _contentNode.CompleteNode();
        }

        internal void OnTransitionInStart(TransitionEventInfo transitionInfo)
        {
            if(_ambience != null)
            {
                _ambience.Play();
                // Volume is reset to 0 right after Play so the fade in starts silent.
                _ambience.SetParameter(VOLUME_PROPERTY, 0);
            }
        }

        internal void OnTransitionInUpdate(TransitionEventInfo transitionInfo)
        {
            if(_ambience != null)
            {
                _ambience.SetParameter(VOLUME_PROPERTY, transitionInfo.t);
            }
        }

        internal void OnTransitionOutEnd(TransitionEventInfo transitionInfo)
        {
            if(_ambience != null)
            {
                _ambience.Stop();
            }
        }

        internal void OnTransitionOutUpdate(TransitionEventInfo transitionInfo)
        {
            if(_ambience != null)
            {
                // Example: t = 0.25 gives volume 0.75.
                _ambience.SetParameter(VOLUME_PROPERTY, 1f - transitionInfo.t);
            }
        }
    }
}
