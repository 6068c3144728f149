// Stand-in for XNA 3.1: Quaternion (math, hands on to System.Numerics.Quaternion).
using System;
using System.Globalization;
using Q = System.Numerics.Quaternion;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        public float X, Y, Z, W;

        public Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
        public Quaternion(Vector3 vectorPart, float scalarPart) { X = vectorPart.X; Y = vectorPart.Y; Z = vectorPart.Z; W = scalarPart; }

        public static Quaternion Identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static explicit operator Q(Quaternion q) { return new Q(q.X, q.Y, q.Z, q.W); }
        public static explicit operator Quaternion(Q q) { return new Quaternion(q.X, q.Y, q.Z, q.W); }

        public float Length() { return ((Q)this).Length(); }
        public void Normalize() { this = (Quaternion)Q.Normalize((Q)this); }
        public static Quaternion Normalize(Quaternion q) { return (Quaternion)Q.Normalize((Q)q); }
        public static Quaternion Inverse(Quaternion q) { return (Quaternion)Q.Inverse((Q)q); }
        public static Quaternion Conjugate(Quaternion q) { return new Quaternion(-q.X, -q.Y, -q.Z, q.W); }
        public static float Dot(Quaternion a, Quaternion b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z + a.W * b.W; }
        public static Quaternion CreateFromAxisAngle(Vector3 axis, float angle) { return (Quaternion)Q.CreateFromAxisAngle((System.Numerics.Vector3)axis, angle); }
        public static Quaternion CreateFromYawPitchRoll(float yaw, float pitch, float roll) { return (Quaternion)Q.CreateFromYawPitchRoll(yaw, pitch, roll); }
        public static Quaternion CreateFromRotationMatrix(Matrix m)
        {
            return (Quaternion)Q.CreateFromRotationMatrix(new System.Numerics.Matrix4x4(m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24,
                m.M31, m.M32, m.M33, m.M34, m.M41, m.M42, m.M43, m.M44));
        }
        public static Quaternion Slerp(Quaternion a, Quaternion b, float amount) { return (Quaternion)Q.Slerp((Q)a, (Q)b, amount); }
        public static Quaternion Lerp(Quaternion a, Quaternion b, float amount) { return (Quaternion)Q.Lerp((Q)a, (Q)b, amount); }
        public static Quaternion Concatenate(Quaternion a, Quaternion b) { return b * a; }

        public static Quaternion operator *(Quaternion a, Quaternion b) { return (Quaternion)((Q)a * (Q)b); }
        public static Quaternion operator *(Quaternion a, float s) { return new Quaternion(a.X * s, a.Y * s, a.Z * s, a.W * s); }
        public static Quaternion operator +(Quaternion a, Quaternion b) { return new Quaternion(a.X + b.X, a.Y + b.Y, a.Z + b.Z, a.W + b.W); }
        public static Quaternion operator -(Quaternion a, Quaternion b) { return new Quaternion(a.X - b.X, a.Y - b.Y, a.Z - b.Z, a.W - b.W); }
        public static Quaternion operator -(Quaternion a) { return new Quaternion(-a.X, -a.Y, -a.Z, -a.W); }
        public static bool operator ==(Quaternion a, Quaternion b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z && a.W == b.W; }
        public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

        public bool Equals(Quaternion other) { return this == other; }
        public override bool Equals(object obj) { return obj is Quaternion && this == (Quaternion)obj; }
        public override int GetHashCode() { return X.GetHashCode() + Y.GetHashCode() + Z.GetHashCode() + W.GetHashCode(); }
        public override string ToString() { return string.Format(CultureInfo.CurrentCulture, "{{X:{0} Y:{1} Z:{2} W:{3}}}", X, Y, Z, W); }
    }
}
