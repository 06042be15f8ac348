// Stand-in for Managed DirectX (Microsoft.DirectX), which these machines can't run:
// vectors and matrices with real arithmetic, read by the game logic.
using System;

namespace Microsoft.DirectX
{
    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        // Laenge 0 bleibt 0
        public void Normalize()
        {
            float length = (float)Math.Sqrt(X * X + Y * Y + Z * Z);
            if (length > 0)
            {
                X /= length;
                Y /= length;
                Z /= length;
            }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static Vector3 operator -(Vector3 a)
        {
            return new Vector3(-a.X, -a.Y, -a.Z);
        }

        public static Vector3 operator *(Vector3 a, float f)
        {
            return new Vector3(a.X * f, a.Y * f, a.Z * f);
        }
    }

    /// <summary>
    /// Row-vector convention as in Direct3D: a point is transformed as v * M, translation in row 4.
    /// </summary>
    public struct Matrix
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        static Matrix Rows(float[] m)
        {
            Matrix r = new Matrix();
            r.M11 = m[0]; r.M12 = m[1]; r.M13 = m[2]; r.M14 = m[3];
            r.M21 = m[4]; r.M22 = m[5]; r.M23 = m[6]; r.M24 = m[7];
            r.M31 = m[8]; r.M32 = m[9]; r.M33 = m[10]; r.M34 = m[11];
            r.M41 = m[12]; r.M42 = m[13]; r.M43 = m[14]; r.M44 = m[15];
            return r;
        }

        float[] ToArray()
        {
            return new float[] { M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44 };
        }

        public static Matrix Scaling(float x, float y, float z)
        {
            return Rows(new float[] { x, 0, 0, 0, 0, y, 0, 0, 0, 0, z, 0, 0, 0, 0, 1 });
        }

        public static Matrix Translation(float x, float y, float z)
        {
            return Rows(new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, x, y, z, 1 });
        }

        public static Matrix RotationX(float angle)
        {
            float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
            return Rows(new float[] { 1, 0, 0, 0, 0, c, s, 0, 0, -s, c, 0, 0, 0, 0, 1 });
        }

        public static Matrix RotationY(float angle)
        {
            float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
            return Rows(new float[] { c, 0, -s, 0, 0, 1, 0, 0, s, 0, c, 0, 0, 0, 0, 1 });
        }

        public static Matrix PerspectiveFovLH(float fieldOfViewY, float aspectRatio, float znearPlane, float zfarPlane)
        {
            float yScale = 1 / (float)Math.Tan(fieldOfViewY / 2);
            float xScale = yScale / aspectRatio;
            float q = zfarPlane / (zfarPlane - znearPlane);
            return Rows(new float[] { xScale, 0, 0, 0, 0, yScale, 0, 0, 0, 0, q, 1, 0, 0, -znearPlane * q, 0 });
        }

        public static Matrix LookAtLH(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            Vector3 zAxis = cameraTarget - cameraPosition;
            zAxis.Normalize();
            Vector3 xAxis = Cross(cameraUpVector, zAxis);
            xAxis.Normalize();
            Vector3 yAxis = Cross(zAxis, xAxis);
            return Rows(new float[] { xAxis.X, yAxis.X, zAxis.X, 0, xAxis.Y, yAxis.Y, zAxis.Y, 0, xAxis.Z, yAxis.Z, zAxis.Z, 0,
                -Dot(xAxis, cameraPosition), -Dot(yAxis, cameraPosition), -Dot(zAxis, cameraPosition), 1 });
        }

        public static Matrix operator *(Matrix left, Matrix right)
        {
            float[] a = left.ToArray(), b = right.ToArray(), r = new float[16];
            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        r[row * 4 + col] += a[row * 4 + k] * b[k * 4 + col];
                    }
                }
            }
            return Rows(r);
        }

        static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        static float Dot(Vector3 a, Vector3 b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }
    }

    /// <summary>
    /// What a locked vertex buffer hands out: here the vertex positions themselves.
    /// </summary>
    public class GraphicsStream
    {
        /// <summary>
        /// The real GraphicsStream is a Stream over the locked bytes, but this one holds the very
        /// positions array of the mesh, not a copy, and Geometry.ComputeBoundingSphere indexes it
        /// directly.
        /// </summary>
        internal Vector3[] Positions;

        internal GraphicsStream(Vector3[] positions)
        {
            Positions = positions;
        }
    }
}
