/*
 * A panel whose texture can be replaced at runtime; Awake also creates a thin unit-sized line
 * border as its child, offset by -0.01 on local z.
 */
using UnityEngine;

namespace Levels.Crash
{
    public class StripPanel : AbstractMonoBehaviour
    {
        [SerializeField]
        private Renderer _panel;

        private LineBorder _lineBorder;

        [SerializeField]
        private bool _border = true;

        protected override void Awake()
        {
            base.Awake();

            _lineBorder = LineBorder.Create(new Vector2(1f, 1f), 0.004f);
            _lineBorder.transform.SetParent(transform, false);
            _lineBorder.transform.SetLocalPosition(0f, 0f, -0.01f);
        }

        public void SetTexture(Texture texture)
        {
            _panel.material.mainTexture = texture;
        }
    }
}
