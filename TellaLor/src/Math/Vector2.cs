/*
 * A two-component float vector value type. It offers in-place methods that change the struct
 * itself (Add, Sub, Mul, Div, Normalize, Transform) and static and operator forms that return new
 * values. Equality compares components exactly and does not use Util's tolerance. Transform treats
 * the vector as a row vector times a Matrix44, taking the z component as 0 and the w component as
 * 1. Because this is a struct, calling an in-place method on a copy, such as one returned by a
 * property getter, changes only that copy.
 */
using System;

namespace TellaLor.Math
{
    public struct Vector2 : IEquatable<Vector2>
    {
        public float x;
        public float y;

        public Vector2(float inX, float inY)
        {
            x = inX;
            y = inY;
        }

        /// <summary>
        /// XORs the raw bit patterns of x and y, so swapped vectors such as (1,2) and (2,1) get the
        /// same hash.
        /// </summary>
        public override int GetHashCode()
        {
            int xsum = BitConverter.ToInt32(BitConverter.GetBytes(x), 0);
            int ysum = BitConverter.ToInt32(BitConverter.GetBytes(y), 0);
            return xsum ^ ysum;
        }

        public override bool Equals(object obj)
        {
            // Null, and any boxed object of another type, is rejected before the cast.
            if (obj == null || this.GetType() != obj.GetType()) {
                return false;
            }
            // Uses the exact comparison in operator ==.
            return this == (Vector2)obj;
        }

        public override string ToString()
        {
            // Numbers are formatted by string concatenation in the current culture; for example,
            // (1.5, 2) gives "X: 1.5, Y: 2".
            return "X: " + this.x + ", Y: " + this.y;
        }

        //---------------------------------------------------------------
        /// <summary>
        /// ベクトルの長さを返す
        /// </summary>
        //---------------------------------------------------------------
        public float Length { get { return (float)System.Math.Sqrt(x * x + y * y); } }

        //---------------------------------------------------------------
        /// <summary>
        /// ベクトルの長さの2乗を返す
        /// </summary>
        //---------------------------------------------------------------
        public float Length2 { get { return (x * x + y * y); } }

        //---------------------------------------------------------------
        /// <summary>
        /// ベクトルを正規化する
        /// </summary>
        //---------------------------------------------------------------
        public void Normalize()
        {
            // For example, (3,4) has length 5 and becomes (0.6, 0.8). A zero vector, or one whose
            // length is NaN, fails ln > 0 and becomes (0,0).
            float ln = Length;
            if (ln > 0) // ゼロでない場合は長さで割る、ゼロで割るとエラー
            {
                x /= ln;
                y /= ln;
            }
            else
            {
                x = 0;
                y = 0;
            }
        }

        //---------------------------------------------------------------
        /// <summary>
        /// ベクトルの足し算
        /// </summary>
        //---------------------------------------------------------------
        public void Add(Vector2 vec)
        {
            this.x += vec.x;
            this.y += vec.y;
        }

        //---------------------------------------------------------------
        /// <summary>
        /// ベクトルの引き算
        /// </summary>
        //---------------------------------------------------------------
        public void Sub(Vector2 vec)
        {
            this.x -= vec.x;
            this.y -= vec.y;
        }

        //---------------------------------------------------------------
        /// <summary>
        /// ベクトルのスカラー乗算
        /// </summary>
        //---------------------------------------------------------------
        public void Mul(float val)
        {
            this.x *= val;
            this.y *= val;
        }

        //---------------------------------------------------------------
        /// <summary>
        /// ベクトルのスカラー除算
        /// </summary>
        //---------------------------------------------------------------
        public void Div(float val)
        {
            // Float division does not throw: dividing by 0 gives infinities, or NaN for zero
            // components.
            this.x /= val;
            this.y /= val;
        }

        //---------------------------------------------------------------
        /// <summary>
        /// このベクトルと引数に指定したベクトルの内積
        /// </summary>
        //---------------------------------------------------------------
        public float Dot(Vector2 right)
        {
            return (x * right.x + y * right.y);
        }

