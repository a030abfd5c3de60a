/*
 * Adds a CanvasGroup to the content container at Start, and when the panel's node completes it
 * turns off that group's raycast blocking so the panel's UI stops taking pointer input.
 */
using UnityEngine;



namespace Levels.Faded
{
    [RequireComponent(typeof(ContentNode))]
    public abstract class AbstractFadedLevelInteractivePanel : AbstractFadedLevelPanel
    {
        #region Protected Properties

        [Header("Container Properties")]
        [SerializeField]
        protected RectTransform _contentContainer;

        #endregion

        #region Private Properties

        private CanvasGroup _canvasGroup;

        #endregion

        #region AbstractFadedLevelPanel Implementation

        protected override void Start()
        {
            base.Start();

            _canvasGroup = _contentContainer.gameObject.AddComponent<CanvasGroup>();
        }

        protected override void OnNodeComplete()
        {
            base.OnNodeComplete();

            // Runs after the base completion hook, so subclasses overriding this must call base to
            // keep input disabled.
            _canvasGroup.blocksRaycasts = false;
        }

        #endregion
    }
}
