// Stand-in for the HSBColor helper: colour as hue, saturation, brightness (all 0 to 1) and alpha.
using System;
using UnityEngine;

public struct HSBColor
{
    public float h, s, b, a;

    public HSBColor(float h, float s, float b, float a) { this.h = h; this.s = s; this.b = b; this.a = a; }

    public static HSBColor FromColor(Color color)
    {
        float max = Math.Max(color.r, Math.Max(color.g, color.b)), min = Math.Min(color.r, Math.Min(color.g, color.b)), d = max - min;
        float h = d == 0 ? 0 : max == color.r ? (color.g - color.b) / d : max == color.g ? 2 + (color.b - color.r) / d : 4 + (color.r - color.g) / d;
        h /= 6;
        if (h < 0) h += 1;
        return new HSBColor(h, max == 0 ? 0 : d / max, max, color.a);
    }

    public static Color ToColor(HSBColor hsb)
    {
        float h = hsb.h * 6 % 6, c = hsb.b * hsb.s, x = c * (1 - Math.Abs(h % 2 - 1)), m = hsb.b - c;
        var (r, g, b) = h < 1 ? (c, x, 0f) : h < 2 ? (x, c, 0f) : h < 3 ? (0f, c, x) : h < 4 ? (0f, x, c) : h < 5 ? (x, 0f, c) : (c, 0f, x);
        return new Color(r + m, g + m, b + m, hsb.a);
    }
}
