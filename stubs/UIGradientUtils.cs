// Stand-in for the UIGradientUtils helper: maps a point of a rect into the gradient's own frame,
// turned to the gradient's direction, where y runs from 0 to 1 across the rect.
using System;
using UnityEngine;

public static class UIGradientUtils
{
    public struct Matrix2x3
    {
        public float m00, m01, m02, m10, m11, m12;
        public static Vector2 operator *(Matrix2x3 m, Vector2 v) => new Vector2(m.m00 * v.x + m.m01 * v.y + m.m02, m.m10 * v.x + m.m11 * v.y + m.m12);
    }

    /// <summary>Corners of a glyph quad in the order of its vertices: top-left, top-right, bottom-right, bottom-left.</summary>
    public static readonly Vector2[] VerticePositions = { new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 0) };

    public static Vector2 RotationDir(float angle) => new Vector2(MathF.Cos(angle * Mathf.Deg2Rad), MathF.Sin(angle * Mathf.Deg2Rad));

    /// <summary>local = R * ((p - rect.min) / rect.size - 0.5) + 0.5, R turning dir onto the x axis.</summary>
    public static Matrix2x3 LocalPositionMatrix(Rect rect, Vector2 dir)
    {
        float c = dir.x, s = dir.y, sx = 1 / rect.width, sy = 1 / rect.height;
        float ux = rect.x * sx + 0.5f, uy = rect.y * sy + 0.5f;
        return new Matrix2x3
        {
            m00 = c * sx, m01 = s * sy, m02 = 0.5f - (c * ux + s * uy),
            m10 = -s * sx, m11 = c * sy, m12 = 0.5f - (-s * ux + c * uy),
        };
    }
}
