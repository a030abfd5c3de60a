// Stand-in for Colorful's GaussianBlur, GrainyBlur and FastVignette (Colorful FX): each keeps the settings
// the scripts give it (Colorful's defaults until then); the image passes through as BaseEffect does.
namespace Colorful
{
    public class GaussianBlur : BaseEffect
    {
        public int Passes = 1;
        public float Downscaling = 1f;
        public float Amount = 1f;

        protected override string GetShaderName()
        {
            return "Hidden/Colorful/Gaussian Blur";
        }
    }

    public class GrainyBlur : BaseEffect
    {
        public float Radius = 32f;

        protected override string GetShaderName()
        {
            return "Hidden/Colorful/Grainy Blur";
        }
    }

    public class FastVignette : BaseEffect
    {
        public float Sharpness = 10f;
        public float Darkness = 30f;

        protected override string GetShaderName()
        {
            return "Hidden/Colorful/FastVignette";
        }
    }
}
