/*
 * Holds sprite renderers that fade as one; SetAlpha, or the write-only Alpha property, replaces
 * each renderer's alpha and keeps its colour.
 */
using UnityEngine;

namespace Levels.Years 
{
    [System.Serializable]
    public class YearsLevelFadeGroup : AbstractMonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer[] _spriteRenderers = default;

        public float Alpha { set { SetAlpha(value); } } 

        public void SetAlpha(float alpha)
        {
            foreach (SpriteRenderer sr in _spriteRenderers)
            {
                sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, alpha);
            }
        }
    }
}
