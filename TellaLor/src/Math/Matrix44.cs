/*
 * Builds, multiplies, inverts and takes apart 4x4 float transform matrices. The constructor
 * multiplies a scale matrix by three single-axis rotations in the order a RotationOrder picks,
 * then writes in the translation. Decompose runs the other way: it takes scale and shear out of
 * the upper-left 3x3 by Gram-Schmidt, then reads Euler angles using the same axisOrder table. The
 * operators and properties copy the fields into a row-major float[4,4] with ToArray, loop over it,
 * and rebuild a struct with FromArray. Inverse relies on Util.Det4x4 and Util.Det3x3 for the
 * determinant and cofactors.
 */
namespace TellaLor.Math
{
    /// <summary>
    /// A 4x4 matrix for row vectors: a point is transformed as v * M, translation sits in m41 to
    /// m43, and A * B applies A first, then B.
    /// </summary>
    public struct Matrix44
    {
        /// <summary>
        /// Row-major storage: mRC is row R, column C, the same as ToArray's [R-1, C-1]. For
        /// matrices built by the constructor, m14, m24 and m34 stay 0 and m44 stays 1.
        /// </summary>
        public float m11, m12, m13, m14;
        public float m21, m22, m23, m24;
        public float m31, m32, m33, m34;
        public float m41, m42, m43, m44;

        /// <summary>
        /// The axis indices (0 = X, 1 = Y, 2 = Z) of each RotationOrder, first applied first.
        /// </summary>
        private static readonly int[][] axisOrder = {
            new int[] { 0, 1, 2 }, new int[] { 0, 2, 1 }, new int[] { 1, 0, 2 },
            new int[] { 1, 2, 0 }, new int[] { 2, 0, 1 }, new int[] { 2, 1, 0 },
        };

