/*
 * Reveals a row of sprites one after another as a panel's progress grows, leaving earlier ones
 * visible. Set hides every sprite and spreads the groups evenly over a window inside 0..1. It then
 * fades each group from its start alpha to 1 across a short span centred on the group's starting
 * point. Null entries are logged and skipped.
 */
using UnityEngine;

namespace Levels.Years
{
    public class YearsLevelFadeCumulative : AbstractYearsLevelFadeBehaviour 
    {
        #region INSPECTOR

            [Header("Groups")]
            [SerializeField]
            private SpriteRenderer[] _sprites = default;


            [Space(5)]
            [SerializeField]
            [Tooltip("If false, first group will enter the frame fully visible")]
            private bool _fadeInFirst = default;

            [Header("Fading")]
            [SerializeField]
            [Range(0, 0.5f)]
            [Tooltip("The distance two groups will fade into each other from, measured as a percentage of the length of one sequence")]
            private float _crossfadeDistance = 0.25f;

            [SerializeField]
            [Tooltip("If true, start the sequence after the in curve and end before the out curve")]
            private bool _fitBetweenCurves = true;

            [SerializeField]
            [Range(0, 1)]
            private float _crossfadeRange = 1.0f;


        #endregion



        public override void Set(float value)
        {
            // _crossfadeRange pulls the active window toward 0.5. With _curveLength 0.5 and
            // _crossfadeRange 1, fitting between curves gives 0.25..0.75; with _crossfadeRange 0,
            // both ends collapse to 0.5.
            float start = _fitBetweenCurves ? Mathf.Lerp(0.5f, _curveLength * 0.5f, _crossfadeRange) : Mathf.Lerp(0.5f, 0, _crossfadeRange);
            float end = _fitBetweenCurves ? Mathf.Lerp(0.5f, 1 - (_curveLength * 0.5f), _crossfadeRange) : Mathf.Lerp(0.5f, 1, _crossfadeRange);

            float distancePerGroup = 1.0f / (float)_sprites.Length;
            // Fade width in value units: 4 sprites, _crossfadeDistance 0.25 and _crossfadeRange 1
            // give 0.25 * 0.25 = 0.0625, centred on each group's start.
            float distance = distancePerGroup * _crossfadeDistance * _crossfadeRange;
            float distanceHalf = distance * 0.5f;

            for (int i = 0; i < _sprites.Length; i++)
            {
                if (_sprites[i] == null) { continue; }

                SetAlpha(_sprites[i], 0);
            }

            for (int i = 0; i < _sprites.Length; i++)
            {
                SpriteRenderer group = _sprites[i];

                if (group == null)
                {
                    Debug.LogError($"[ClockLevelFadeSequence] ClockLevelFadeGroup[{i}] is null, skipping", gameObject);
                    continue;
                }

                // Groups split the window evenly. In the example, group 1 starts at Lerp(0.25,
                // 0.75, 0.25) = 0.375 and fades over 0.34375..0.40625.
                float groupStart = Mathf.Lerp(start, end, distancePerGroup * i);
                float groupEnd = Mathf.Lerp(start, end, distancePerGroup * (i + 1));

                MinMax groupRange = new MinMax(groupStart, groupEnd);

                MinMax rangeIn = new MinMax(groupRange.min - distanceHalf, groupRange.min + distanceHalf);

                float alphaStart = 0;

                // With _fadeInFirst off, the first group lerps from 1 to 1, so it is visible from
                // the start.
                if (i == 0 && _fadeInFirst == false)
                {
                    alphaStart = 1.0f;
                }


                if (value < rangeIn.min)
                {
                    SetAlpha(group, alphaStart);
                }
                else if (rangeIn.Contains(value))
                {
                    SetAlpha(group, Mathf.Lerp(alphaStart, 1.0f, rangeIn.GetPercentage(value)));
                }
                else
                {
                    // Past its fade-in a group stays at 1, so earlier groups remain visible as
                    // later ones appear.
                    SetAlpha(group, 1);
                }
            }
        }

        private void SetAlpha(SpriteRenderer sprite, float alpha)
        {
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
        }
    }
}
