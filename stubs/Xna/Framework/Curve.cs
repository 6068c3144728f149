// Stand-in for XNA 3.1: Curve, CurveKey, CurveKeyCollection, CurveLoopType, CurveContinuity.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    public enum CurveLoopType
    {
        Constant,
        Cycle,
        CycleOffset,
        Oscillate,
        Linear,
    }

    public enum CurveContinuity
    {
        Smooth,
        Step,
    }

    // Tangents are in value units per segment (Hermite over the segment's 0..1 parameter), as in XNA.
    [Serializable]
    public sealed class CurveKey
    {
        public CurveKey(float position, float value) : this(position, value, 0f, 0f, CurveContinuity.Smooth) { }
        public CurveKey(float position, float value, float tangentIn, float tangentOut, CurveContinuity continuity)
        {
            Position = position;
            Value = value;
            TangentIn = tangentIn;
            TangentOut = tangentOut;
            Continuity = continuity;
        }

        public float Position { get; }
        /// <summary>
        /// Value, TangentIn, TangentOut and Continuity have no setters in this stub, whereas XNA
        /// lets them be changed after a key is made, so here a key is fixed once constructed.
        /// </summary>
        public float Value { get; }
        public float TangentIn { get; }
        public float TangentOut { get; }
        public CurveContinuity Continuity { get; }
    }

    // Kept sorted by Position; a key added at an existing position goes after the keys already there.
    [Serializable]
    public class CurveKeyCollection
    {
        readonly List<CurveKey> keys = new List<CurveKey>();

        public CurveKey this[int index] { get { return keys[index]; } }
        public int Count { get { return keys.Count; } }

        /// <summary>
        /// Add and Clear are the only ways to change the keys here; XNA's collection also has
        /// Remove and RemoveAt.
        /// </summary>
        public void Add(CurveKey item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            int i = keys.Count;
            while (i > 0 && keys[i - 1].Position > item.Position)
                i--;
            keys.Insert(i, item);
        }
        public void Clear() { keys.Clear(); }
    }

    [Serializable]
    public class Curve
    {
        readonly CurveKeyCollection keys = new CurveKeyCollection();

        public CurveKeyCollection Keys { get { return keys; } }
        public CurveLoopType PreLoop { get; set; }
        public CurveLoopType PostLoop { get; set; }

        public float Evaluate(float position)
        {
            int n = keys.Count;
            if (n == 0)
                return 0f;
            CurveKey first = keys[0], last = keys[n - 1];
            if (n == 1)
                return first.Value;
            CurveLoopType loop;
            if (position < first.Position)
            {
                loop = PreLoop;
                if (loop == CurveLoopType.Constant)
                    return first.Value;
                if (loop == CurveLoopType.Linear)
                    return first.Value - first.TangentIn * (first.Position - position);
            }
            else if (position > last.Position)
            {
                loop = PostLoop;
                if (loop == CurveLoopType.Constant)
                    return last.Value;
                if (loop == CurveLoopType.Linear)
                    return last.Value + last.TangentOut * (position - last.Position);
            }
            else
                return Interpolate(position);

            float period = last.Position - first.Position;
            if (period <= 0f)
                return first.Value;
            double cycle = Math.Floor((position - first.Position) / period);
            float local = position - (float)(cycle * period);
            if (local < first.Position) local = first.Position;
            if (local > last.Position) local = last.Position;
            if (loop == CurveLoopType.Oscillate && Math.Abs(cycle % 2.0) == 1.0)
                local = first.Position + last.Position - local;
            float offset = loop == CurveLoopType.CycleOffset ? (float)cycle * (last.Value - first.Value) : 0f;
            return Interpolate(local) + offset;
        }

        // position lies within [first.Position, last.Position].
        float Interpolate(float position)
        {
            int i = 0;
            while (i < keys.Count - 2 && keys[i + 1].Position < position)
                i++;
            CurveKey k0 = keys[i], k1 = keys[i + 1];
            if (k0.Continuity == CurveContinuity.Step)
                return position >= k1.Position ? k1.Value : k0.Value;
            float span = k1.Position - k0.Position;
            if (span <= 0f)
                return k1.Value;
            float t = (position - k0.Position) / span, t2 = t * t, t3 = t2 * t;
            return k0.Value * (2f * t3 - 3f * t2 + 1f) + k0.TangentOut * (t3 - 2f * t2 + t)
                 + k1.Value * (3f * t2 - 2f * t3) + k1.TangentIn * (t3 - t2);
        }
    }
}
