/*
 * Fades a label's background material and text together. Start makes both fully transparent, and
 * Show and Hide tween alpha linearly between 0 and 1 over the given seconds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Levels.Growing3
{
    public class GrowingLevelLabel : AbstractMonoBehaviour
    {
        [SerializeField] private Renderer _background;
		[SerializeField] private Text _text;

		protected override void Start()
		{
			base.Start();
            SetAlpha(0);
		}

		public void Show(float time = 1)
		{
            Debug.Log("Showing that label!! " + this.name, this);
            Easing.TweenValue(0, 1, time, Easing.Type.Linear, SetAlpha);
        }

        public void Hide(float time = 1)
        {
            Easing.TweenValue(1, 0, time, Easing.Type.Linear, SetAlpha);
        }

        /// <summary>
        /// Only alpha changes; the red, green and blue of both the material and the text are kept
        /// as they are.
        /// </summary>
        private void SetAlpha(float alpha)
        {
            _background.material.color = new Color(_background.material.color.r, _background.material.color.g, _background.material.color.b, alpha);
            _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, alpha);
        }
    }
}
