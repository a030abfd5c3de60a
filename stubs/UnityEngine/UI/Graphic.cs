// Stand-in for Unity UI's Graphic, MaskableGraphic, CanvasRenderer and CanvasGroup (Unity engine):
// graphics keep their color and what they would draw (nothing is drawn); the canvas renderer keeps
// the alpha that CrossFadeAlpha tweens over time; a canvas group keeps its alpha and
// whether what lies under it is interactable and blocks raycasts.
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        private float _alpha = 1f;

        public float GetAlpha()
        {
            return _alpha;
        }

        public void SetAlpha(float alpha)
        {
            _alpha = alpha;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;
        [SerializeField] private Material m_Material;
        [System.NonSerialized] private Coroutine _fade;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        // Unity's "UI/Default" material, which a graphic draws with when none is set.
        private static Material _defaultMaterial;

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : _defaultMaterial ?? (_defaultMaterial = new Material(Shader.Find("UI/Default"))); }
            set { m_Material = value; }
        }

        public virtual Material materialForRendering
        {
            get { return material; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public CanvasRenderer canvasRenderer
        {
            get { return GetComponent<CanvasRenderer>(); }
        }

        /// <summary>The nearest active, enabled canvas up the hierarchy.</summary>
        public Canvas canvas
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null && c.isActiveAndEnabled) return c;
                }
                return null;
            }
        }

        // Whether the canvas groups up the hierarchy let raycasts hit this graphic (ignoreParentGroups ends the walk).
        internal bool GroupsBlockRaycasts
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    foreach (var group in t.GetComponents<CanvasGroup>())
                    {
                        if (!group.enabled) continue;
                        if (!group.blocksRaycasts) return false;
                        if (group.ignoreParentGroups) return true;
                    }
                }
                return true;
            }
        }

        /// <summary>Tweens the canvas renderer's alpha (not the color's) to the target over the duration.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            var renderer = canvasRenderer;
            if (renderer == null) return;
            if (_fade != null) StopCoroutine(_fade);
            _fade = null;
            float start = renderer.GetAlpha();
            if (start == alpha) return;
            if (!gameObject.activeInHierarchy || duration <= 0f)
            {
                renderer.SetAlpha(alpha);
                return;
            }
            _fade = StartCoroutine(FadeAlpha(renderer, start, alpha, duration, ignoreTimeScale));
        }

        private static IEnumerator FadeAlpha(CanvasRenderer renderer, float start, float target, float duration, bool ignoreTimeScale)
        {
            for (float elapsed = 0f; elapsed < duration;)
            {
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                renderer.SetAlpha(Mathf.Lerp(start, target, elapsed / duration));
                yield return null;
            }
            renderer.SetAlpha(target);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
