// Stand-in for XNA 3.1: BoundingSphere.
using System;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius) { Center = center; Radius = radius; }

        public static BoundingSphere CreateMerged(BoundingSphere original, BoundingSphere additional)
        {
            Vector3 diff = additional.Center - original.Center;
            float len = diff.Length();
            if (original.Radius - additional.Radius >= len)
                return original;
            if (additional.Radius - original.Radius >= len)
                return additional;
            Vector3 dir = diff / len;
            float radius = (len + original.Radius + additional.Radius) * 0.5f;
            return new BoundingSphere(original.Center + dir * (radius - original.Radius), radius);
        }

        public void Transform(ref Matrix matrix, out BoundingSphere result)
        {
            float s = Math.Max(matrix.M11 * matrix.M11 + matrix.M12 * matrix.M12 + matrix.M13 * matrix.M13,
                      Math.Max(matrix.M21 * matrix.M21 + matrix.M22 * matrix.M22 + matrix.M23 * matrix.M23,
                               matrix.M31 * matrix.M31 + matrix.M32 * matrix.M32 + matrix.M33 * matrix.M33));
            result = new BoundingSphere(Vector3.Transform(Center, matrix), Radius * (float)Math.Sqrt(s));
        }

        public void Contains(ref Vector3 point, out ContainmentType result)
        {
            result = Vector3.DistanceSquared(point, Center) < Radius * Radius ? ContainmentType.Contains : ContainmentType.Disjoint;
        }
        public void Contains(ref BoundingSphere sphere, out ContainmentType result)
        {
            float d = Vector3.Distance(Center, sphere.Center);
            if (d > Radius + sphere.Radius)
                result = ContainmentType.Disjoint;
            else
                result = d <= Radius - sphere.Radius ? ContainmentType.Contains : ContainmentType.Intersects;
        }
        public void Contains(ref BoundingBox box, out ContainmentType result)
        {
            result = ContainmentType.Contains;
            if (!box.Intersects(this))
                result = ContainmentType.Disjoint;
            else
                foreach (Vector3 corner in box.GetCorners())
                    if (Vector3.DistanceSquared(corner, Center) > Radius * Radius)
                        result = ContainmentType.Intersects;
        }

        public bool Intersects(BoundingSphere sphere)
        {
            float r = Radius + sphere.Radius;
            return Vector3.DistanceSquared(Center, sphere.Center) <= r * r;
        }
        public float? Intersects(Ray ray) { return ray.Intersects(this); }
        public PlaneIntersectionType Intersects(Plane plane)
        {
            float d = Vector3.Dot(plane.Normal, Center) + plane.D;
            if (d > Radius)
                return PlaneIntersectionType.Front;
            return d < -Radius ? PlaneIntersectionType.Back : PlaneIntersectionType.Intersecting;
        }
    }
}
