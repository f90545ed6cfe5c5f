/*
 * Holds one animation's per-node NodeAnimation entries, indexed by each node's position in the
 * model's NodeList, and applies them to that model. The entry list grows on demand: setting a high
 * index pads the gap with nulls, and reading beyond what was set returns null. Every access checks
 * the index against the model's node count at that moment. SetAnimation passes every entry, nulls
 * included, to the model through SetNodeAnimation.
 */
using System;
using System.Collections.Generic;

namespace TellaLor.Scene
{
    public class ModelAnimation
    {
        /// <summary>
        /// The model is required; the constructor and the indexer both dereference its NodeList.
        /// </summary>
        private Model model;                        // 関連付けられたモデル
        private string name;                        // 名前
        private float animTime;                     // アニメーション時間
        private List<NodeAnimation> nodeAnimList;   // ノードアニメーションリスト

        //---------------------------------------------------------
        /// <summary>
        /// コンストラクタ
        /// modelのNodeListの数分のメモリが確保される
        /// </summary>
        /// <param name="model"></param>
        //---------------------------------------------------------
        public ModelAnimation(Model model)
        {
            this.model = model;
            // This only reserves capacity: Count stays 0 until the indexer setter adds entries.
            nodeAnimList = new List<NodeAnimation>(model.NodeList.Count);
        }

        //---------------------------------------------------------
        /// <summary>
        /// モデルにアニメーションをセットする
        /// </summary>
        //---------------------------------------------------------
        public void SetAnimation()
        {
            // Every node is set, so a node this animation does not move (a gap, or past the
            // highest index that was set) gets null instead of keeping another animation's keys.
            int cnt = model.NodeList.Count;
            for (int i = 0; i < cnt; i++) {
                model.SetNodeAnimation(i, this[i]);
            }
        }

        //---------------------------------------------------------
        /// <summary>
        /// ノードアニメーション
        /// </summary>
        /// <param name="idx"></param>
        /// <returns></returns>
        //---------------------------------------------------------
        public NodeAnimation this[int idx]
        {
            get {
                // The range is the model's current node count, not how many entries are stored.
                if (idx < 0 || idx >= model.NodeList.Count) {
                    throw new ArgumentException("Index Out Of Range : " + idx);
                }
                // Indexes that are valid for the model but were never set read as null.
                if (idx < nodeAnimList.Count) {
                    return nodeAnimList[idx];
                } else {
                    return null;
                }
            }
            set {
                if (idx < 0 || idx >= model.NodeList.Count) {
                    throw new ArgumentException("Index Out Of Range : " + idx);
                }
                if (idx < nodeAnimList.Count) {
                    nodeAnimList[idx] = value;
                } else {
                    // For example, with Count 2, setting index 5 adds nulls at 2, 3 and 4, then
                    // the value at 5, so Count becomes 6.
                    int addCnt = idx - nodeAnimList.Count;
                    for (int i = 0; i < addCnt; i++) {
                        nodeAnimList.Add(null);
                    }
                    nodeAnimList.Add(value);
                }
            }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public float AnimationTime
        {
            // Only stored here; nothing in this class reads it.
            get { return animTime; }
            set { animTime = value; }
        }
    }
}
