// Stand-in for I2.Loc.Localize (I2 Localization): shows its term's translation, between TermPrefix and
// TermSuffix, in the text of its GameObject when enabled and whenever the language changes.
using System;
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        public string mTerm = string.Empty;
        public string TermPrefix;
        public string TermSuffix;

        [NonSerialized] private string _lastLocalizedLanguage;

        public string Term
        {
            get { return mTerm; }
            set { SetTerm(value); }
        }

        public void SetTerm(string primary)
        {
            if (!string.IsNullOrEmpty(primary)) mTerm = primary;
            OnLocalize(true);
        }

        private void OnEnable()
        {
            OnLocalize();
        }

        // Unless forced, a hidden component waits for OnEnable, and a language already shown is not shown again.
        // A term the data lacks leaves the text as it was.
        public void OnLocalize(bool Force = false)
        {
            if (!Force && (!enabled || !gameObject.activeInHierarchy)) return;
            var language = LocalizationManager.CurrentLanguage;
            if (!Force && _lastLocalizedLanguage == language) return;
            _lastLocalizedLanguage = language;

            var translation = string.IsNullOrEmpty(mTerm) ? null : LocalizationManager.GetTranslation(mTerm);
            if (translation == null) return;
            SetText(TermPrefix + translation + TermSuffix);
        }

        // I2 writes to the text components it knows (UI Text, TextMesh, ...): here, the first component on the
        // GameObject with a writable string `text`, which they all have.
        private void SetText(string value)
        {
            foreach (var component in GetComponents<Component>())
            {
                if (component is Localize) continue;
                var property = component.GetType().GetProperty("text", typeof(string));
                if (property == null || !property.CanWrite) continue;
                property.SetValue(component, value);
                return;
            }
        }
    }
}
