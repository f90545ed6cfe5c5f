/*
 * Holds translation, rotation and scale vectors plus a rotation order, and builds a Matrix44 from
 * them on request. The three-vector constructor sets the order to XYZ. The four-argument
 * constructor takes the order between rotation and scale. The Matrix44 property builds a new
 * matrix from the current fields on every read, so later property changes affect the next matrix.
 */
using TellaLor.Math;

namespace TellaLor.Scene
{
    public struct Transform
    {
        private Vector3 translate;
        private Vector3 rotate;
        private Vector3 scale;
        private RotationOrder rotOrder;

        public Transform(Vector3 t, Vector3 r, RotationOrder order, Vector3 s)
        {
            translate = t;
            rotate = r;
            scale = s;
            rotOrder = order;
        }

        public Transform(Vector3 t, Vector3 r, Vector3 s)
        {
            translate = t;
            rotate = r;
            scale = s;
            // Default rotation order used when the caller gives none.
            rotOrder = RotationOrder.XYZ;
        }

        public Vector3 Translate
        {
            get {
                return translate;
            }
            set {
                translate = value;
            }
        }
        public Vector3 Rotate
        {
            get
            {
                return rotate;
            }
            set
            {
                rotate = value;
            }
        }
        public Vector3 Scale
        {
            get
            {
                return scale;
            }
            set
            {
                scale = value;
            }
        }

        public RotationOrder RotOrder
        {
            get
            {
                return rotOrder;
            }
            set
            {
                rotOrder = value;
            }
        }

        public Matrix44 Matrix44
        {
            get
            {
                // Nothing is cached. A new matrix is built from translate, rotate, rotOrder and
                // scale on each get.
                return new Matrix44(translate, rotate, rotOrder, scale);
            }
        }
    }
}
