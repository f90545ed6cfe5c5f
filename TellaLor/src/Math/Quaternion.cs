/*
 * Stores rotations as four floats and supplies squad interpolation between keyframe rotations. A
 * caller runs SetupSquad on four consecutive keys to get the inner control points a and b of the
 * segment from q1 to q2. It then calls Squad with q1, q2, a, b and t for each in-between value. No
 * method normalises its result, so lengths carry through, and ToMatrix44 converts to a row-vector
 * rotation matrix.
 */
namespace TellaLor.Math
{
    /// <summary>
    /// A rotation quaternion (x, y, z vector part, w scalar part). Products are Hamilton products.
    /// </summary>
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        private Quaternion(float inX, float inY, float inZ, float inW)
        {
            x = inX;
            y = inY;
            z = inZ;
            w = inW;
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// 回転行列（行ベクトル用）に変換する
        /// </summary>
        //------------------------------------------------------------------------------
        public Matrix44 ToMatrix44()
        {
            // The plain formula, so the all-zero quaternion gives the identity matrix.
            Matrix44 m = new Matrix44();
            // Assumes unit length, since nothing divides by the norm. For example, 90° about z,
            // (0, 0, 0.7071, 0.7071), gives m11 = 0, m12 = 1, m21 = -1, m22 = 0, so the row (1, 0,
            // 0) maps to (0, 1, 0).
            m.m11 = 1 - 2 * (y * y + z * z);
            m.m12 = 2 * (x * y + z * w);
            m.m13 = 2 * (x * z - y * w);
            m.m21 = 2 * (x * y - z * w);
            m.m22 = 1 - 2 * (x * x + z * z);
            m.m23 = 2 * (y * z + x * w);
            m.m31 = 2 * (x * z + y * w);
            m.m32 = 2 * (y * z - x * w);
            m.m33 = 1 - 2 * (x * x + y * y);
            m.m44 = 1;
            return m;
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// q1からq2へのSquad補間の制御点a、bを求める
        /// </summary>
        //------------------------------------------------------------------------------
        public static void SetupSquad(ref Quaternion q0, ref Quaternion q1, ref Quaternion q2, ref Quaternion q3,
                                      out Quaternion a, out Quaternion b)
        {
            // q and -q are the same rotation; each neighbour is turned into the hemisphere of the
            // key before it, so the curve takes the short way.
            if (Dot(q0, q1) < 0) q0 = Scale(q0, -1);
            // The keys are ref parameters, so these flips change the caller's variables. Squad
            // must be given the same, possibly flipped, q2 that b was built from.
            if (Dot(q1, q2) < 0) q2 = Scale(q2, -1);
            if (Dot(q2, q3) < 0) q3 = Scale(q3, -1);
            a = InnerPoint(q0, q1, q2);
            b = InnerPoint(q1, q2, q3);
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// Squad補間。t=0でq1、t=1でq2
        /// </summary>
        //------------------------------------------------------------------------------
        public static Quaternion Squad(Quaternion q1, Quaternion q2, Quaternion a, Quaternion b, float t)
        {
            // The weight 2t(1 - t) is 0 at both ends, so a and b only bend the middle of the
            // segment. Their pull peaks at 0.5 when t is 0.5.
            return Slerp(Slerp(q1, q2, t), Slerp(a, b, t), 2 * t * (1 - t));
        }

        /// <summary>
        /// qi * exp(-(log(qi^-1 * next) + log(qi^-1 * prev)) / 4)
        /// </summary>
        private static Quaternion InnerPoint(Quaternion prev, Quaternion qi, Quaternion next)
        {
            Quaternion inv = Inverse(qi);
            // Each Log gives the turn from qi to one neighbour as half-angle times axis. Their
            // sum, scaled by -1/4 and passed through Exp, is the offset that squad applies at qi.
            Quaternion l = Add(Log(Mul(inv, next)), Log(Mul(inv, prev)));
            return Mul(qi, Exp(Scale(l, -0.25f)));
        }

        /// <summary>
        /// No hemisphere flip here: Squad's inner interpolation must follow the given points.
        /// </summary>
        private static Quaternion Slerp(Quaternion p, Quaternion q, float t)
        {
            double cos = Dot(p, q) / System.Math.Sqrt(Dot(p, p) * Dot(q, q));
            double angle = System.Math.Acos(System.Math.Max(-1.0, System.Math.Min(1.0, cos)));
            double sin = System.Math.Sin(angle);
            // Near angle 0 or π the sine is too small to divide by, so a plain linear blend is
            // used instead. For equal inputs this returns p.
            if (sin < 1e-6) {
                return Add(Scale(p, 1 - t), Scale(q, t));
            }
            return Add(Scale(p, (float)(System.Math.Sin((1 - t) * angle) / sin)),
                       Scale(q, (float)(System.Math.Sin(t * angle) / sin)));
        }

        private static Quaternion Log(Quaternion q)
        {
            double len = System.Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z);
            double norm = System.Math.Sqrt(Dot(q, q));
            // Gives (half-angle times axis, ln of the norm) for any non-zero length. For example,
            // (0, 0, 0.7071, 0.7071) has len 0.7071 and Acos 0.7854, so s = 1.1107 and the result
            // is (0, 0, 0.7854, 0).
            double s = (len < 1e-9) ? 0 : System.Math.Acos(System.Math.Max(-1.0, System.Math.Min(1.0, q.w / norm))) / len;
            return new Quaternion((float)(q.x * s), (float)(q.y * s), (float)(q.z * s), (float)System.Math.Log(norm));
        }

        private static Quaternion Exp(Quaternion q)
        {
            double len = System.Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z);
            double e = System.Math.Exp(q.w);
            // Undoes Log: Exp((0, 0, 0.7854, 0)) gives back (0, 0, 0.7071, 0.7071). For a tiny
            // vector part, s falls back to e, the limit of e·sin(len)/len.
            double s = (len < 1e-9) ? e : e * System.Math.Sin(len) / len;
            return new Quaternion((float)(q.x * s), (float)(q.y * s), (float)(q.z * s), (float)(e * System.Math.Cos(len)));
        }

        private static Quaternion Inverse(Quaternion q)
        {
            float n = Dot(q, q);
            // The conjugate over the squared norm, so Mul(q, Inverse(q)) is the identity for any
            // non-zero q. The zero quaternion divides by zero.
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        private static float Dot(Quaternion p, Quaternion q)
        {
            return p.x * q.x + p.y * q.y + p.z * q.z + p.w * q.w;
        }

        private static Quaternion Mul(Quaternion p, Quaternion q)
        {
            // Not commutative: with i = (1, 0, 0, 0) and j = (0, 1, 0, 0), Mul(i, j) is (0, 0, 1,
            // 0) but Mul(j, i) is (0, 0, -1, 0).
            return new Quaternion(
                p.w * q.x + p.x * q.w + p.y * q.z - p.z * q.y,
                p.w * q.y - p.x * q.z + p.y * q.w + p.z * q.x,
                p.w * q.z + p.x * q.y - p.y * q.x + p.z * q.w,
                p.w * q.w - p.x * q.x - p.y * q.y - p.z * q.z);
        }

        private static Quaternion Scale(Quaternion p, float s)
        {
            return new Quaternion(p.x * s, p.y * s, p.z * s, p.w * s);
        }

        private static Quaternion Add(Quaternion p, Quaternion q)
        {
            return new Quaternion(p.x + q.x, p.y + q.y, p.z + q.z, p.w + q.w);
        }
    }
}
