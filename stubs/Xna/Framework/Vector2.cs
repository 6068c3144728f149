// Stand-in for XNA 3.1: Vector2 (math, real behaviour).
using System;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Vector2
    {
        public float X, Y;

        public Vector2(float x, float y) { X = x; Y = y; }
        public Vector2(float value) { X = Y = value; }

        public static Vector2 Zero { get { return new Vector2(); } }

        public float Length() { return (float)Math.Sqrt(X * X + Y * Y); }
        public void Normalize() { float f = 1f / Length(); X *= f; Y *= f; }

        public static Vector2 Normalize(Vector2 v) { v.Normalize(); return v; }
        public static float Dot(Vector2 a, Vector2 b) { return a.X * b.X + a.Y * b.Y; }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 v) { return new Vector2(-v.X, -v.Y); }
        public static Vector2 operator *(Vector2 v, float s) { return new Vector2(v.X * s, v.Y * s); }
    }
}
