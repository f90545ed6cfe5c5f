/*
 * Checks Matrix44 and Quaternion. The matrix tests cover building a matrix from translation, Euler
 * angles, rotation order and scale, taking it apart again, and inverse and transpose; the
 * quaternion tests cover conversion to a matrix and squad interpolation. Near compares with an
 * absolute tolerance of 1e-4, and for matrices it compares all 16 elements in row order. Identity
 * is built with the constructor from zero translation, zero rotation and unit scale, so it also
 * depends on the constructor being right.
 */
using TellaLor.Math;
using Xunit;

namespace Tests
{
    public class MathTests
    {
        /// <summary>
        /// The library takes angles in radians; this factor converts degrees.
        /// </summary>
        static readonly float Deg = (float)(System.Math.PI / 180);

        static void Near(float expected, float actual)
        {
            // The tolerance is absolute, so it still works for expected values of zero.
            Assert.InRange(actual, expected - 1e-4f, expected + 1e-4f);
        }

        static void Near(Matrix44 e, Matrix44 a)
        {
            float[] ev = { e.m11, e.m12, e.m13, e.m14, e.m21, e.m22, e.m23, e.m24, e.m31, e.m32, e.m33, e.m34, e.m41, e.m42, e.m43, e.m44 };
            float[] av = { a.m11, a.m12, a.m13, a.m14, a.m21, a.m22, a.m23, a.m24, a.m31, a.m32, a.m33, a.m34, a.m41, a.m42, a.m43, a.m44 };
            for (int i = 0; i < 16; i++) {
                Near(ev[i], av[i]);
            }
        }

        static Matrix44 Identity()
        {
            return new Matrix44(new Vector3(), new Vector3(), RotationOrder.XYZ, new Vector3(1, 1, 1));
        }

        [Fact]
        public void MatrixScalesThenRotatesInOrderThenTranslates()
        {
            var m = new Matrix44(new Vector3(1, 2, 3), new Vector3(90 * Deg, 90 * Deg, 0), RotationOrder.XYZ, new Vector3(2, 2, 2));
            var v = new Vector3(0, 1, 0);
            v.Transform(m);
            // (0,2,0), X 90: (0,0,2), then Y 90: (2,0,0), then + (1,2,3).
            Near(3, v.x);
            Near(2, v.y);
            Near(3, v.z);
            // The same angles in YXZ order apply Y first, and that changes the result.
            var yx = new Matrix44(new Vector3(), new Vector3(90 * Deg, 90 * Deg, 0), RotationOrder.YXZ, new Vector3(1, 1, 1));
            v = new Vector3(0, 1, 0);
            v.Transform(yx);
            // Y first leaves (0,1,0), then X 90 gives (0,0,1).
            Near(0, v.x);
            Near(1, v.z);
        }

        [Theory]
        [InlineData(RotationOrder.XYZ)]
        [InlineData(RotationOrder.ZYX)]
        public void DecomposeUndoesTheConstructor(RotationOrder order)
        {
            var rot = new Vector3(20 * Deg, -35 * Deg, 110 * Deg);
            var m = new Matrix44(new Vector3(4, 5, 6), rot, order, new Vector3(1, 2, 3));
            Vector3 scale, back, shear;
            // The constructor adds no shear, so the shear that comes back should be zero.
            m.Decompose(out scale, out back, order, out shear);
            Near(1, scale.x);
            Near(2, scale.y);
            Near(3, scale.z);
            Near(rot.x, back.x);
            Near(rot.y, back.y);
            Near(rot.z, back.z);
            Near(0, shear.x);
            Near(0, shear.z);
            // At gimbal lock the angles differ but give the same rotation.
            var locked = new Matrix44(new Vector3(), new Vector3(30 * Deg, 90 * Deg, 0), RotationOrder.XYZ, new Vector3(1, 1, 1));
            // Y = 90 degrees is gimbal lock for XYZ, so the test compares the rebuilt matrices
            // rather than the angles.
            Near(locked, new Matrix44(new Vector3(), locked.DecomposeRotate(RotationOrder.XYZ), RotationOrder.XYZ, new Vector3(1, 1, 1)));
        }

        [Fact]
        public void InverseTimesMatrixIsIdentity()
        {
            var m = new Matrix44(new Vector3(4, -5, 6), new Vector3(0.3f, 1.1f, -0.7f), RotationOrder.YZX, new Vector3(2, 0.5f, 3));
            // Both orders of the product are checked.
            Near(Identity(), m.Inverse * m);
            Near(Identity(), m * m.Inverse);
            Assert.Equal(m.m12, m.Transpose.m21);
            Assert.Equal(m.m43, m.Transpose.m34);
        }

        [Fact]
        public void QuaternionAboutOneAxisMatchesEulerMatrix()
        {
            // Half-angle form: (0, sin 20°, 0, cos 20°) is a 40 degree rotation about Y.
            float half = 40 * Deg / 2;
            var q = new Quaternion();
            q.y = (float)System.Math.Sin(half);
            q.w = (float)System.Math.Cos(half);
            Near(new Matrix44(new Vector3(), new Vector3(0, 40 * Deg, 0), RotationOrder.XYZ, new Vector3(1, 1, 1)), q.ToMatrix44());
            // The all-zero quaternion stands for "no rotation".
            Near(Identity(), new Quaternion().ToMatrix44());
        }

        [Fact]
        public void SquadHitsItsEnds()
        {
            Quaternion[] q = new Quaternion[4];
            for (int i = 0; i < 4; i++) {
                // Half-angles of 0, 0.4, 0.8 and 1.2 rad give rotations of 0, 0.8, 1.6 and 2.4 rad
                // about Z.
                q[i].z = (float)System.Math.Sin(i * 0.4);
                q[i].w = (float)System.Math.Cos(i * 0.4);
            }
            // q2 given on the far hemisphere is the same rotation and must still be reached.
            q[2].z = -q[2].z;
            q[2].w = -q[2].w;
            Quaternion a, b;
            // The keys are passed by ref, so SetupSquad may change them; the checks compare
            // matrices, which are the same for q and -q.
            Quaternion.SetupSquad(ref q[0], ref q[1], ref q[2], ref q[3], out a, out b);
            // Squad at t = 0 and t = 1 must give back the two middle keys.
            Near(q[1].ToMatrix44(), Quaternion.Squad(q[1], q[2], a, b, 0).ToMatrix44());
            Near(q[2].ToMatrix44(), Quaternion.Squad(q[1], q[2], a, b, 1).ToMatrix44());
            // Evenly spaced keys about Z (0.8 and 1.6 rad here): halfway is 1.2 rad.
            Near(1.2f, Quaternion.Squad(q[1], q[2], a, b, 0.5f).ToMatrix44().DecomposeRotate(RotationOrder.XYZ).z);
        }
    }
}
