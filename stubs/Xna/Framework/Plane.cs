// Stand-in for XNA 3.1: Plane (Normal . p + D = 0; Front is the side the normal points to).
using System;
using System.Globalization;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Plane : IEquatable<Plane>
    {
        public Vector3 Normal;
        public float D;

        public Plane(Vector3 normal, float d) { Normal = normal; D = d; }
        public Plane(float a, float b, float c, float d) { Normal = new Vector3(a, b, c); D = d; }
        public Plane(Vector4 value) { Normal = new Vector3(value.X, value.Y, value.Z); D = value.W; }
        public Plane(Vector3 point1, Vector3 point2, Vector3 point3)
        {
            Normal = Vector3.Normalize(Vector3.Cross(point2 - point1, point3 - point1));
            D = -Vector3.Dot(Normal, point1);
        }

        public void Normalize() { float f = 1f / Normal.Length(); Normal *= f; D *= f; }
        public static Plane Normalize(Plane value) { value.Normalize(); return value; }
        public float DotCoordinate(Vector3 value) { return Vector3.Dot(Normal, value) + D; }
        public float DotNormal(Vector3 value) { return Vector3.Dot(Normal, value); }
        public float Dot(Vector4 value) { return Normal.X * value.X + Normal.Y * value.Y + Normal.Z * value.Z + D * value.W; }

        public PlaneIntersectionType Intersects(BoundingSphere sphere) { return sphere.Intersects(this); }
        public PlaneIntersectionType Intersects(BoundingBox box) { return box.Intersects(this); }

        public static bool operator ==(Plane a, Plane b) { return a.Normal == b.Normal && a.D == b.D; }
        public static bool operator !=(Plane a, Plane b) { return !(a == b); }
        public bool Equals(Plane other) { return this == other; }
        public override bool Equals(object obj) { return obj is Plane && this == (Plane)obj; }
        public override int GetHashCode() { return Normal.GetHashCode() + D.GetHashCode(); }
        public override string ToString() { return string.Format(CultureInfo.CurrentCulture, "{{Normal:{0} D:{1}}}", Normal, D); }
    }
}
