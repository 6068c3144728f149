// Stand-in for XNA 3.1: BoundingSphere.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct BoundingSphere : IEquatable<BoundingSphere>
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
        public static void CreateMerged(ref BoundingSphere original, ref BoundingSphere additional, out BoundingSphere result)
        {
            result = CreateMerged(original, additional);
        }

        public static BoundingSphere CreateFromBoundingBox(BoundingBox box)
        {
            Vector3 center = (box.Min + box.Max) * 0.5f;
            return new BoundingSphere(center, Vector3.Distance(center, box.Max));
        }

        // Centre of the points' box, radius to the farthest point.
        public static BoundingSphere CreateFromPoints(IEnumerable<Vector3> points)
        {
            BoundingBox box = BoundingBox.CreateFromPoints(points);
            Vector3 center = (box.Min + box.Max) * 0.5f;
            float r2 = 0f;
            foreach (Vector3 p in points)
                r2 = Math.Max(r2, Vector3.DistanceSquared(center, p));
            return new BoundingSphere(center, (float)Math.Sqrt(r2));
        }

        public BoundingSphere Transform(Matrix matrix)
        {
            float s = Math.Max(matrix.M11 * matrix.M11 + matrix.M12 * matrix.M12 + matrix.M13 * matrix.M13,
                      Math.Max(matrix.M21 * matrix.M21 + matrix.M22 * matrix.M22 + matrix.M23 * matrix.M23,
                               matrix.M31 * matrix.M31 + matrix.M32 * matrix.M32 + matrix.M33 * matrix.M33));
            return new BoundingSphere(Vector3.Transform(Center, matrix), Radius * (float)Math.Sqrt(s));
        }
        public void Transform(ref Matrix matrix, out BoundingSphere result) { result = Transform(matrix); }

        public ContainmentType Contains(Vector3 point)
        {
            return Vector3.DistanceSquared(point, Center) < Radius * Radius ? ContainmentType.Contains : ContainmentType.Disjoint;
        }
        public ContainmentType Contains(BoundingSphere sphere)
        {
            float d = Vector3.Distance(Center, sphere.Center);
            if (d > Radius + sphere.Radius)
                return ContainmentType.Disjoint;
            return d <= Radius - sphere.Radius ? ContainmentType.Contains : ContainmentType.Intersects;
        }
        public ContainmentType Contains(BoundingBox box)
        {
            if (!box.Intersects(this))
                return ContainmentType.Disjoint;
            float r2 = Radius * Radius;
            foreach (Vector3 corner in box.GetCorners())
                if (Vector3.DistanceSquared(corner, Center) > r2)
                    return ContainmentType.Intersects;
            return ContainmentType.Contains;
        }
        public void Contains(ref Vector3 point, out ContainmentType result) { result = Contains(point); }
        public void Contains(ref BoundingSphere sphere, out ContainmentType result) { result = Contains(sphere); }
        public void Contains(ref BoundingBox box, out ContainmentType result) { result = Contains(box); }

        public bool Intersects(BoundingSphere sphere)
        {
            float r = Radius + sphere.Radius;
            return Vector3.DistanceSquared(Center, sphere.Center) <= r * r;
        }
        public bool Intersects(BoundingBox box) { return box.Intersects(this); }
        public float? Intersects(Ray ray) { return ray.Intersects(this); }
        public PlaneIntersectionType Intersects(Plane plane)
        {
            float d = Vector3.Dot(plane.Normal, Center) + plane.D;
            if (d > Radius)
                return PlaneIntersectionType.Front;
            return d < -Radius ? PlaneIntersectionType.Back : PlaneIntersectionType.Intersecting;
        }
        public void Intersects(ref BoundingSphere sphere, out bool result) { result = Intersects(sphere); }
        public void Intersects(ref BoundingBox box, out bool result) { result = Intersects(box); }
        public void Intersects(ref Ray ray, out float? result) { result = ray.Intersects(this); }
        public void Intersects(ref Plane plane, out PlaneIntersectionType result) { result = Intersects(plane); }

        public static bool operator ==(BoundingSphere a, BoundingSphere b) { return a.Center == b.Center && a.Radius == b.Radius; }
        public static bool operator !=(BoundingSphere a, BoundingSphere b) { return !(a == b); }
        public bool Equals(BoundingSphere other) { return this == other; }
        public override bool Equals(object obj) { return obj is BoundingSphere && this == (BoundingSphere)obj; }
        public override int GetHashCode() { return Center.GetHashCode() + Radius.GetHashCode(); }
        public override string ToString() { return string.Format(CultureInfo.CurrentCulture, "{{Center:{0} Radius:{1}}}", Center, Radius); }
    }
}
