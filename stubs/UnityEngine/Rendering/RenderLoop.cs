// Stand-in for the camera rendering step of Unity's player loop (Unity engine): after LateUpdate, each
// enabled camera "renders" (nothing is drawn: its image is blank) and calls its scripts' OnPreRender,
// OnPostRender and OnRenderImage (chained through temporary render textures into the camera's target).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class RenderLoop
    {
        private static readonly Type[] ImageParameters = { typeof(RenderTexture), typeof(RenderTexture) };
        private static readonly Dictionary<Type, MethodInfo> RenderImageMethods = new Dictionary<Type, MethodInfo>();

        private static MethodInfo FindRenderImage(Type type)
        {
            if (RenderImageMethods.TryGetValue(type, out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                found = t.GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, ImageParameters, null);
            }
            return RenderImageMethods[type] = found;
        }

        private static void CallEach(IEnumerable<MonoBehaviour> scripts, string name)
        {
            foreach (var script in scripts)
            {
                var method = EngineHost.FindMethod(script.GetType(), name);
                if (method != null && script.isActiveAndEnabled) EngineHost.Invoke(script, method);
            }
        }

        /// <summary>Forgets the render state a run leaves behind: the active target, pooled temporaries, shader globals, default materials.</summary>
        internal static void Reset()
        {
            RenderTexture.active = null;
            RenderTexture.FreeTemporaries.Clear();
            Shader.GlobalColors.Clear();
            Renderer.DefaultMaterials.Clear();
        }

        internal static void RenderFrame()
        {
            // Cameras are taken in the order FindObjectsOfType returns them, not sorted by camera
            // depth as Unity renders them.
            foreach (var camera in Object.FindObjectsOfType<Camera>())
            {
                if (!camera.isActiveAndEnabled) continue;
                var scripts = camera.GetComponents<MonoBehaviour>();
                CallEach(scripts, "OnPreRender");
                RenderTexture.active = camera.targetTexture;
                CallEach(scripts, "OnPostRender");

                var effects = scripts.Where(s => s.isActiveAndEnabled && FindRenderImage(s.GetType()) != null).ToArray();
                if (effects.Length > 0)
                {
                    var source = RenderTexture.GetTemporary(camera.pixelWidth, camera.pixelHeight);
                    source.MakeBlank();
                    for (int i = 0; i < effects.Length; i++)
                    {
                        var dest = i == effects.Length - 1 ? camera.targetTexture : RenderTexture.GetTemporary(camera.pixelWidth, camera.pixelHeight);
                        EngineHost.Invoke(effects[i], FindRenderImage(effects[i].GetType()), new object[] { source, dest });
                        RenderTexture.ReleaseTemporary(source);
                        source = dest;
                    }
                }
                RenderTexture.active = null;
            }
        }
    }
}
