/*
 * A mutable three-float vector with exact value equality. Equals, IEquatable.Equals and != all
 * route to ==, which compares the floats with no tolerance, and GetHashCode combines their bit
 * patterns. Transform changes the vector in place, while the operators and Hermite return new
 * vectors.
 */
using System;

namespace TellaLor.Math
{
    public struct Vector3 : IEquatable<Vector3>
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float inX, float inY, float inZ)
        {
            x = inX;
            y = inY;
            z = inZ;
        }

        public override int GetHashCode()
        {
            // Each float's bits are read as an int and the three are XORed, so equal parts cancel:
            // (1, 1, 0) and (2, 2, 0) both hash to 0.
            int xsum = BitConverter.ToInt32(BitConverter.GetBytes(x), 0);
            int ysum = BitConverter.ToInt32(BitConverter.GetBytes(y), 0);
            int zsum = BitConverter.ToInt32(BitConverter.GetBytes(z), 0);
            return xsum ^ ysum ^ zsum;
        }

        public override bool Equals(object obj)
        {
            // Because of the exact type check, a boxed Vector3 only equals another boxed Vector3.
            if (obj == null || this.GetType() != obj.GetType()) {
                return false;
            }
            return this == (Vector3)obj;
        }

        public override string ToString()
        {
            return "X: " + this.x + ", Y: " + this.y + ", Z: " + this.z;
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// このベクトルを、引数で指定した行列で変換した結果を返す
        /// </summary>
        //------------------------------------------------------------------------------
        public void Transform(Matrix44 matrix)
        {
            // The vector is the row vector (x, y, z, 1), so translation comes from m41 to m43.
            float tmpx = x;
            // The old values are copied first because x is overwritten before y and z are
            // computed. w counts as 1 and the matrix's fourth column is never read. As a struct, a
            // Vector3 read from a property or List indexer is a copy, so transforming it leaves
            // the source unchanged.
            float tmpy = y;
            float tmpz = z;
            x = tmpx * matrix.m11 + tmpy * matrix.m21 + tmpz * matrix.m31 + matrix.m41;
            y = tmpx * matrix.m12 + tmpy * matrix.m22 + tmpz * matrix.m32 + matrix.m42;
            z = tmpx * matrix.m13 + tmpy * matrix.m23 + tmpz * matrix.m33 + matrix.m43;
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// エルミートスプライン補間
        /// </summary>
        //------------------------------------------------------------------------------
        public static Vector3 Hermite(Vector3 v1, Vector3 m1, Vector3 v2, Vector3 m2, float t)
        {
            // The same cubic Hermite basis as Vector2.Hermite.
            float t2 = t * t;
            float t3 = t2 * t;
            // At t = 0 only a is 1, and at t = 1 only d is 1, so the curve passes through v1 and
            // v2. At t = 0.5 the weights are a 0.5, b 0.125, c -0.125 and d 0.5.
            float a = 2 * t3 - 3 * t2 + 1;
            float b = t3 - 2 * t2 + t;
            float c = t3 - t2;
            float d = -2 * t3 + 3 * t2;
            return v1 * a + m1 * b + m2 * c + v2 * d;
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// ベクトル比較演算子オーバーロード
        /// </summary>
        //------------------------------------------------------------------------------
        public static bool operator ==(Vector3 lhs, Vector3 rhs)
        {
            return (lhs.x == rhs.x && lhs.y == rhs.y && lhs.z == rhs.z);
        }
        public static bool operator !=(Vector3 lhs, Vector3 rhs)
        {
            return !(lhs == rhs);
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// ベクトル演算子オーバーロード
        /// </summary>
        //------------------------------------------------------------------------------
        public static Vector3 operator +(Vector3 lhs, Vector3 rhs)
        {
            return new Vector3(lhs.x + rhs.x, lhs.y + rhs.y, lhs.z + rhs.z);
        }

        public static Vector3 operator -(Vector3 lhs, Vector3 rhs)
        {
            return new Vector3(lhs.x - rhs.x, lhs.y - rhs.y, lhs.z - rhs.z);
        }

        /// <summary>
        /// Only vector times float is defined, so the scalar must be written on the right.
        /// </summary>
        public static Vector3 operator *(Vector3 lhs, float rhs)
        {
            return new Vector3(lhs.x * rhs, lhs.y * rhs, lhs.z * rhs);
        }

        public bool Equals(Vector3 other)
        {
            return this == other;
        }
    }
}
