/*
 * Builds a column of randomised sum items and plays them in under a slow camera pan, then signals
 * the level. Start clones the template _itemCount times and hides the clones, so Show must come
 * after Start. Show waits for any dialogue box to close, records the current camera region for
 * SetCamera, and fades the items in one by one before invoking OnCameraFadeOut.
 */
using System.Collections;
using Systems.DialogueBox;
using UnityEngine;

namespace Levels.Memories
{
    public class MemoriesLevelMathList : AbstractMonoBehaviour 
    {
        [SerializeField] private int _itemCount = 10;
        [SerializeField] private float _spacing = 211;
        [SerializeField] private MemoriesLevelMathListItem _itemTemplate;
        [SerializeField] private CameraRegionComponent _cameraRegionEnd;
        
        private MemoriesLevelMathListItem[] _items;
        private CameraRegion _startRegion;

        public System.Action OnCameraFadeOut;
        
        protected override void Start()
        {
            base.Start();
            
            _items = new MemoriesLevelMathListItem[_itemCount];
            
            for (int i = 0; i < _itemCount; i++)
            {
                _items[i] = Instantiate(_itemTemplate, transform);
                _items[i].name = "[MATH ITEM]";
                // Each clone sits _spacing lower than the template: with 211, item 3 is 633 units
                // below it.
                _items[i].transform.SetLocalPosition(y: _itemTemplate.transform.localPosition.y - _spacing * i);
                _items[i].Setup();
                _items[i].CanvasGroup.alpha = 0;
            }
            
            // The template is disabled after being copied, so only the clones stay visible.
            _itemTemplate.gameObject.SetActive(false);
        }

        public void Show()
        {
            StartCoroutine(coroutine_AnimateIn());
        }
        
        private void SetCamera(float t)
        {
            LevelCamera.Instance.Lerp(_startRegion, _cameraRegionEnd.region, t);
        }

        private void FadeCamera()
        {
            Easing.TweenValue(0, 1f, 1, Easing.Type.Linear, LevelUI.Instance.SetFaderAlpha, TriggerCameraFadeOutEvent);
        }

        private void TriggerCameraFadeOutEvent()
        {
            OnCameraFadeOut?.Invoke();
        }

        private IEnumerator coroutine_AnimateIn()
        {
            while (DialogueBoxUI.IsActive)
            {
                yield return null;
            }
            
            _startRegion = LevelCamera.Instance.CurrentRegion;
            
            // Not yielded: the 7-second camera pan runs alongside the item fades.
            Easing.TweenValue(0f, 1f, 7,Easing.Type.QuartInOut, SetCamera);
            
            yield return new WaitForSeconds(1f);
            
            for (int i = 0; i < _itemCount; i++)
            {
                StartCoroutine(_items[i].coroutine_FadeIn(256, 0.52f));
                yield return new WaitForSeconds(0.33f);
            }
            
            // Fires right after the last item's 0.33-second gap, about 4.3 seconds after the pan
            // starts with 10 items, before the pan has ended.
            TriggerCameraFadeOutEvent();
        }
    }
}
