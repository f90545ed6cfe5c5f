/*
 * Provides static float helpers: comparison within a tolerance, determinants by cofactor
 * expansion, and conversion between degrees and radians. The only shared state is the process-wide
 * tolerance. The two-argument Equals reads it on every call, so changing FloatTolerance affects
 * every such caller at once.
 */
using System;
using System.Threading;


namespace TellaLor.Math
{
    //------------------------------------------------------------------------------
    /// <summary>
    /// ユーティリティクラス
    /// </summary>
    //------------------------------------------------------------------------------
    public static class Util
    {
        //------------------------------------------------------------------------------
        /// <summary>
        /// 許容誤差
        /// </summary>
        //------------------------------------------------------------------------------
        public static float FloatTolerance
        {
            get { return floatTolerance; }
            // Interlocked.Exchange makes the write atomic; reads stay plain field reads.
            set { Interlocked.Exchange(ref floatTolerance, value); }
        }
        /// <summary>
        /// Default tolerance of 1e-6, used by the two-argument Equals.
        /// </summary>
        private static float floatTolerance = 0.000001f; 
        /// <summary>
        /// The constant is computed in double and then cast to float once.
        /// </summary>
        private static readonly float RadToDeg = (float)(180.0/System.Math.PI);
        private static readonly float DegToRad = (float)(System.Math.PI/180.0);

        //------------------------------------------------------------------------------
        /// <summary>
        /// 比較演算
        /// </summary>
        //------------------------------------------------------------------------------
        public static bool Equals(float lhs, float rhs)
        {
            // Both differences must be strictly below the tolerance. For example, 1.0 and
            // 1.0000005 differ by about 5e-7 and count as equal, while a difference exactly equal
            // to the tolerance does not. With tolerance 0, even identical values are unequal, and
            // a NaN on either side is never equal.
            return (((lhs - rhs) < FloatTolerance) &&
                ((rhs - lhs) < FloatTolerance));
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// 比較演算
        /// </summary>
        //------------------------------------------------------------------------------
        public static bool Equals(float lhs, float rhs, float tolerance)
        {
            // Same rule with the caller's tolerance; a tolerance of zero or less never returns
            // true.
            return (((lhs - rhs) < tolerance) &&
                ((rhs - lhs) < tolerance));
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// 二行二列の行列式の計算
        /// </summary>
        //------------------------------------------------------------------------------
        public static float Det2x2(float m11, float m12,
                                  float m21, float m22)
        {
            // For example, Det2x2(1, 2, 3, 4) = 1*4 - 2*3 = -2.
            return (m11 * m22 - m12 * m21);
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// 三行三列の行列式の計算
        /// </summary>
        //------------------------------------------------------------------------------
        public static float Det3x3(float m11, float m12, float m13,
                                  float m21, float m22, float m23,
                                  float m31, float m32, float m33)
        {
            // Expands along the first column with signs + - +. Each 2x2 minor drops that element's
            // row and column 1; for m21, the minor is rows 1 and 3, columns 2 and 3.
            return (m11 * Det2x2(m22, m23, m32, m33)
                - m21 * Det2x2(m12, m13, m32, m33)
                + m31 * Det2x2(m12, m13, m22, m23));
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// 四行四列の行列式の計算
        /// </summary>
        //------------------------------------------------------------------------------
        public static float Det4x4(float m11, float m12, float m13, float m14,
                                  float m21, float m22, float m23, float m24,
                                  float m31, float m32, float m33, float m34,
                                  float m41, float m42, float m43, float m44)
        {
            // Same expansion along the first column, using four 3x3 minors with signs + - + -.
            return (m11 * Det3x3(m22, m23, m24, m32, m33, m34, m42, m43, m44)
                - m21 * Det3x3(m12, m13, m14, m32, m33, m34, m42, m43, m44)
                + m31 * Det3x3(m12, m13, m14, m22, m23, m24, m42, m43, m44)
                - m41 * Det3x3(m12, m13, m14, m22, m23, m24, m32, m33, m34));
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// ラジアンを度に変換する
        /// </summary>
        //------------------------------------------------------------------------------
        public static float RadToDegree(float rad)
        {
            // For example, PI radians gives about 180, within float rounding.
            return rad * RadToDeg;
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// 度をラジアンに変換する
        /// </summary>
        //------------------------------------------------------------------------------
        public static float DegreeToRad(float deg)
        {
            // For example, 90 degrees gives about 1.5708.
            return deg * DegToRad;
        }
    }
}
