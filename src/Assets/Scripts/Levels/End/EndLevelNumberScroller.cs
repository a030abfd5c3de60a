/*
 * Maps the scroll value t onto a whole number between _minValue and _maxValue and shows it in a
 * Text field. OnScroll only updates _currentValue. A coroutine started in OnEnable and stopped in
 * OnDisable writes that value, with thousands separators, every _frameTime seconds, so the display
 * can lag by up to one interval.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Levels.End
{
    public class EndLevelNumberScroller : AbstractEndLevelScrollBehaviour
    {

        [SerializeField] Text _text;
        [SerializeField] int _minValue;
        [SerializeField] int _maxValue;
        [SerializeField] bool _disallowDecrease;

        int _currentValue;

        [SerializeField] float _frameTime = 0.1f;
        [SerializeField] float _granularity = 25f;

        protected override void OnEnable()
        {
            base.OnEnable();
            StartCoroutine(coroutine_UpdateText());
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            StopAllCoroutines();
        }

        protected override void OnScroll(float t)
        {
            base.OnScroll(t);
            // Snaps t to steps of 1/_granularity. With a granularity of 25, t 0.37 becomes 9.25,
            // rounds to 9 and gives 0.36, so with min 0 and max 1000 the value is 360.
            t *= _granularity;
            t = Mathf.RoundToInt(t);
            t /= _granularity;
            var rawValue = Mathf.Lerp(_minValue, _maxValue, t);
            // Lerp with factor 1 returns rawValue, so nextValue is rawValue rounded.
            var nextValue = Mathf.RoundToInt(Mathf.Lerp(_currentValue, rawValue, 1f));
            // With decreases disallowed, the number only climbs, even when the player scrolls
            // back.
            if (_disallowDecrease)
            {
                nextValue = Mathf.Max(nextValue, _currentValue);
            }
            _currentValue = nextValue;
        }

        IEnumerator coroutine_UpdateText()
        {
            while (true)
            {
                _text.text = _currentValue.ToString("N0");
                yield return new WaitForSeconds(_frameTime);
            }
        }
    }
}
