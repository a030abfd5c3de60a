// Stand-in for Colorful.BaseEffect (Colorful FX): a camera image effect with its shader and material; shaders
// are not run, so OnRenderImage passes the image through (source blitted to destination).
using System;
using UnityEngine;

namespace Colorful
{
    public abstract class BaseEffect : MonoBehaviour
    {
        public Shader Shader;

        [NonSerialized] protected Material m_Material;

        public Material Material
        {
            get
            {
                if (m_Material == null) m_Material = new Material(Shader);
                return m_Material;
            }
        }

        protected virtual void Start()
        {
            if (Shader == null) Shader = Shader.Find(GetShaderName());
        }

        protected virtual void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            Graphics.Blit(source, destination);
        }

        protected abstract string GetShaderName();
    }
}
