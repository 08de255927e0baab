// Stand-in for XNA Framework 1.0's math types: only the members the game calls, computed for real
// with XNA's conventions (row vectors, right-handed), handing on to System.Numerics.
using System;
using Num = System.Numerics;

namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X, Y;
        public Vector2(float x, float y) { X = x; Y = y; }
    }

    public struct Vector3
    {
        public float X, Y, Z;
        public Vector3(float value) : this(value, value, value) { }
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        internal Vector3(Num.Vector3 v) : this(v.X, v.Y, v.Z) { }
        internal Num.Vector3 N { get { return new Num.Vector3(X, Y, Z); } }

        public static Vector3 Zero { get { return new Vector3(); } }
        public static Vector3 Forward { get { return new Vector3(0, 0, -1); } }
        public static Vector3 Backward { get { return new Vector3(0, 0, 1); } }

        public float Length() { return N.Length(); }
        // Like XNA, a zero vector normalizes to NaN components.
        public void Normalize() { this = new Vector3(Num.Vector3.Normalize(N)); }
        public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(Num.Vector3.Cross(a.N, b.N)); }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.N + b.N); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.N - b.N); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.N); }
        public static Vector3 operator *(Vector3 a, float s) { return new Vector3(a.N * s); }
        public static Vector3 operator *(float s, Vector3 a) { return new Vector3(a.N * s); }
        public static bool operator ==(Vector3 a, Vector3 b) { return a.N == b.N; }
        public static bool operator !=(Vector3 a, Vector3 b) { return a.N != b.N; }
        public override bool Equals(object obj) { return obj is Vector3 v && v == this; }
        public override int GetHashCode() { return N.GetHashCode(); }
    }

    public struct Vector4
    {
        public float X, Y, Z, W;
        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
    }

    public struct Matrix
    {
        public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

        public Matrix(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24,
            float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
        {
            M11 = m11; M12 = m12; M13 = m13; M14 = m14; M21 = m21; M22 = m22; M23 = m23; M24 = m24;
            M31 = m31; M32 = m32; M33 = m33; M34 = m34; M41 = m41; M42 = m42; M43 = m43; M44 = m44;
        }
        internal Matrix(Num.Matrix4x4 m) : this(m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24,
            m.M31, m.M32, m.M33, m.M34, m.M41, m.M42, m.M43, m.M44) { }
        internal Num.Matrix4x4 N
        {
            get { return new Num.Matrix4x4(M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44); }
        }

        public static Matrix Identity { get { return new Matrix(Num.Matrix4x4.Identity); } }
        public static Matrix CreateScale(float scale) { return new Matrix(Num.Matrix4x4.CreateScale(scale)); }
        public static Matrix CreateScale(Vector3 scales) { return new Matrix(Num.Matrix4x4.CreateScale(scales.N)); }
        public static Matrix CreateTranslation(Vector3 position) { return new Matrix(Num.Matrix4x4.CreateTranslation(position.N)); }
        public static Matrix CreateRotationX(float radians) { return new Matrix(Num.Matrix4x4.CreateRotationX(radians)); }
        public static Matrix CreateRotationY(float radians) { return new Matrix(Num.Matrix4x4.CreateRotationY(radians)); }
        public static Matrix CreateRotationZ(float radians) { return new Matrix(Num.Matrix4x4.CreateRotationZ(radians)); }
        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            return new Matrix(Num.Matrix4x4.CreateLookAt(cameraPosition.N, cameraTarget.N, cameraUpVector.N));
        }
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlane, float farPlane)
        {
            return new Matrix(Num.Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlane, farPlane));
        }
        public static Matrix Invert(Matrix matrix)
        {
            Num.Matrix4x4 inverse;
            Num.Matrix4x4.Invert(matrix.N, out inverse);
            return new Matrix(inverse);
        }
        public static Matrix Transpose(Matrix matrix) { return new Matrix(Num.Matrix4x4.Transpose(matrix.N)); }
        public static Matrix operator *(Matrix a, Matrix b) { return new Matrix(a.N * b.N); }
    }

    public static class MathHelper
    {
        public static float ToRadians(float degrees) { return degrees * (float)Math.PI / 180f; }
    }

    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;
        public BoundingSphere(Vector3 center, float radius) { Center = center; Radius = radius; }
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;
        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
    }
}

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Color
    {
        public byte R, G, B, A;
        /// <summary>
        /// Internal here, while XNA's Color has a public constructor from four bytes, so outside
        /// this code colors come only from the named properties.
        /// </summary>
        internal Color(byte r, byte g, byte b, byte a) { R = r; G = g; B = b; A = a; }
        public static Color CornflowerBlue { get { return new Color(100, 149, 237, 255); } }
        public static Color White { get { return new Color(255, 255, 255, 255); } }
    }
}
