/*
 * A clickable food item that shows one of several images in turn, moving on one image per
 * confirmed bite until the last. A click only plays haptic and sound feedback and raises
 * OnInteractionEvent. The image changes only when the owner calls ConfirmInteraction, which lets a
 * parent reject clicks. Once the last image shows, the item stops blocking raycasts and ignores
 * further clicks.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Levels.Minigames.Food
{
    [RequireComponent(typeof(CanvasGroup))]
    public class FoodMinigameItem : AbstractMonoBehaviour, IPointerClickHandler
    {
        #region Public Variables

        public event System.Action<FoodMinigameItem> OnInteractionEvent;

        /// <summary>
        /// With n images there are n - 1 bites, because the index starts at 0 and reaching n - 1
        /// means complete. For example, 4 images give 3 interactions.
        /// </summary>
        public int TotalInteractions => _images.Length - 1;
        public int Interactions => _index;

        /// <summary>
        /// With a single image the item is complete from the start and accepts no clicks.
        /// </summary>
        public bool IsComplete => _index >= _images.Length - 1;

        [SerializeField] private Image[] _images = null;
        [SerializeField] private FMODUnity.StudioEventEmitter _sfxBite = null;
        private int _index = 0;
        private RectTransform _rectTransform;

        private CanvasGroup _canvasGroup;
        private Vector2 _startPosition;

        #endregion

        protected override void Awake()
        {
            base.Awake();

            _rectTransform = GetComponent<RectTransform>();
            _canvasGroup = GetComponent<CanvasGroup>();
            _startPosition = _rectTransform.anchoredPosition;

            UpdateImage();
        }

        /// <summary>
        /// Hides every image, then shows only the one at _index. An empty _images array makes the
        /// index access throw.
        /// </summary>
        private void UpdateImage()
        {
            foreach (Image image in _images)
            {
                image.gameObject.SetActive(false);
            }

            _images[_index].gameObject.SetActive(true);
        }

        #region Interactions

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsComplete)
            {
                return;
            }

            // Feedback plays on every click before the owner decides, including clicks the owner
            // then drops.
            HapticFeedback.Trigger(HapticFeedbackPattern.ImpactHeavy);

            if (_sfxBite != null)
            {
                _sfxBite.Play();
            }

            // Notify others.
            if (OnInteractionEvent != null)
            {
                OnInteractionEvent(this);
            }
        }

        public void ConfirmInteraction()
        {
            if (IsComplete)
            {
                return;
            }

            // The IsComplete guard above keeps _index from passing the last image.
            _index++;

            UpdateImage();

            // Events.
            if (IsComplete == true)
            {
                // After the final image, clicks pass through this item and it stops taking UI
                // input.
                _canvasGroup.blocksRaycasts = false;
                _canvasGroup.interactable = false;
            }

            // Restarting the shake stops an earlier one mid-way from leaving the item displaced.
            StopAllCoroutines();
            StartCoroutine(coroutine_Shake());
        }

        private IEnumerator coroutine_Shake()
        {
            float duration = 0.2f;
            float t = 0;
            while (t < duration)
            {
                float val = t / duration;
                // Jitter of up to 10 units per axis fades to zero over 0.2 s, then the start
                // position is restored.
                _rectTransform.anchoredPosition = _startPosition + new Vector2(Random.Range(-10f, 10f), Random.Range(-10f, 10f)) * (1 - val);

                t += LocalDeltaTime;
                yield return null;
            }

            _rectTransform.anchoredPosition = _startPosition;
            yield return null;
        }

        #endregion
    }
}
