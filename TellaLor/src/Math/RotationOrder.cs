/*
 * Names the six orders in which X, Y and Z rotations can be combined.
 */
namespace TellaLor.Math {
    public enum RotationOrder {
        XYZ, XZY, YXZ, YZX, ZXY, ZYX
    }
}
