/*
 * Loads a model through a separate load dialog, shows its node hierarchy in a tree and its
 * animations in a checked list, and exports it with HtFbx.FbxExporter. The loaded model and the
 * AppConfig are shared by every handler, and the model stays null until a load returns one.
 * Picking both a tree node and an animation merges that node's rotation, translation and
 * visibility keys into one row per frame for display. Export settings are copied from AppConfig
 * into the controls when the form is built, and copied back when it closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TellaLor.Math;
using TellaLor.Scene;
using TellaLor.Gui;
using HtFbx;

namespace MikotoToFBX
{
    public partial class MikotoToFBXForm : System.Windows.Forms.Form
    {
        /// <summary>読み込んだモデル</summary>
        private TellaLor.Scene.Model mikotoModel;
        /// <summary>設定</summary>
        private AppConfig config;

        /// <summary>
        /// Copies the saved settings into the controls; each value must lie within its control's
        /// Minimum and Maximum, or the NumericUpDown Value setter throws.
        /// </summary>
        public MikotoToFBXForm(AppConfig config)
        {
            // Must run first, since every control field is null until InitializeComponent creates
            // it.
            InitializeComponent();
            this.config = config;

            startFrameNumericUpDown.Value = (decimal)config.StartFrame;
            // The designer starts this box unchecked with the dummy-frame group and name box
            // disabled, so a saved true raises CheckedChanged and enables them, while a saved
            // false leaves them disabled.
            exportOneAnimationCheckBox.Checked = config.ExportOneAnimation;
            animationNameTextBox.Text = config.AnimationName;
            beginDummyFrameNumericUpDown.Value = config.BeginDummyFrame;
            endDummyFrameNumericUpDown.Value = config.EndDummyFrame;
        }

        /// <summary>フィルター文字列の作成</summary>
        private string MakeFilter()
        {
            // Builds seven description and pattern pairs joined by "|"; SaveFileDialog.Filter
            // needs whole pairs, which is why no separator follows the last pattern.
            System.Text.StringBuilder filter = new System.Text.StringBuilder();
            //FBXバイナリ
            filter.Append(HtFbx.FbxExporter.FormatDescriptionList[(int)HtFbx.ExportFormat.FBX_BINARY]);
            filter.Append("|");
            filter.Append(HtFbx.FbxExporter.FormatExtensionList[(int)HtFbx.ExportFormat.FBX_BINARY]);
            filter.Append("|");
            //FBXアスキー
            filter.Append(HtFbx.FbxExporter.FormatDescriptionList[(int)HtFbx.ExportFormat.FBX_ASCII]);
            filter.Append("|");
            filter.Append(HtFbx.FbxExporter.FormatExtensionList[(int)HtFbx.ExportFormat.FBX_ASCII]);
            filter.Append("|");
            //FBX 5.0 バイナリ
            filter.Append(HtFbx.FbxExporter.FormatDescriptionList[(int)HtFbx.ExportFormat.FBX_BINARY_5]);
            filter.Append("|");
            filter.Append(HtFbx.FbxExporter.FormatExtensionList[(int)HtFbx.ExportFormat.FBX_BINARY_5]);
            filter.Append("|");
            //FBX 5.0 アスキー
            filter.Append(HtFbx.FbxExporter.FormatDescriptionList[(int)HtFbx.ExportFormat.FBX_ASCII_5]);
            filter.Append("|");
            filter.Append(HtFbx.FbxExporter.FormatExtensionList[(int)HtFbx.ExportFormat.FBX_ASCII_5]);
            filter.Append("|");
            //Autocad DXF
            filter.Append(HtFbx.FbxExporter.FormatDescriptionList[(int)HtFbx.ExportFormat.DXF]);
            filter.Append("|");
            filter.Append(HtFbx.FbxExporter.FormatExtensionList[(int)HtFbx.ExportFormat.DXF]);
            filter.Append("|");
            //3D Studio 3DS
            filter.Append(HtFbx.FbxExporter.FormatDescriptionList[(int)HtFbx.ExportFormat.TS_3DS]);
            filter.Append("|");
            filter.Append(HtFbx.FbxExporter.FormatExtensionList[(int)HtFbx.ExportFormat.TS_3DS]);
            filter.Append("|");
            //Collada DAE
            filter.Append(HtFbx.FbxExporter.FormatDescriptionList[(int)HtFbx.ExportFormat.DAE]);
            filter.Append("|");
            filter.Append(HtFbx.FbxExporter.FormatExtensionList[(int)HtFbx.ExportFormat.DAE]);

            return filter.ToString();
        }

        /// <summary>フィルター文字列のインデックスからエクスポート形式に変換</summary>
        private HtFbx.ExportFormat FilterIndexToExportFormat(int idx)
        {
            // The filter index is 1-based and follows the seven entries built in MakeFilter, not
            // the positions in FormatDescriptionList, which skips entries 2 and 7. An index
            // outside 1 to 7 leaves the format at FBX_BINARY.
            HtFbx.ExportFormat format = HtFbx.ExportFormat.FBX_BINARY;
            // The cases follow the pair order in MakeFilter, so reordering or adding pairs there
            // needs the same change here.
            switch (idx) {
            case 1:     //FBXバイナリ
                format = HtFbx.ExportFormat.FBX_BINARY;
                break;
            case 2:     //FBXアスキー
                format = HtFbx.ExportFormat.FBX_ASCII;
                break;
            case 3:     //FBX 5.0 バイナリ
                format = HtFbx.ExportFormat.FBX_BINARY_5;
                break;
            case 4:     //FBX 5.0 アスキー
                format = HtFbx.ExportFormat.FBX_ASCII_5;
                break;
            case 5:     //Autocad DXF
                format = HtFbx.ExportFormat.DXF;
                break;
            case 6:     //3D Studio 3DS
                format = HtFbx.ExportFormat.TS_3DS;
                break;
            case 7:     //Collada DAE
                format = HtFbx.ExportFormat.DAE;
                break;
            }
            return format;
        }

        /// <summary>変換ボタン</summary>
        private void convertButton_Click(object sender, EventArgs e)
        {
            // Declared outside the try so the finally block can dispose it; it stays null when the
            // dialog is cancelled or something throws before construction.
            HtFbx.FbxExporter exporter = null;
            try
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = MakeFilter();
                // Cancelling the save dialog does nothing and leaves the exporter null.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // FilterIndex is the 1-based position of the chosen pair, e.g. picking the
                    // third entry gives 3 and so FBX_BINARY_5.
                    HtFbx.ExportFormat format = FilterIndexToExportFormat(dialog.FilterIndex);

                    exporter = new HtFbx.FbxExporter();

                    exporter.SaveFilePath = dialog.FileName;
                    exporter.Model = mikotoModel;
                    exporter.StartFrame = (float)startFrameNumericUpDown.Value;
                    exporter.ExportOneAnimation = exportOneAnimationCheckBox.Checked;
                    exporter.ExportOneAnimaitonName = animationNameTextBox.Text;
                    // The casts drop any fraction; these two controls have no decimal places, so
                    // their values are already whole.
                    exporter.OneAnimationBeginDummyFrame = (int)beginDummyFrameNumericUpDown.Value;
                    exporter.OneAnimationEndDummyFrame = (int)endDummyFrameNumericUpDown.Value;
                    exporter.ExportAllAnimation = false;
                    exporter.Format = format;

                    if (format == HtFbx.ExportFormat.FBX_ENCRYPTED)     //パスワードが必要な形式の場合
                    {
                        PasswordForm passwordForm = new PasswordForm();
                        // Cancelling the password dialog returns before Export, and the finally
                        // block still disposes the exporter.
                        if (passwordForm.ShowDialog() == DialogResult.OK)
                        {
                            exporter.Password = passwordForm.Password;
                        }
                        else
                        {
                            return;
                        }
                    }

                    // Only checked entries are passed; they are the animation name strings added
                    // by BuildAnimationList, and when none are checked no names are added.
                    foreach (string name in animationCheckedListBox.CheckedItems)
                    {
                        exporter.AddExportAnimationName(name);
                    }

                    exporter.Export();
                }
            }
            catch (System.Exception e_)
            {
                // Any exception from the dialog, the exporter setup or Export ends up here as a
                // message box, so the form stays open.
                MessageBox.Show(e_.Message, "失敗");
            }
            finally
            {
                // Runs on success, on failure and after the early return, releasing the exporter
                // each time one was created.
                if (exporter != null)
                {
                    exporter.Dispose();
                }
            }
        }

        /// <summary>ファイルを開く</summary>
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MikotoLoadForm form = new MikotoLoadForm(config);
            if (form.ShowDialog() == DialogResult.OK)
            {
                // Clears the tree, animation list and key list before the model is replaced, so
                // rows from the previous model never mix with the new one.
                ClearAll();

                this.mikotoModel = form.LoadModel;
                // A null LoadModel leaves the model null, the convert button disabled and all
                // three views empty.
                convertButton.Enabled = mikotoModel != null;

                if (mikotoModel != null)
                {
                    BuildNodeTree();
                    nodeTreeView.ExpandAll();
                    BuildAnimationList();
                }
            }
            // Disposed whether the load dialog returned OK or not.
            form.Dispose();
        }

        /// <summary>全部クリア</summary>
        private void ClearAll()
        {
            ClearNodeTree();
            ClearAnimationList();
            ClearNodeAnimationList();
        }

        /// <summary>モデルからツリー生成</summary>
        private void BuildNodeTree()
        {
            // Appends to the tree without clearing it, so callers must call ClearNodeTree first or
            // nodes appear twice; Root itself is not shown, only its children become top-level
            // entries.
            if (mikotoModel != null)
            {
                foreach (Node node in mikotoModel.Root.Children)
                {
                    nodeTreeView.Nodes.Add(CreateTreeNode(node));
                }
            }
        }

        /// <summary>モデルからツリーノード作成</summary>
        private TreeNode CreateTreeNode(Node node)
        {
            // Recurses once per hierarchy level; each tree node holds only the name, so later
            // lookups find the model node by name text.
            TreeNode trNode = new TreeNode(node.Name);
            foreach (Node childNode in node.Children)
            {
                TreeNode childTreeNode = CreateTreeNode(childNode);
                trNode.Nodes.Add(childTreeNode);
            }
            return trNode;
        }

        /// <summary>ツリークリア</summary>
        private void ClearNodeTree()
        {
            nodeTreeView.Nodes.Clear();
        }

        /// <summary>アニメーションリスト生成</summary>
        private void BuildAnimationList()
        {
            // Every animation is added already checked, so all are exported unless the user
            // unchecks some; callers must make sure the model is non-null first.
            foreach (TellaLor.Scene.ModelAnimation mdlAnim in mikotoModel.ModelAnimationList)
            {
                animationCheckedListBox.Items.Add(mdlAnim.Name, true);
            }
        }

        /// <summary>アニメーションリストクリア</summary>
        private void ClearAnimationList()
        {
            animationCheckedListBox.Items.Clear();
        }

        /// <summary>ノードアニメーションリスト生成</summary>
        private void BuildNodeAnimationList()
        {
            //いったんクリア
            ClearNodeAnimationList();

            //読み込んだ条件がそろっていない場合もクリア
            string nodeName = "";
            // Both a tree node and an animation must be selected; the animation used is the
            // selected list item, whatever its check state.
            if (nodeTreeView.SelectedNode != null)
            {
                nodeName = nodeTreeView.SelectedNode.Text;
            }
            string animationName = "";
            if (animationCheckedListBox.SelectedItem != null)
            {
                animationName = animationCheckedListBox.SelectedItem.ToString();
            }
            if (string.IsNullOrEmpty(nodeName) == true || string.IsNullOrEmpty(animationName) == true)
            {
                return;
            }

            //選択してあるアニメーションを利用できる状態にする
            foreach (TellaLor.Scene.ModelAnimation mdlAnim in mikotoModel.ModelAnimationList)
            {
                // Only the first animation with a matching name is used, and it is set before the
                // node's keys are read below.
                if (animationName == mdlAnim.Name)
                {
                    mdlAnim.SetAnimation();
                    break;
                }
            }

            //ノード名から対応するノードを探して、ノードアニメーションキーをリストビューに設定
            foreach (TellaLor.Scene.ModelNode mdlNode in mikotoModel.NodeList)
            {
                // If several nodes share a name, the first in NodeList is shown, whichever tree
                // node was clicked.
                if (nodeName == mdlNode.Name)
                {
                    BuildNodeAnimationKeyList(mdlNode);
                    break;
                }
            }
        }

        /// <summary>ノードアニメーション ヘルパー クラス</summary>
        private class AnimationKeyFrameMatch
        {
            /// <summary>
            /// Frame holder whose Equal and Large methods serve as FindIndex predicates: Equal
            /// finds a row for the same frame, Large finds the first later row, which is the
            /// insertion point that keeps the list in frame order.
            /// </summary>
            private int frame = 0;
            public AnimationKeyFrameMatch(int frame)
            {
                this.frame = frame;
            }
            public bool Equal(AnimationKey key)
            {
                return key.frame == frame;
            }
            public bool Large(AnimationKey key)
            {
                return key.frame > frame;
            }
        }

        /// <summary>ノードアニメーションリストを構成する構造体</summary>
        private struct AnimationKey
        {
            /// <summary>
            /// A value type, so an element read from the list is a copy and must be written back by
            /// index after changes.
            /// </summary>
            public int frame;
            public bool useTranslate;
            public Vector3 translate;
            public bool useRotate;
            public Vector3 rotate;
            public bool useVisible;
            public bool visible;
        }

        /// <summary>ノードアニメーションキー作成</summary>
        private void BuildNodeAnimationKeyList(ModelNode node)
        {
            //ノードからアニメーションキーをコレクションに統合する
            List<AnimationKey> keyList = new List<AnimationKey>();
            // With no node animation the key list stays empty, as the caller has already cleared
            // it.
            if (node.NodeAnimation == null)
            {
                return;
            }

            //回転
            foreach (TellaLor.Scene.VectorKey key in node.NodeAnimation.RotateKeyList)
            {
                AnimationKey tmpKey = new AnimationKey();
                // Adding 0.5 before truncating rounds the time to the nearest frame: 3.4 gives 3,
                // 3.5 gives 4.
                tmpKey.frame = (int)(key.time + 0.5f);
                tmpKey.useTranslate = false;
                tmpKey.useRotate = true;
                tmpKey.rotate = key.value;
                tmpKey.useVisible = false;
                keyList.Add(tmpKey);
            }
            //平行移動
            foreach (TellaLor.Scene.VectorKey key in node.NodeAnimation.TranslateKeyList)
            {
                // A translation key either fills in the row already at its frame or becomes a new
                // row; with rows at frames 0 and 10, a key at 5 is inserted at index 1 and a key
                // at 10 updates the frame-10 row.
                int frame = (int)(key.time + 0.5f);
                AnimationKeyFrameMatch match = new AnimationKeyFrameMatch(frame);
                int index = keyList.FindIndex(match.Equal);
                AnimationKey tmpKey = new AnimationKey();
                if (index != -1)
                {
                    // Copies the existing row so its rotation fields are kept when the translation
                    // is added.
                    tmpKey = keyList[index];
                }
                else
                {
                    tmpKey.frame = frame;
                }
                tmpKey.useTranslate = true;
                tmpKey.translate = key.value;
                if (index != -1)
                {
                    // Writes the changed copy back, since changing tmpKey alone would leave the
                    // list row untouched.
                    keyList[index] = tmpKey;
                }
                else
                {
                    // When no row has a later frame, the new row belongs at the end.
                    int idx2 = keyList.FindIndex(match.Large);
                    if (idx2 != -1)
                    {
                        keyList.Insert(idx2, tmpKey);
                    }
                    else
                    {
                        keyList.Add(tmpKey);
                    }
                }
            }
            //可視非可視
            foreach (TellaLor.Scene.BoolKey key in node.NodeAnimation.VisibilityKeyList)
            {
                // Merges visibility keys the same way as translation keys, keeping the frame
                // order.
                int frame = (int)(key.time + 0.5f);
                AnimationKeyFrameMatch match = new AnimationKeyFrameMatch(frame);
                int index = keyList.FindIndex(match.Equal);
                AnimationKey tmpKey = new AnimationKey();
                if (index != -1)
                {
                    tmpKey = keyList[index];
                }
                else
                {
                    tmpKey.frame = frame;
                }
                tmpKey.useVisible = true;
                tmpKey.visible = key.value;
                if (index != -1)
                {
                    keyList[index] = tmpKey;
                }
                else
                {
                    int idx2 = keyList.FindIndex(match.Large);
                    if (idx2 != -1)
                    {
                        keyList.Insert(idx2, tmpKey);
                    }
                    else
                    {
                        keyList.Add(tmpKey);
                    }
                }
            }

            //整理した情報をリストビューに表示
            foreach (AnimationKey key in keyList)
            {
                // Cells follow the designer's column order of frame, TX to TZ, RX to RZ and
                // Visible; empty strings fill channels a frame lacks so later cells stay in their
                // columns.
                ListViewItem item = new ListViewItem(key.frame.ToString());
                if (key.useTranslate == true)
                {
                    item.SubItems.Add(key.translate.x.ToString());
                    item.SubItems.Add(key.translate.y.ToString());
                    item.SubItems.Add(key.translate.z.ToString());
                }
                else
                {
                    item.SubItems.Add("");
                    item.SubItems.Add("");
                    item.SubItems.Add("");
                }
                if (key.useRotate == true)
                {
                    // Rotation values are passed through Util.RadToDegree before being shown.
                    item.SubItems.Add(Util.RadToDegree(key.rotate.x).ToString());
                    item.SubItems.Add(Util.RadToDegree(key.rotate.y).ToString());
                    item.SubItems.Add(Util.RadToDegree(key.rotate.z).ToString());
                }
                else
                {
                    item.SubItems.Add("");
                    item.SubItems.Add("");
                    item.SubItems.Add("");
                }
                if (key.useVisible == true)
                {
                    if (key.visible == true)
                    {
                        item.SubItems.Add("on");
                    }
                    else
                    {
                        item.SubItems.Add("off");
                    }

                }
                else
                {
                    item.SubItems.Add("");
                }
                nodeAnimationListView.Items.Add(item);
            }
        }

        /// <summary>ノードアニメーションリストクリア</summary>
        private void ClearNodeAnimationList()
        {
            nodeAnimationListView.Items.Clear();
        }

        //イベントハンドラ

        /// <summary>ツリーノードが選択された</summary>
        private void nodeTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Both selection handlers rebuild from the current state of both controls, so the list
            // is refreshed from either side.
            BuildNodeAnimationList();
        }

        /// <summary>アニメーションが選択された</summary>
        private void animationCheckedListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            BuildNodeAnimationList();
        }

        /// <summary>「アニメーションをまとめて出力する」チェックボックスが変更された</summary>
        private void exportOneAnimationCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The dummy frames and animation name are used only when animations are exported
            // together, so these controls follow the check box.
            dummyFrameGroupBox.Enabled = exportOneAnimationCheckBox.Checked;
            animationNameLabel.Enabled = exportOneAnimationCheckBox.Checked;
            animationNameTextBox.Enabled = exportOneAnimationCheckBox.Checked;
        }

        /// <summary>ヘルプを開く</summary>
        private void openHelpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Help.ShowHelp(null, "MikotoToFBX.chm");
        }

        /// <summary>名前変換の設定</summary>
        private void replaceNameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The model is passed even when none is loaded.
            NameReplaceForm form = new NameReplaceForm(config);
            form.Model = mikotoModel;
            form.ShowDialog();

            //ツリー表示を新しい名前に変更
            ClearNodeTree();
            BuildNodeTree();
        }

        /// <summary>フォーム閉じる</summary>
        private void MikotoToFBXForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // フォーム状態保存
            config.StartFrame = (float)startFrameNumericUpDown.Value;
            // Writes back the same settings the constructor read, so the next form built from this
            // config starts with them; the int casts drop any fraction.
            config.ExportOneAnimation = exportOneAnimationCheckBox.Checked;
            config.AnimationName = animationNameTextBox.Text;
            config.BeginDummyFrame = (int)beginDummyFrameNumericUpDown.Value;
            config.EndDummyFrame = (int)endDummyFrameNumericUpDown.Value;
        }

        /// <summary>スキンのチェック</summary>
        private void checkSkinToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // With no model loaded, the menu item does nothing.
            if (mikotoModel != null)
            {
                CheckSkinForm checkSkinForm = new CheckSkinForm(config);
                checkSkinForm.Model = mikotoModel;

                checkSkinForm.ShowDialog();
            }
        }
    }
}
