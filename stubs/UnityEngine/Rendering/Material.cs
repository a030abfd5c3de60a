// Stand-in for UnityEngine.Material and Shader (Unity engine): a material keeps its shader and its
// property values per name (a copy takes them along); shaders are found by name and keep global values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> Found = new Dictionary<string, Shader>();
        internal static readonly Dictionary<string, Color> GlobalColors = new Dictionary<string, Color>();

        private Shader()
        {
        }

        /// <summary>The shader of that name (one per name: the shaders are not built here).</summary>
        public static Shader Find(string name)
        {
            if (!Found.TryGetValue(name, out var shader)) Found[name] = shader = new Shader { name = name };
            return shader;
        }

        public static void SetGlobalColor(string name, Color value)
        {
            GlobalColors[name] = value;
        }

    }

    public class Material : Object
    {
        // Kept as lists, not a dictionary, so that Instantiate's field copy gives the copy its own values.
        private List<string> _names = new List<string>();
        private List<object> _values = new List<object>();

        /// <summary>The renderer that made this material as its own instance (see Renderer.material).</summary>
        [System.NonSerialized] internal Renderer Owner;

        private Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _names.AddRange(source._names);
            _values.AddRange(source._values);
        }

        public Shader shader { get; set; }

        private T Get<T>(string name, T unset)
        {
            int i = _names.IndexOf(name);
            return i < 0 ? unset : (T)_values[i];
        }

        private void Set(string name, object value)
        {
            int i = _names.IndexOf(name);
            if (i < 0)
            {
                _names.Add(name);
                _values.Add(value);
            }
            else
            {
                _values[i] = value;
            }
        }

        // Unset values read as the usual shader defaults: white, 0, no texture, offset 0, scale 1.
        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public void SetFloat(string name, float value)
        {
            Set(name, value);
        }

        public float GetFloat(string name)
        {
            return Get(name, 0f);
        }

        public void SetColor(string name, Color value)
        {
            Set(name, value);
        }

        public Color GetColor(string name)
        {
            return Get(name, Color.white);
        }

        public void SetTexture(string name, Texture value)
        {
            Set(name, value);
        }

        public Texture GetTexture(string name)
        {
            return Get<Texture>(name, null);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            Set(name + "_ST.offset", value);
        }

        public Vector2 GetTextureOffset(string name)
        {
            return Get(name + "_ST.offset", Vector2.zero);
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            Set(name + "_ST.scale", value);
        }
    }
}
