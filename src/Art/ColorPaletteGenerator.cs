/*
 * Produces lists of random bright colours by walking hue around the CIE LCh wheel and converting
 * each LCh value through Lab and XYZ to a gamma-encoded sRGB Color. GenerateColors picks a random
 * start hue and draws lightness and chroma uniformly within the given bounds. It then advances the
 * hue by roughly 137.5 degrees, give or take 20%, for each colour, so neighbouring colours land
 * far apart. The private converters chain LchToRGB → LabToRGB → XYZToRGB, with the reverse chain
 * RGBToLch → RGBToLab → RGBToXyz, and both sides share WhiteReference and the Epsilon/Kappa
 * thresholds.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ColorPaletteGenerator
{
    /// <summary>
    /// Reference white on the same 0–100 XYZ scale that PivotRgb produces, so dividing by it
    /// normalises white to 1 on every axis.
    /// </summary>
    internal static readonly ColorXyz WhiteReference = new ColorXyz(95.047f, 100f, 108.883f);
    
    /// <summary>
    /// Hue step in degrees; each iteration multiplies it by a random factor between 0.8 and 1.2.
    /// </summary>
    const float GOLDEN_RATIO_CONJUGATE = 137.50776405f;
    
    // Minimums to get bright colours
    const float L_MIN = 60f;
    const float L_MAX = 100f;
    const float C_MIN = 60f;
    const float C_MAX = 100f;
    /// <summary>
    /// Epsilon and Kappa choose between the cube-root and linear branches in PivotXyz and LabToRGB.
    /// </summary>
    internal const float Epsilon = 0.008856f;
    internal const float Kappa = 903.3f;

    [System.Serializable]
    public struct ColorLch
    {
        public float L;
        public float C;
        public float H;

        public ColorLch(float l, float c, float h)
        {
            L = l; 
            C = c;
            H = h;
        }
    }

    [System.Serializable]
    public struct ColorXyz
    {
        public float X;
        public float Y;
        public float Z;

        public ColorXyz(float x, float y, float z) 
        {
            X = x; 
            Y = y; 
            Z = z;
        }
    }
    
    [System.Serializable]
    public struct ColorLab
    {
        public float L;
        public float A;
        public float B;
    }

    /// <summary>
    /// Returns num colours, or an empty list when num is zero or negative. The hue is never
    /// wrapped, because LchToRGB only uses it through Cos and Sin. High chroma can leave the sRGB
    /// range, and XYZToRGB then clamps the channels.
    /// </summary>
    public static List<Color> GenerateColors(int num, float lMin, float lMax, float cMin, float cMax)
    {   
        List<Color> colors = new List<Color>();

        // Both arguments are int, so the int overload is used and the start hue is a whole number
        // from 0 to 359.
        float h = Random.Range(0, 360);
        for (int i = 0; i < num; i++)
        {
            ColorLch lch = new ColorLch(
                                Random.Range(lMin, lMax),
                                Random.Range(cMin, cMax),
                                h                         );

            colors.Add(LchToRGB(lch));

            // Example: from h = 10 with a factor of exactly 1.0, the next hues are 147.5, 285.0
            // and 422.5, which is the same direction as 62.5.
            h += GOLDEN_RATIO_CONJUGATE * (1.0f + Random.Range(-0.2f, 0.2f));
        }
        
        return colors;
    }

    /// <summary>
    /// Uses the bright-colour bounds, with lightness and chroma both between 60 and 100.
    /// </summary>
    public static List<Color> GenerateColors(int num)
    {
        return GenerateColors(num, L_MIN, L_MAX, C_MIN, C_MAX);
    }

    /// <summary>
    /// Linearises each channel onto a 0–100 scale, then applies the sRGB-to-XYZ matrix. White
    /// (1,1,1) gives Y = 100·(0.2126+0.7152+0.0722) = 100, matching WhiteReference.Y.
    /// </summary>
    private static ColorXyz RGBToXyz(Color color)
    {
        ColorXyz colorXyz = new ColorXyz();

        float r = PivotRgb(color.r);
        float g = PivotRgb(color.g);
        float b = PivotRgb(color.b);

        colorXyz.X = r * 0.4124f + g * 0.3576f + b * 0.1805f;
        colorXyz.Y = r * 0.2126f + g * 0.7152f + b * 0.0722f;
        colorXyz.Z = r * 0.0193f + g * 0.1192f + b * 0.9505f;

        return colorXyz;
    }
    
    private static ColorLab RGBToLab(Color color)
    {
        ColorLab colorLab = new ColorLab();

        ColorXyz C = RGBToXyz(color);
        float Cx = PivotXyz(C.X / WhiteReference.X), 
              Cy = PivotXyz(C.Y / WhiteReference.Y), 
              Cz = PivotXyz(C.Z / WhiteReference.Z);
        // Clamped at 0. For black, Cy is 16/116, so the raw value is zero up to rounding.
        colorLab.L = Mathf.Max(0, 116f * Cy - 16f);
        colorLab.A = 500f * (Cx - Cy);
        colorLab.B = 200f * (Cy - Cz);

        return colorLab;
    }
    
    private static ColorLch RGBToLch(Color color)
    {
        ColorLab Lab = RGBToLab(color);
        ColorLch Lch;

        // Atan2 gives −180..180 degrees, and the branches below bring the result into 0..360.
        float H = Mathf.Rad2Deg * Mathf.Atan2(Lab.B, Lab.A);
        if (H < 0)
            H += 360;
        else if (H >= 360)
            H -= 360;

        Lch.L = Lab.L;
        Lch.C = Mathf.Sqrt(Lab.A * Lab.A + Lab.B * Lab.B);
        Lch.H = H;

        return Lch;
    }

    private static Color XYZToRGB(ColorXyz item)
    {
        // Inputs are on the 0–100 scale of WhiteReference; dividing by 100 gives the 0–1 range the
        // XYZ-to-linear-sRGB matrix expects.
        float X = item.X / 100.0f;
        float Y = item.Y / 100.0f;
        float Z = item.Z / 100.0f;

        float r = X *3.2406f + Y *-1.5372f + Z *-0.4986f;
        float g = X *-0.9689f + Y *1.8758f + Z *0.0415f;
        float b = X *0.0557f + Y *-0.2040f + Z *1.0570f;

        // sRGB gamma encoding uses 1.055·v^(1/2.4) − 0.055 above 0.0031308 and a 12.92 slope below
        // it. Negative out-of-range values take the linear branch and are clamped to 0 on return.
        r = r > 0.0031308f ? 1.055f * Mathf.Pow(r, 0.41666666f) - 0.055f : 12.92f * r;
        g = g > 0.0031308f ? 1.055f * Mathf.Pow(g, 0.41666666f) - 0.055f : 12.92f * g;
        b = b > 0.0031308f ? 1.055f * Mathf.Pow(b, 0.41666666f) - 0.055f : 12.92f * b;

        return new Color(Mathf.Clamp01(r), Mathf.Clamp01(g), Mathf.Clamp01(b));
    }
    
    private static Color LabToRGB(ColorLab item)
    {
        // Inverts RGBToLab, where num1, num2 and num3 are f(Y), f(X) and f(Z) and 0.13793103 is
        // 16/116. Example: L = 60, A = B = 0 gives num1 ≈ 0.655 and Y ≈ 100·0.281 = 28.1, and X
        // and Z scale the same way, so the result is a mid grey.
        float num1 = (item.L + 16f) / 116f;
        float num2 = item.A / 500f + num1;
        float num3 = num1 - item.B / 200f;
        ColorXyz white = WhiteReference;
        float num4 = num2 * num2 * num2;
        float num5 = num3 * num3 * num3;
        ColorXyz colorXyz = new ColorXyz() {
            X = white.X * (num4 > Epsilon ? num4 : (num2 - 0.13793103f) / 7.787f),
            Y = white.Y * (item.L > 7.99962512874603f ? Mathf.Pow((item.L + 16f) / 116f, 3.0f) : item.L / Kappa),
            Z = white.Z * (num5 > Epsilon ? num5 : (num3 - 0.13793103f) / 7.787f)
        };
        return XYZToRGB(colorXyz);
    }

    private static Color LchToRGB(ColorLch item)
    {
        // Converts degrees to radians. A and B project the chroma onto that hue, so H = 0 gives A
        // = C and B = 0.
        float num = 0.0174532924f * item.H;
        ColorLab lab = new ColorLab()
        {
            L = item.L,
            A = Mathf.Cos(num) * item.C,
            B = Mathf.Sin(num) * item.C
        };
        return LabToRGB(lab);
    }

    /// <summary>
    /// Inverse sRGB gamma, scaled to 0–100. An input of 1.0 gives 100, and 0.5 gives about 21.4.
    /// </summary>
    private static float PivotRgb(float n)
    {
        return ((n > 0.04045f ? Mathf.Pow((n + 0.055f) / 1.055f, 2.4f) : n / 12.92f) * 100.0f);
	}

	/// <summary>
	/// Lab f(t): the cube root above Epsilon, otherwise a linear segment that meets it at t =
	/// Epsilon, where both give about 0.207.
	/// </summary>
	private static float PivotXyz(float n)
    {
        return n > Epsilon ? CubicRoot(n) : (Kappa * n + 16) / 116f;
	}

    private static float CubicRoot(float n)
    {
        return Mathf.Pow(n, 1.0f / 3.0f);
    }
}
