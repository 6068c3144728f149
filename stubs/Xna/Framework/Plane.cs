// Stand-in for XNA 3.1: Plane (Normal . p + D = 0; Front is the side the normal points to).
using System;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Plane
    {
        public Vector3 Normal;
        public float D;

        public Plane(Vector3 normal, float d) { Normal = normal; D = d; }
        public Plane(float a, float b, float c, float d) { Normal = new Vector3(a, b, c); D = d; }
        public Plane(Vector3 point1, Vector3 point2, Vector3 point3)
        {
            Normal = Vector3.Normalize(Vector3.Cross(point2 - point1, point3 - point1));
            D = -Vector3.Dot(Normal, point1);
        }

        public void Normalize() { float f = 1f / Normal.Length(); Normal *= f; D *= f; }
        public float DotCoordinate(Vector3 value) { return Vector3.Dot(Normal, value) + D; }
    }
}
