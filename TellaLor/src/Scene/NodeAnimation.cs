/*
 * Holds the keyframe tracks for one node: translate, rotate and scale as Vector3 keys, and
 * visibility as bool keys. Each track is kept sorted by time as keys are inserted. Callers add
 * keys through the Add methods and read them through read-only wrappers made once in the
 * constructor over the live lists, so keys added later show up through the same wrapper objects.
 */
using System.Collections.Generic;
using TellaLor.Math;
using System.Collections.ObjectModel;

namespace TellaLor.Scene
{
    /// <summary>
    /// A time and value pair; being a struct, each copy of it is independent.
    /// </summary>
    public struct VectorKey
    {
        public float time;
        public Vector3 value;
        public VectorKey(float t, Vector3 v)
        {
            this.time = t;
            this.value = v;
        }
    }

    public struct BoolKey
    {
        public float time;
        public bool value;
        public BoolKey(float t, bool v)
        {
            this.time = t;
            this.value = v;
        }
    }

    public class NodeAnimation
    {
        /// <summary>
        /// Each wrapper views its backing list without copying it; writing through the IList that
        /// the properties return throws NotSupportedException.
        /// </summary>
        private ReadOnlyCollection<VectorKey> readOnlyTranslateList;
        private ReadOnlyCollection<VectorKey> readOnlyRotateList;
        private ReadOnlyCollection<VectorKey> readOnlyScaleList;
        private ReadOnlyCollection<BoolKey> readOnlyVisivilityList;
        /// <summary>
        /// The backing lists change only through InsertKey.
        /// </summary>
        private List<VectorKey> translateList = new List<VectorKey>();
        private List<VectorKey> rotateList = new List<VectorKey>();
        private List<VectorKey> scaleList = new List<VectorKey>();
        private List<BoolKey> visibilityList = new List<BoolKey>();

        //---------------------------------------------------------
        /// <summary>
        /// コンストラクタ
        /// </summary>
        //---------------------------------------------------------
        public NodeAnimation()
        {
            // The wrappers are built once here, so every property read returns the same instance.
            readOnlyTranslateList = new ReadOnlyCollection<VectorKey>(translateList);
            readOnlyRotateList = new ReadOnlyCollection<VectorKey>(rotateList);
            readOnlyScaleList = new ReadOnlyCollection<VectorKey>(scaleList);
            readOnlyVisivilityList = new ReadOnlyCollection<BoolKey>(visibilityList);
        }

        //---------------------------------------------------------
        /// <summary>
        /// Vector3のキーを挿入（昇順）
        /// </summary>
        /// <param name="keyList"></param>
        /// <param name="time"></param>
        /// <param name="value"></param>
        //---------------------------------------------------------
        private void InsertKey(List<VectorKey> keyList, float time, Vector3 value)
        {
            // Linear scan: the new key goes before the first key with a strictly greater time, so
            // a duplicate time lands after the existing equal keys. For example, inserting 1 into
            // times 0, 1, 1, 2 places it at index 3. Keys with the same time are kept, not
            // replaced.
            int n = keyList.Count;
            if (n == 0) {
                keyList.Add(new VectorKey(time, value));
                return;
            }
            for (int i = 0; i < n; i++) {
                if (keyList[i].time > time) {
                    keyList.Insert(i, new VectorKey(time, value));
                    return;
                }
            }
            // No key has a later time, so the new key is appended at the end.
            keyList.Add(new VectorKey(time, value));
        }

        //---------------------------------------------------------
        /// <summary>
        /// boolのキーを挿入（昇順）
        /// </summary>
        /// <param name="keyList"></param>
        /// <param name="time"></param>
        /// <param name="value"></param>
        //---------------------------------------------------------
        private void InsertKey(List<BoolKey> keyList, float time, bool value)
        {
            int n = keyList.Count;
            if (n == 0) {
                keyList.Add(new BoolKey(time, value));
                return;
            }
            // Same ordering rule as the Vector3 track, including duplicate times going after the
            // existing ones.
            for (int i = 0; i < n; i++) {
                if (keyList[i].time > time) {
                    keyList.Insert(i, new BoolKey(time, value));
                    return;
                }
            }
            keyList.Add(new BoolKey(time, value));
        }

        //---------------------------------------------------------
        /// <summary>
        /// 移動キーの追加
        /// </summary>
        /// <param name="time"></param>
        /// <param name="value"></param>
        //---------------------------------------------------------
        public void AddTranslateKey(float time, Vector3 value)
        {
            // Keys can arrive in any time order; the insertion keeps the track sorted.
            InsertKey(translateList, time, value);
        }

        //---------------------------------------------------------
        /// <summary>
        /// 回転キーの追加
        /// </summary>
        /// <param name="time"></param>
        /// <param name="value"></param>
        //---------------------------------------------------------
        public void AddRotateKey(float time, Vector3 value)
        {
            InsertKey(rotateList, time, value);
        }

        //---------------------------------------------------------
        /// <summary>
        /// 拡大キーの追加
        /// </summary>
        /// <param name="time"></param>
        /// <param name="value"></param>
        //---------------------------------------------------------
        public void AddScaleKey(float time, Vector3 value)
        {
            InsertKey(scaleList, time, value);
        }

        //---------------------------------------------------------
        /// <summary>
        /// 可視キーの追加
        /// </summary>
        /// <param name="time"></param>
        /// <param name="value"></param>
        //---------------------------------------------------------
        public void AddVisibilityKey(float time, bool value)
        {
            // Visibility is its own bool track, sorted the same way as the vector tracks.
            InsertKey(visibilityList, time, value);
        }

        //---------------------------------------------------------
        /// <summary>
        /// 移動キーリストの取得
        /// </summary>
        /// <returns></returns>
        //---------------------------------------------------------
        public IList<VectorKey> TranslateKeyList { get { return readOnlyTranslateList; } }

        //---------------------------------------------------------
        /// <summary>
        /// 回転キーリストの取得
        /// </summary>
        /// <returns></returns>
        //---------------------------------------------------------
        public IList<VectorKey> RotateKeyList { get { return readOnlyRotateList; } }

        //---------------------------------------------------------
        /// <summary>
        /// 拡大キーリストの取得
        /// </summary>
        /// <returns></returns>
        //---------------------------------------------------------
        public IList<VectorKey> ScaleKeyList { get { return readOnlyScaleList; } }

        //---------------------------------------------------------
        /// <summary>
        /// 可視キーリストの取得
        /// </summary>
        /// <returns></returns>
        //---------------------------------------------------------
        public IList<BoolKey> VisibilityKeyList { get { return readOnlyVisivilityList; } }
    }
}
