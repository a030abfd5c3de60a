/*
 * Scrolls an image sideways with the years timeline. Start subscribes Set to the level's
 * OnTimelineChanged and clones the image beside it. Set then places both copies from the progress
 * value so they wrap as one repeating strip.
 */
using Levels.Years;
using UnityEngine;

namespace Levels.Years
{
    public class YearsLevelScrollingPane : AbstractMonoBehaviour
    {
        #region INSPECTOR

            [SerializeField]
            private float _rotationsPerSecond = 1.0f;

            [SerializeField]
            private float _width = 1024.0f;

            [SerializeField]
            private YearsLevel _level = default;

            [SerializeField]
            private CanvasGroup _canvasGroup = default;

            [SerializeField]
            private Transform _image = default;

        #endregion

        private Transform _imageCopy;


        protected override void Start()
        {
            base.Start();

            if (_level != null)
            {
                _level.OnTimelineChanged += Set;
            }

            _imageCopy = Instantiate(_image, _image.parent);
            _imageCopy.name = "[IMAGE COPY]";
        }

        public void Set(float value)
        {
            // The offset wraps into 0.._width and the copy sits one width to the left, so the pair
            // tiles without a gap. Value 1.25 with rate 1 and width 1024 gives 1280, which wraps
            // to 256, with the copy at -768.
            float x = Mathf.Repeat(value * _rotationsPerSecond * _width, _width);

            _image.SetLocalPosition(x);
            _imageCopy.SetLocalPosition(x - _width);
        }

        public void Hide(AbstractLevel level)
        {
            Easing.TweenValue(1,0, 1, Easing.Type.Linear, t => { _canvasGroup.alpha = t; }, null);
        }
    }
}
