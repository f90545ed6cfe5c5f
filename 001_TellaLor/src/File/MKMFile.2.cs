using System.Collections.Generic;
using TellaLor.Math;

namespace TellaLor.File {
    /// <summary>
    /// Animation clip: endFrame is the last frame, and loop marks whether playback repeats.
    /// </summary>
    public struct MKMMotion {
        public string name;
        public int endFrame;
        public bool loop;

        public List<MKMVector> vectorMotionList;
        public List<MKMQuaternion> quaternionMotionList;
        public List<MKMString> stringMotionList;
    }
    /// <summary>
    /// keyFrameList and vectorList are matched by position, one key value per frame number.
    /// </summary>
    public struct MKMVector {
        public string name;
        public string cls;
        public string member;
        public string curve;
        public List<int> keyFrameList;
        public List<Vector3> vectorList;
    }
    public struct MKMQuaternion {
        public string name;
        public string cls;
        public string member;
        public string curve;
        public List<int> keyFrameList;
        public List<Quaternion> quaternionList;
    }
    public struct MKMString {
        public string name;
        public string cls;
        public string member;
        public List<int> keyFrameList;
        public List<string> stringList;
    }
}