        //------------------------------------------------------------------------------
        /// <summary>
        /// 拡大、回転（指定順）、平行移動の順に適用する行列を作る。回転はラジアン
        /// </summary>
        //------------------------------------------------------------------------------
        public Matrix44(Vector3 translate, Vector3 rotate, RotationOrder order, Vector3 scale)
        {
            // new float[4,4] starts all zero, so only the diagonal needs setting. For example,
            // scale (2,1,1) with no rotation and translate (5,0,0) gives m11 = 2 and m41 = 5, so
            // the point (1,0,0) maps to (7,0,0).
            float[,] a = new float[4, 4];
            a[0, 0] = scale.x;
            a[1, 1] = scale.y;
            a[2, 2] = scale.z;
            a[3, 3] = 1;
            Matrix44 m = FromArray(a);
            float[] angles = { rotate.x, rotate.y, rotate.z };
            // (int)order indexes axisOrder, so it must be 0 to 5. Each right-multiplication puts
            // that axis's rotation after the ones before it, so for row vectors scale acts first
            // and the axes follow in the listed order.
            foreach (int axis in axisOrder[(int)order]) {
                m = m * AxisRotation(axis, angles[axis]);
            }
            // The last row of scale times rotation is (0, 0, 0, 1), so the translation matrix
            // only fills m41 to m43.
            m.m41 = translate.x;
            m.m42 = translate.y;
            m.m43 = translate.z;
            // Assigning this sets every field at once, which a struct constructor needs before it
            // returns.
            this = m;
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// 逆行列
        /// </summary>
        //------------------------------------------------------------------------------
        public Matrix44 Inverse
        {
            get
            {
                float[,] a = ToArray();
                // A singular matrix gives det 0, and float division then fills the result with
                // infinities or NaN rather than throwing.
                float det = Util.Det4x4(m11, m12, m13, m14, m21, m22, m23, m24,
                                        m31, m32, m33, m34, m41, m42, m43, m44);
                float[,] inv = new float[4, 4];
                for (int r = 0; r < 4; r++) {
                    for (int c = 0; c < 4; c++) {
                        // The inverse is the transposed cofactor matrix divided by the
                        // determinant.
                        float sign = ((r + c) % 2 == 0) ? 1 : -1;
                        // Writing to [c, r] instead of [r, c] performs the transpose here, so no
                        // separate Transpose call is needed.
                        inv[c, r] = sign * Minor(a, r, c) / det;
                    }
                }
                return FromArray(inv);
            }
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// 転置行列
        /// </summary>
        //------------------------------------------------------------------------------
        public Matrix44 Transpose
        {
            get
            {
                float[,] a = ToArray();
                float[,] t = new float[4, 4];
                for (int r = 0; r < 4; r++) {
                    for (int c = 0; c < 4; c++) {
                        t[c, r] = a[r, c];
                    }
                }
                return FromArray(t);
            }
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// 行列の積
        /// </summary>
        //------------------------------------------------------------------------------
        public static Matrix44 operator *(Matrix44 lhs, Matrix44 rhs)
        {
            float[,] a = lhs.ToArray();
            float[,] b = rhs.ToArray();
            float[,] p = new float[4, 4];
            for (int r = 0; r < 4; r++) {
                for (int c = 0; c < 4; c++) {
                    // Each entry is row r of lhs dotted with column c of rhs, so the fourth row
                    // and column take part as well, not only the 3x3 part.
                    p[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
                }
            }
            return FromArray(p);
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// 拡大、回転（指定順のオイラー角）、せん断に分解する。コンストラクタの逆
        /// </summary>
        //------------------------------------------------------------------------------
        public void Decompose(out Vector3 scale, out Vector3 rotate, RotationOrder order, out Vector3 shear)
        {
            // Only the upper-left 3x3 is read, and in double, so a matrix from the constructor
            // gives back its scale and angles but not its translation.
            double[][] row = {
                new double[] { m11, m12, m13 },
                new double[] { m21, m22, m23 },
                new double[] { m31, m32, m33 },
            };
            // Each row is scale times a rotation row; the rows are made orthonormal one after
            // the other, and what is taken out of the later rows is the shear (xy, xz, yz).
            double sx = Normalize(row[0]);
            // sxy is row1's length along the now unit row0; subtracting it leaves row1
            // perpendicular to row0.
            double sxy = Dot(row[0], row[1]);
            AddScaled(row[1], row[0], -sxy);
            double sy = Normalize(row[1]);
            // row2 loses its part along row0 first and then its part along the unit row1, so the
            // three rows end up as mutually perpendicular unit vectors.
            double sxz = Dot(row[0], row[2]);
            AddScaled(row[2], row[0], -sxz);
            double syz = Dot(row[1], row[2]);
            AddScaled(row[2], row[1], -syz);
            double sz = Normalize(row[2]);
            // Row0 dotted with the cross product of row1 and row2 is the triple product: +1 for a
            // right-handed set and -1 for a mirrored one.
            double det = Dot(row[0], new double[] {
                row[1][1] * row[2][2] - row[1][2] * row[2][1],
                row[1][2] * row[2][0] - row[1][0] * row[2][2],
                row[1][0] * row[2][1] - row[1][1] * row[2][0] });
            if (det < 0) {
                // A mirrored matrix is read as a negative scale on every axis.
                sx = -sx;
                sy = -sy;
                sz = -sz;
                foreach (double[] r in row) {
                    // AddScaled of a row with itself and -2 gives r - 2r = -r, which negates the
                    // row in place.
                    AddScaled(r, r, -2);
                }
            }
            scale = new Vector3((float)sx, (float)sy, (float)sz);
            // Each shear term is divided by the scale of the row it was removed from, so the
            // result is a ratio rather than a length.
            shear = new Vector3((float)(sxy / sy), (float)(sxz / sz), (float)(syz / sz));

            // With axes i, j, k applied in that order, R = Ri(a) * Rj(b) * Rk(c). For an odd
            // order the signs of the sine terms flip.
            int[] ax = axisOrder[(int)order];
            int i = ax[0], j = ax[1], k = ax[2];
            // For example, order 0 ({0,1,2}) gives sign 1, while order 1 ({0,2,1}) gives j - i + 3
            // = 5, and 5 % 3 = 2 gives sign -1.
            double sign = ((j - i + 3) % 3 == 1) ? 1 : -1;
            double sinB = -sign * row[i][k];
            double a, b, c;
            // Below 0.99999 the middle angle comes from Asin and the outer two from Atan2 on pairs
            // of entries, which keeps their quadrant. At or above it, cos of the middle angle is
            // near zero and those pairs carry almost no direction.
            if (System.Math.Abs(sinB) < 0.99999) {
                b = System.Math.Asin(sinB);
                a = System.Math.Atan2(sign * row[j][k], row[k][k]);
                c = System.Math.Atan2(sign * row[i][j], row[i][i]);
            } else {
                // Gimbal lock: the first and last axes line up, so the last angle is taken as 0.
                b = (sinB > 0 ? 0.5 : -0.5) * System.Math.PI;
                a = System.Math.Atan2(-sign * row[k][j], row[j][j]);
                c = 0;
            }
            float[] angles = new float[3];
            // Angles are stored by axis index rather than by place in the order, so rotate.x is
            // the X angle, as the constructor expects.
            angles[i] = (float)a;
            angles[j] = (float)b;
            angles[k] = (float)c;
            rotate = new Vector3(angles[0], angles[1], angles[2]);
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// 回転（指定順のオイラー角）だけを取り出す
        /// </summary>
        //------------------------------------------------------------------------------
        public Vector3 DecomposeRotate(RotationOrder order)
        {
            Vector3 scale, rotate, shear;
            // Runs the full decomposition and then drops scale and shear.
            Decompose(out scale, out rotate, order, out shear);
            return rotate;
        }

        private static Matrix44 AxisRotation(int axis, float angle)
        {
            float[,] a = new float[4, 4];
            // i and j are the other two axes in cyclic order. For axis 2 (Z) they are 0 and 1, so
            // m11 = c, m12 = s and m21 = -s, and the row vector (1,0,0) maps to (c, s, 0), turning
            // X toward Y for a positive angle.
            int i = (axis + 1) % 3;
            int j = (axis + 2) % 3;
            float c = (float)System.Math.Cos(angle);
            float s = (float)System.Math.Sin(angle);
            a[axis, axis] = 1;
            a[3, 3] = 1;
            a[i, i] = c;
            a[i, j] = s;
            a[j, i] = -s;
            a[j, j] = c;
            return FromArray(a);
        }

        private static float Minor(float[,] a, int row, int col)
        {
            // The nine entries left after skipping the given row and column are copied in
            // row-major order and passed in that order to Util.Det3x3.
            float[] m = new float[9];
            int n = 0;
            for (int r = 0; r < 4; r++) {
                for (int c = 0; c < 4; c++) {
                    if (r != row && c != col) {
                        m[n++] = a[r, c];
                    }
                }
            }
            return Util.Det3x3(m[0], m[1], m[2], m[3], m[4], m[5], m[6], m[7], m[8]);
        }

        private static double Dot(double[] a, double[] b)
        {
            return a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
        }

        private static void AddScaled(double[] a, double[] b, double s)
        {
            for (int n = 0; n < 3; n++) {
                a[n] += b[n] * s;
            }
        }

        private static double Normalize(double[] a)
        {
            double len = System.Math.Sqrt(Dot(a, a));
            // Adding a times (1/len - 1) to itself leaves a / len. A zero row makes len 0, which
            // fills the row with NaN.
            AddScaled(a, a, 1 / len - 1);
            return len;
        }

        private float[,] ToArray()
        {
            // Each call returns a fresh array, so callers can write into it without changing the
            // struct.
            return new float[,] {
                { m11, m12, m13, m14 },
                { m21, m22, m23, m24 },
                { m31, m32, m33, m34 },
                { m41, m42, m43, m44 },
            };
        }

        private static Matrix44 FromArray(float[,] a)
        {
            Matrix44 m;
            m.m11 = a[0, 0]; m.m12 = a[0, 1]; m.m13 = a[0, 2]; m.m14 = a[0, 3];
            m.m21 = a[1, 0]; m.m22 = a[1, 1]; m.m23 = a[1, 2]; m.m24 = a[1, 3];
            m.m31 = a[2, 0]; m.m32 = a[2, 1]; m.m33 = a[2, 2]; m.m34 = a[2, 3];
            m.m41 = a[3, 0]; m.m42 = a[3, 1]; m.m43 = a[3, 2]; m.m44 = a[3, 3];
            return m;
        }
    }
}
