/*
 * Base class for faded-level panels. In Awake it takes the required ContentNode and subscribes to
 * the node's start and complete events. Node start goes through OnNodeStart to the OnPanelStart
 * hook, and node completion goes to OnNodeComplete. Both hooks are empty here for subclasses to
 * fill. Subclasses finish the node through CompleteContentNode, and can read the node's state, the
 * inspector-set background colour and the clock time.
 */
using UnityEngine;



namespace Levels.Faded
{
    [RequireComponent(typeof(ContentNode))]
    public abstract class AbstractFadedLevelPanel : AbstractMonoBehaviour
    {

        #region Public Properties

        public FadedLevel Level
        {
            get
            {
                if (_level == null)
                {
                    // The "as" cast yields null when the current level is not a FadedLevel, and
                    // while the field is null it is looked up again on each access.
                    _level = LevelManager.CurrentLevel as FadedLevel;
                }

                return _level;
            }
        }

        public ToggleColor BackgroundColor
        {
            get
            {
                return _bgColor;
            }
        }

        public ToggleVector2 ClockTime
        {
            get
            {
                return _clockTime;
            }
        }

        public ContentNode.State ContentNodeState
        {
            get
            {
                return _contentNode.CurrentState;
            }
        }

        #endregion

        #region Private Properties

        [Header("Clock")]
        [SerializeField]
        private ToggleVector2 _clockTime;

        [Header("Frame Properties")]
        [SerializeField]
        private ToggleColor _bgColor = new ToggleColor(false, Color.white);

        private ContentNode _contentNode;
        private FadedLevel _level;

        #endregion

        #region AbstractMonoBehaviour Implementation

        protected override void Awake()
        {
            base.Awake();

            _contentNode = GetComponent<ContentNode>();
            // Subscribing in Awake means subclasses that override Awake must call base before
            // using ContentNodeState or CompleteContentNode.
            _contentNode.OnStartEvent += OnNodeStart;
            _contentNode.OnCompleteEvent += OnNodeComplete;
        }

        #endregion

        #region Protected Methods

        protected virtual void OnPanelStart()
        {

        }

        protected virtual void OnNodeComplete()
        {

        }

        /// <summary>
        /// Overrides of this method must call base, or OnPanelStart will not run.
        /// </summary>
        protected virtual void OnNodeStart()
        {
            OnPanelStart();
        }

        protected void CompleteContentNode()
        {
            _contentNode.CompleteNode();
        }

        #endregion

    }
}
