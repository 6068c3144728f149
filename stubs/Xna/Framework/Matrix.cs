// Stand-in for XNA 3.1: Matrix (row vectors, right-handed; same layout as System.Numerics.Matrix4x4).
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using M4 = System.Numerics.Matrix4x4;
using V3 = System.Numerics.Vector3;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Matrix : IEquatable<Matrix>
    {
        public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

        public Matrix(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24,
                      float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
        {
            M11 = m11; M12 = m12; M13 = m13; M14 = m14; M21 = m21; M22 = m22; M23 = m23; M24 = m24;
            M31 = m31; M32 = m32; M33 = m33; M34 = m34; M41 = m41; M42 = m42; M43 = m43; M44 = m44;
        }

        static Matrix From(M4 m) { return Unsafe.As<M4, Matrix>(ref m); }
        static M4 N(Matrix m) { return Unsafe.As<Matrix, M4>(ref m); }
        static V3 N(Vector3 v) { return new V3(v.X, v.Y, v.Z); }

        public static Matrix Identity { get { return new Matrix(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1); } }

        public Vector3 Right { get { return new Vector3(M11, M12, M13); } set { M11 = value.X; M12 = value.Y; M13 = value.Z; } }
        public Vector3 Left { get { return -Right; } set { Right = -value; } }
        public Vector3 Up { get { return new Vector3(M21, M22, M23); } set { M21 = value.X; M22 = value.Y; M23 = value.Z; } }
        public Vector3 Down { get { return -Up; } set { Up = -value; } }
        public Vector3 Backward { get { return new Vector3(M31, M32, M33); } set { M31 = value.X; M32 = value.Y; M33 = value.Z; } }
        public Vector3 Forward { get { return -Backward; } set { Backward = -value; } }
        public Vector3 Translation { get { return new Vector3(M41, M42, M43); } set { M41 = value.X; M42 = value.Y; M43 = value.Z; } }

        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            return From(M4.CreateLookAt(N(cameraPosition), N(cameraTarget), N(cameraUpVector)));
        }
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance)
        {
            return From(M4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance));
        }
        public static Matrix CreateOrthographic(float width, float height, float zNearPlane, float zFarPlane)
        {
            return From(M4.CreateOrthographic(width, height, zNearPlane, zFarPlane));
        }
        public static Matrix CreateOrthographicOffCenter(float left, float right, float bottom, float top, float zNearPlane, float zFarPlane)
        {
            return From(M4.CreateOrthographicOffCenter(left, right, bottom, top, zNearPlane, zFarPlane));
        }
        public static Matrix CreateWorld(Vector3 position, Vector3 forward, Vector3 up)
        {
            return From(M4.CreateWorld(N(position), N(forward), N(up)));
        }
        public static Matrix CreateRotationX(float radians) { return From(M4.CreateRotationX(radians)); }
        public static Matrix CreateRotationY(float radians) { return From(M4.CreateRotationY(radians)); }
        public static Matrix CreateRotationZ(float radians) { return From(M4.CreateRotationZ(radians)); }
        public static Matrix CreateFromAxisAngle(Vector3 axis, float angle) { return From(M4.CreateFromAxisAngle(N(axis), angle)); }
        public static Matrix CreateFromYawPitchRoll(float yaw, float pitch, float roll) { return From(M4.CreateFromYawPitchRoll(yaw, pitch, roll)); }
        public static Matrix CreateFromQuaternion(Quaternion quaternion) { return From(M4.CreateFromQuaternion((System.Numerics.Quaternion)quaternion)); }
        public static Matrix CreateScale(float scale) { return CreateScale(scale, scale, scale); }
        public static Matrix CreateScale(float x, float y, float z) { return new Matrix(x, 0, 0, 0, 0, y, 0, 0, 0, 0, z, 0, 0, 0, 0, 1); }
        public static Matrix CreateScale(Vector3 scales) { return CreateScale(scales.X, scales.Y, scales.Z); }
        public static Matrix CreateTranslation(float x, float y, float z) { return new Matrix(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, x, y, z, 1); }
        public static Matrix CreateTranslation(Vector3 position) { return CreateTranslation(position.X, position.Y, position.Z); }
        public static void CreateTranslation(ref Vector3 position, out Matrix result) { result = CreateTranslation(position.X, position.Y, position.Z); }

        public static Matrix Invert(Matrix matrix) { M4 r; M4.Invert(N(matrix), out r); return From(r); }
        public static void Invert(ref Matrix matrix, out Matrix result) { result = Invert(matrix); }
        public static Matrix Transpose(Matrix matrix) { return From(M4.Transpose(N(matrix))); }
        public static Matrix Multiply(Matrix a, Matrix b) { return From(N(a) * N(b)); }
        public static void Multiply(ref Matrix a, ref Matrix b, out Matrix result) { result = From(N(a) * N(b)); }
        public float Determinant() { return N(this).GetDeterminant(); }

        public static Matrix operator *(Matrix a, Matrix b) { return From(N(a) * N(b)); }
        public static Matrix operator *(Matrix a, float s) { return From(N(a) * s); }
        public static Matrix operator +(Matrix a, Matrix b) { return From(N(a) + N(b)); }
        public static Matrix operator -(Matrix a, Matrix b) { return From(N(a) - N(b)); }
        public static Matrix operator -(Matrix a) { return From(-N(a)); }
        public static bool operator ==(Matrix a, Matrix b) { return N(a) == N(b); }
        public static bool operator !=(Matrix a, Matrix b) { return N(a) != N(b); }

        public bool Equals(Matrix other) { return this == other; }
        public override bool Equals(object obj) { return obj is Matrix && this == (Matrix)obj; }
        public override int GetHashCode() { return N(this).GetHashCode(); }
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{{ {{M11:{0} M12:{1} M13:{2} M14:{3}}} {{M21:{4} M22:{5} M23:{6} M24:{7}}} {{M31:{8} M32:{9} M33:{10} M34:{11}}} {{M41:{12} M42:{13} M43:{14} M44:{15}}} }}",
                M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44);
        }
    }
}
