// Stand-in for XNA 3.1: Ray. Intersects gives the distance along Direction (in its units), or null.
using System;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Ray
    {
        public Vector3 Position;
        public Vector3 Direction;

        public Ray(Vector3 position, Vector3 direction) { Position = position; Direction = direction; }

        public float? Intersects(BoundingSphere sphere)
        {
            Vector3 diff = sphere.Center - Position;
            float lengthSq = diff.LengthSquared();
            float r2 = sphere.Radius * sphere.Radius;
            if (lengthSq < r2)
                return 0f;
            float along = Vector3.Dot(Direction, diff);
            if (along < 0f)
                return null;
            float disc = lengthSq - along * along;
            if (disc > r2)
                return null;
            return along - (float)Math.Sqrt(r2 - disc);
        }

        public float? Intersects(BoundingBox box)
        {
            float tNear = 0f, tFar = float.MaxValue;
            for (int axis = 0; axis < 3; axis++)
            {
                float p = Get(Position, axis), d = Get(Direction, axis), min = Get(box.Min, axis), max = Get(box.Max, axis);
                if (Math.Abs(d) < 1e-6f)
                {
                    if (p < min || p > max)
                        return null;
                    continue;
                }
                float t1 = (min - p) / d, t2 = (max - p) / d;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tNear = Math.Max(tNear, t1);
                tFar = Math.Min(tFar, t2);
                if (tNear > tFar)
                    return null;
            }
            return tNear;
        }

        public void Intersects(ref Plane plane, out float? result)
        {
            result = null;
            float den = Vector3.Dot(plane.Normal, Direction);
            if (Math.Abs(den) < 1e-5f)
                return;
            float t = (-plane.D - Vector3.Dot(plane.Normal, Position)) / den;
            if (t >= -1e-5f)
                result = Math.Max(t, 0f);
        }

        static float Get(Vector3 v, int axis) { return axis == 0 ? v.X : (axis == 1 ? v.Y : v.Z); }
    }
}
