// Stand-in for XNA 3.1: Matrix (row vectors, right-handed; same layout as System.Numerics.Matrix4x4).
using System;
using System.Runtime.CompilerServices;
using M4 = System.Numerics.Matrix4x4;
using V3 = System.Numerics.Vector3;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Matrix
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

        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            return From(M4.CreateLookAt(N(cameraPosition), N(cameraTarget), N(cameraUpVector)));
        }
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance)
        {
            return From(M4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance));
        }
        public static Matrix CreateRotationX(float radians) { return From(M4.CreateRotationX(radians)); }
        public static Matrix CreateRotationY(float radians) { return From(M4.CreateRotationY(radians)); }
        public static Matrix CreateRotationZ(float radians) { return From(M4.CreateRotationZ(radians)); }
        public static Matrix CreateScale(float scale) { return new Matrix(scale, 0, 0, 0, 0, scale, 0, 0, 0, 0, scale, 0, 0, 0, 0, 1); }
        public static Matrix CreateTranslation(Vector3 position) { return new Matrix(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, position.X, position.Y, position.Z, 1); }
        public static void CreateTranslation(ref Vector3 position, out Matrix result) { result = CreateTranslation(position); }

        public static void Multiply(ref Matrix a, ref Matrix b, out Matrix result) { result = From(N(a) * N(b)); }

        public static Matrix operator *(Matrix a, Matrix b) { return From(N(a) * N(b)); }
    }
}