        //---------------------------------------------------------------
        /// <summary>
        /// ベクトル同士の内積
        /// </summary>
        //---------------------------------------------------------------
        public static float Dot(Vector2 lhs, Vector2 rhs)
        {
            return (lhs.x * rhs.x + lhs.y * rhs.y);
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// このベクトルを、引数で指定した行列で変換した結果を返す
        /// </summary>
        //------------------------------------------------------------------------------
        public void Transform(Matrix44 matrix)
        {
            // The old x is saved because x is overwritten before y is computed; without the copy,
            // y would use the new x.
            float tmpx = x;
            float tmpy = y;
            // Row-vector convention: x' = x*m11 + y*m21 + m41. The third row is skipped because z
            // is 0, the fourth row adds the translation, and there is no division by w.
            x = tmpx * matrix.m11 + tmpy * matrix.m21 + matrix.m41;
            y = tmpx * matrix.m12 + tmpy * matrix.m22 + matrix.m42;
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// ベクトルを、行列で変換した結果を返す
        /// </summary>
        //------------------------------------------------------------------------------
        public static Vector2 Transform(Vector2 lhs, Matrix44 rhs)
        {
            // Same formula as the in-place Transform, but returns a new vector and leaves lhs
            // unchanged.
            return new Vector2(lhs.x * rhs.m11 + lhs.y * rhs.m21 + rhs.m41,
                lhs.x * rhs.m12 + lhs.y * rhs.m22 + rhs.m42);
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// 補間
        /// </summary>
        //------------------------------------------------------------------------------
        public static Vector2 Lerp(Vector2 v1, Vector2 v2, float t)
        {
            // t is not clamped: 0 gives v1, 1 gives v2, and values outside 0 to 1 extrapolate. For
            // example, (0,0) to (10,4) at t 0.5 gives (5,2).
            return new Vector2(
                v1.x + (v2.x - v1.x) * t,
                v1.y + (v2.y - v1.y) * t);
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// エルミートスプライン補間
        /// </summary>
        //------------------------------------------------------------------------------
        public static Vector2 Hermite(Vector2 v1, Vector2 m1, Vector2 v2, Vector2 m2, float t)
        {
            // Cubic Hermite basis with tangents m1 and m2. At t 0 the weights are a=1 and b=c=d=0,
            // giving v1; at t 1 they are d=1 and the rest 0, giving v2. At t 0.5 they are a=0.5,
            // b=0.125, c=-0.125, d=0.5.
            float t2 = t * t;
            float t3 = t2 * t;
            float a = 2 * t3 - 3 * t2 + 1;
            float b = t3 - 2 * t2 + t;
            float c = t3 - t2;
            float d = -2 * t3 + 3 * t2;
            return new Vector2(
                a * v1.x + b * m1.x + c * m2.x + d * v2.x,
                a * v1.y + b * m1.y + c * m2.y + d * v2.y);
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// ベクトル比較演算子オーバーロード
        /// </summary>
        //------------------------------------------------------------------------------
        public static bool operator ==(Vector2 lhs, Vector2 rhs)
        {
            // Exact float comparison: any NaN component makes == false and != true.
            return (lhs.x == rhs.x && lhs.y == rhs.y);
        }
        public static bool operator !=(Vector2 lhs, Vector2 rhs)
        {
            return (lhs.x != rhs.x || lhs.y != rhs.y);
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// ベクトル演算子オーバーロード
        /// </summary>
        //------------------------------------------------------------------------------
        public static Vector2 operator +(Vector2 lhs, Vector2 rhs)
        {
            return new Vector2(lhs.x + rhs.x, lhs.y + rhs.y);
        }

        public static Vector2 operator -(Vector2 lhs, Vector2 rhs)
        {
            return new Vector2(lhs.x - rhs.x, lhs.y - rhs.y);
        }

        public static Vector2 operator *(Vector2 lhs, float rhs)
        {
            return new Vector2(lhs.x * rhs, lhs.y * rhs);
        }

        /// <summary>
        /// Multiplying by a matrix is the same as the static Transform.
        /// </summary>
        public static Vector2 operator *(Vector2 lhs, Matrix44 rhs)
        {
            return Transform(lhs, rhs);
        }

        public static Vector2 operator /(Vector2 lhs, float rhs)
        {
            return new Vector2(lhs.x / rhs, lhs.y / rhs);
        }

        /// <summary>
        /// Typed equality with the same exact comparison as ==, so a struct argument is not boxed.
        /// </summary>
        public bool Equals(Vector2 other)
        {
            return this == other;
        }
    }
}
