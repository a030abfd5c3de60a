/*
 * Adds a CanvasGroup to the content container at start. Once the panel's content node completes,
 * the group stops blocking raycasts, so the panel's content no longer takes pointer input.
 */
using Renmelor.CSM;
using UnityEngine;

namespace Levels.Adulthood3
{
    [RequireComponent(typeof(ContentNode))]
    public abstract class AbstractAdulthood3LevelInteractivePanel : AbstractAdulthood3LevelPanel
    {
        [Header("Animation Properties")]
        [SerializeField] protected RectTransform _contentContainer;

        CanvasGroup _canvasGroup;

        protected override void Start()
        {
            base.Start();
            _canvasGroup = _contentContainer.gameObject.AddComponent<CanvasGroup>();
        }

        protected override void OnNodeComplete()
        {
            base.OnNodeComplete();
            _canvasGroup.blocksRaycasts = false;
        }
    }
}
