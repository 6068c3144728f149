// Stand-in for XNA 3.1: BoundingFrustum (planes from a view * projection matrix, normals pointing out).
using System;

namespace Microsoft.Xna.Framework
{
    public class BoundingFrustum
    {
        readonly Plane[] planes = new Plane[6];   // near, far, left, right, top, bottom

        public BoundingFrustum(Matrix m)
        {
            planes[0] = new Plane(-m.M13, -m.M23, -m.M33, -m.M43);
            planes[1] = new Plane(m.M13 - m.M14, m.M23 - m.M24, m.M33 - m.M34, m.M43 - m.M44);
            planes[2] = new Plane(-m.M14 - m.M11, -m.M24 - m.M21, -m.M34 - m.M31, -m.M44 - m.M41);
            planes[3] = new Plane(m.M11 - m.M14, m.M21 - m.M24, m.M31 - m.M34, m.M41 - m.M44);
            planes[4] = new Plane(m.M12 - m.M14, m.M22 - m.M24, m.M32 - m.M34, m.M42 - m.M44);
            planes[5] = new Plane(-m.M14 - m.M12, -m.M24 - m.M22, -m.M34 - m.M32, -m.M44 - m.M42);
            for (int i = 0; i < 6; i++)
                planes[i].Normalize();
        }

        // XNA's order: near plane top-left, top-right, bottom-right, bottom-left, then the far plane likewise.
        public Vector3[] GetCorners()
        {
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < 2; i++)
            {
                Plane p = planes[i];
                corners[i * 4 + 0] = Meet(p, planes[2], planes[4]);
                corners[i * 4 + 1] = Meet(p, planes[3], planes[4]);
                corners[i * 4 + 2] = Meet(p, planes[3], planes[5]);
                corners[i * 4 + 3] = Meet(p, planes[2], planes[5]);
            }
            return corners;
        }

        static Vector3 Meet(Plane a, Plane b, Plane c)
        {
            Vector3 bc = Vector3.Cross(b.Normal, c.Normal);
            Vector3 sum = bc * -a.D + Vector3.Cross(c.Normal, a.Normal) * -b.D + Vector3.Cross(a.Normal, b.Normal) * -c.D;
            return sum / Vector3.Dot(a.Normal, bc);
        }

        public ContainmentType Contains(Vector3 point)
        {
            foreach (Plane p in planes)
                if (p.DotCoordinate(point) > 1e-5f)
                    return ContainmentType.Disjoint;
            return ContainmentType.Contains;
        }
        public ContainmentType Contains(BoundingSphere sphere) { return Contains(sphere.Intersects); }
        public ContainmentType Contains(BoundingBox box) { return Contains(box.Intersects); }

        ContainmentType Contains(Func<Plane, PlaneIntersectionType> side)
        {
            ContainmentType result = ContainmentType.Contains;
            foreach (Plane p in planes)
            {
                PlaneIntersectionType t = side(p);
                if (t == PlaneIntersectionType.Front)
                    return ContainmentType.Disjoint;
                if (t == PlaneIntersectionType.Intersecting)
                    result = ContainmentType.Intersects;
            }
            return result;
        }
    }
}
