// Stand-in for XNA 3.1: Color (in Microsoft.Xna.Framework.Graphics, as in 3.1).
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Color
    {
        public Color(byte r, byte g, byte b) : this(r, g, b, 255) { }
        public Color(byte r, byte g, byte b, byte a) : this() { R = r; G = g; B = b; A = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public Color(float r, float g, float b, float a) : this(ToByte(r), ToByte(g), ToByte(b), ToByte(a)) { }

        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public byte A { get; set; }

        public static Color Black { get { return new Color(0, 0, 0, 255); } }
        public static Color Blue { get { return new Color(0, 0, 255, 255); } }
        public static Color DarkGray { get { return new Color(169, 169, 169, 255); } }
        public static Color Gray { get { return new Color(128, 128, 128, 255); } }
        public static Color Green { get { return new Color(0, 128, 0, 255); } }
        public static Color Orange { get { return new Color(255, 165, 0, 255); } }
        public static Color Pink { get { return new Color(255, 192, 203, 255); } }
        public static Color Red { get { return new Color(255, 0, 0, 255); } }
        public static Color Violet { get { return new Color(238, 130, 238, 255); } }
        public static Color White { get { return new Color(255, 255, 255, 255); } }

        public Vector3 ToVector3() { return new Vector3(R / 255f, G / 255f, B / 255f); }
        public Vector4 ToVector4() { return new Vector4(R / 255f, G / 255f, B / 255f, A / 255f); }

        static byte ToByte(float value)
        {
            return (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255f);
        }
    }
}
