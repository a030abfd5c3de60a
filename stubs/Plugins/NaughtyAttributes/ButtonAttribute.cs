// Stand-in for NaughtyAttributes.ButtonAttribute (NaughtyAttributes): marks a method the inspector shows as a button; a marker only.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class ButtonAttribute : Attribute
    {
        public string Text { get; private set; }

        public ButtonAttribute(string text = null)
        {
            Text = text;
        }
    }
}
