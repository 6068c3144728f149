// Stand-in for XNA 3.1: Vector4 (math, real behaviour).
using System;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Vector4
    {
        public float X, Y, Z, W;

        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }

        public static Vector4 One { get { return new Vector4(1f, 1f, 1f, 1f); } }

        public static Vector4 operator *(Vector4 v, float s) { return new Vector4(v.X * s, v.Y * s, v.Z * s, v.W * s); }
    }
}
