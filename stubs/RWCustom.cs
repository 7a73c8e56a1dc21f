// Plain stand-in for RWCustom (the game's helper code), which can't be had here.
using System;
using UnityEngine;

namespace RWCustom
{
    public static class Custom
    {
        public static float LerpAndTick(float from, float to, float lerp, float tick) =>
            Mathf.MoveTowards(Mathf.Lerp(from, to, lerp), to, tick);

        public static string GetDisplayFont() => "DisplayFont";

        public static float LerpMap(float val, float fromA, float toA, float fromB, float toB) =>
            Mathf.Lerp(fromB, toB, Mathf.InverseLerp(fromA, toA, val));

        public static Vector3 RGB2HSL(Color c)
        {
            float max = Math.Max(c.r, Math.Max(c.g, c.b));
            float min = Math.Min(c.r, Math.Min(c.g, c.b));
            float l = (max + min) / 2f;
            float d = max - min;
            if (d <= 0f) return new Vector3(0f, 0f, l);
            float s = l > 0.5f ? d / (2f - max - min) : d / (max + min);
            float h;
            if (max == c.r) h = (c.g - c.b) / d + (c.g < c.b ? 6f : 0f);
            else if (max == c.g) h = (c.b - c.r) / d + 2f;
            else h = (c.r - c.g) / d + 4f;
            return new Vector3(h / 6f, s, l);
        }

        public static Color HSL2RGB(float h, float s, float l)
        {
            if (s <= 0f) return new Color(l, l, l);
            h -= (float)Math.Floor(h);
            float q = l < 0.5f ? l * (1f + s) : l + s - l * s;
            float p = 2f * l - q;
            return new Color(Hue2Channel(p, q, h + 1f / 3f), Hue2Channel(p, q, h), Hue2Channel(p, q, h - 1f / 3f));
        }

        private static float Hue2Channel(float p, float q, float t)
        {
            if (t < 0f) t += 1f;
            if (t > 1f) t -= 1f;
            if (t < 1f / 6f) return p + (q - p) * 6f * t;
            if (t < 0.5f) return q;
            if (t < 2f / 3f) return p + (q - p) * (2f / 3f - t) * 6f;
            return p;
        }

        public static Vector2 DirVec(Vector2 from, Vector2 to) => (to - from).normalized;

        public static Vector2 RNV()
        {
            float angle = UnityEngine.Random.value * 2f * (float)Math.PI;
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }

        public static Vector2 PerpendicularVector(Vector2 v) => new Vector2(-v.y, v.x).normalized;

        public static Vector2 ClosestPointOnLineSegment(Vector2 A, Vector2 B, Vector2 P)
        {
            Vector2 ab = B - A;
            float len2 = ab.x * ab.x + ab.y * ab.y;
            if (len2 <= 0f) return A;
            float t = Mathf.Clamp(((P.x - A.x) * ab.x + (P.y - A.y) * ab.y) / len2, 0f, 1f);
            return A + ab * t;
        }
    }

    /// <summary>
    /// Only fields and a constructor here; the game's IntVector2 also defines operators such as +
    /// and ==.
    /// </summary>
    public struct IntVector2
    {
        public int x, y;

        public IntVector2(int x, int y) { this.x = x; this.y = y; }
    }
}

public struct HSLColor
{
    public float hue, saturation, lightness;

    public HSLColor(float hue, float saturation, float lightness)
    {
        this.hue = hue;
        this.saturation = saturation;
        this.lightness = lightness;
    }

    public Color rgb => RWCustom.Custom.HSL2RGB(hue, saturation, lightness);
}
