/*
 * A Node subclass that records the model it belongs to and its position in that model's node
 * array. Both values are fixed in the constructor and exposed only through getters.
 */
using System;

namespace TellaLor.Scene
{
    //---------------------------------------------------------------------
    /// <summary>
    /// モデルノードクラス
    /// </summary>
    //---------------------------------------------------------------------
    public class ModelNode : Node
    {
        //---------------------------------------------------------
        /// <summary>
        /// メンバ変数
        /// </summary>
        //---------------------------------------------------------
        private Model model;                // 関連付けられたモデル
        /// <summary>
        /// Nothing here checks that index lies within the model's node list.
        /// </summary>
        private int index;                  // モデルノード配列のインデックス

        //---------------------------------------------------------
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="model">関連付けられたモデル</param>
        /// <param name="index">モデルノード配列のインデックス</param>
        //---------------------------------------------------------
        public ModelNode(Model model, int index)
        {
            this.model = model;
            this.index = index;
        }

        //---------------------------------------------------------
        /// <summary>
        /// モデルを取得する
        /// </summary>
        /// <returns>ノードが所属するモデル</returns>
        //---------------------------------------------------------
        public Model Model { get { return model; } }

        //---------------------------------------------------------
        /// <summary>
        /// モデルノードのインデックスを取得する
        /// </summary>
        /// <returns>モデルノード配列のインデックス</returns>
        //---------------------------------------------------------
        public int Index { get { return index; } }
    }
}
