/*
 * Keeps a list of source-to-target name mappings, shows it in a ListView, stores it in the
 * AppConfig and applies it to a model's nodes and materials. The constructor loads the saved
 * mappings from config.ReplaceNameList. Assigning Model adds every node and material name with an
 * empty target and enables the replace button. Clicking replace renames objects in that model in
 * place, gives duplicate targets numeric suffixes and lists the changes in a ResultForm. Closing
 * the form writes the list back to the config.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Collections.ObjectModel;

namespace MikotoToFBX
{

    /// <summary>
    /// A source and target name pair. An empty AfterName means the source name is kept. Being a
    /// struct, a value read from the list is a copy, so entries are changed by assigning a whole
    /// new value at an index.
    /// </summary>
    public struct ReplaceName
    {
        public string BeforeName;
        public string AfterName;

        public ReplaceName(string src, string dest)
        {
            BeforeName = src;
            AfterName = dest;
        }

        /// <summary>
        /// Compares BeforeName only, ordinal and case-sensitive. It is the FindIndex predicate, so
        /// one source name has at most one entry.
        /// </summary>
        public bool MatchSrcName(ReplaceName name)
        {
            return BeforeName == name.BeforeName;
        }
    }

    public class NameReplaceForm : Form
    {
        /// <summary>
        /// Null until the Model setter receives a model. replaceButton_Click returns early while it
        /// is null and otherwise renames this model's objects directly.
        /// </summary>
        private TellaLor.Scene.Model model;
        AppConfig config;
        /// <summary>
        /// Index i of this list and row i of replaceNameListView always describe the same mapping.
        /// Every add, replace and delete changes both at the same index, and the delete and
        /// selection handlers rely on that.
        /// </summary>
        List<ReplaceName> replaceNameList = new List<ReplaceName>();
        /// <summary>
        /// Wraps the live list instead of a copy, so ReplaceNameList shows later edits without
        /// allowing changes.
        /// </summary>
        ReadOnlyCollection<ReplaceName> readOnlyReplaceNameList;

        private IContainer components;
        private ListView replaceNameListView;
        private ColumnHeader srcColumnHeader;
        private ColumnHeader destColumnHeader;
        private Button addButton;
        private TextBox afterNameTextBox;
        private Label afterNameLabel;
        private Label beforeNameLabel;
        private TextBox beforeNameTextBox;
        private Button deleteButton;
        private Button replaceButton;

        public NameReplaceForm(AppConfig config)
        {
            InitializeComponent();
            readOnlyReplaceNameList = new ReadOnlyCollection<ReplaceName>(replaceNameList);
            this.config = config;
            // Saved entries are added with replace true. If the config holds two entries for one
            // source name, the later target overwrites the earlier one in the first entry's row.
            foreach (var name in config.ReplaceNameList)
            {
                AddReplaceName(name, true);
            }
        }

        /// <summary>
        /// With replace false, an existing entry for the same source name is kept as it is. With
        /// true, its target is overwritten in place and the entry keeps its row position.
        /// </summary>
        public void AddReplaceName(ReplaceName replaceName, bool replace)
        {
            // FindIndex returns the first index whose BeforeName equals the new source name, or -1
            // when there is none.
            int matchIndex = replaceNameList.FindIndex(replaceName.MatchSrcName);
            if (matchIndex == -1)
            {
                replaceNameList.Add(replaceName);
                // The row is added right after the list entry so both indices match. The target
                // goes in subitem 1, which the replace branch below updates.
                var item = replaceNameListView.Items.Add(replaceName.BeforeName);
                item.SubItems.Add(replaceName.AfterName);
            }
            else
            {
                if (replace)
                {
                    replaceNameList[matchIndex] = replaceName;
                    replaceNameListView.Items[matchIndex].SubItems[1].Text = replaceName.AfterName;
                }
            }
        }

        /// <summary>
        /// Both boxes must be filled, so entries with an empty target only come from a loaded
        /// model.
        /// </summary>
        private void addButton_Click(object sender, System.EventArgs e)
        {
            // For example, with "Bone" already listed, entering Bone and Arm overwrites that row's
            // target with Arm instead of adding a second row.
            if (!string.IsNullOrEmpty(beforeNameTextBox.Text) &&
                !string.IsNullOrEmpty(afterNameTextBox.Text))
            {
                var srcName = beforeNameTextBox.Text;
                var destName = afterNameTextBox.Text;
                var replaceName = new ReplaceName(srcName, destName);
                AddReplaceName(replaceName, true);
            }
        }

        /// <summary>
        /// Nodes and materials share one used-name list, so a material cannot take a name held by
        /// any earlier node or material, whether renamed or not. Duplicate targets get a counter:
        /// if "Arm" is taken, the next one becomes "Arm1", then "Arm2".
        /// </summary>
        private void replaceButton_Click(object sender, System.EventArgs e)
        {
            if (model == null)
            {
                return;
            }
            // Collects each final name in visit order, nodes first and then materials, and is used
            // to find taken targets.
            List<string> nameList = new List<string>();
            StringBuilder builder = new StringBuilder();
            foreach (var node in model.NodeList)
            {
                var searchName = new ReplaceName(node.Name, "");
                var nameIndex = replaceNameList.FindIndex(searchName.MatchSrcName);
                if (nameIndex != -1)
                {
                    var name = replaceNameList[nameIndex];
                    // An empty target means the name stays as it is; it still counts as used
                    // below.
                    if (!string.IsNullOrEmpty(name.AfterName))
                    {
                        string nodeName = name.AfterName;
                        // The counter restarts at 1 for each object and is always appended to the
                        // plain target. So with "Arm" and "Arm1" taken, the loop tries Arm1 and
                        // then settles on Arm2.
                        int index = 1;
                        while(nameList.Contains(nodeName))
                        {
                            nodeName = name.AfterName + index;
                            ++index;
                        }

                        // Nothing is logged when the final name equals the current one, for
                        // example a node already called Arm mapped to Arm.
                        if (node.Name != nodeName)
                        {
                            builder.Append("Node Name : " + node.Name + " -> " + nodeName + "\r\n");
                        }
                        node.Name = nodeName;
                    }
                }
                // Names that were not renamed are added without any duplicate check, so two
                // unmapped objects can keep the same name. Either one still blocks later targets.
                nameList.Add(node.Name);
            }

            foreach (var material in model.MaterialList)
            {
                var searchName = new ReplaceName(material.Name, "");
                var nameIndex = replaceNameList.FindIndex(searchName.MatchSrcName);
                if (nameIndex != -1)
                {
                    var name = replaceNameList[nameIndex];
                    if (!string.IsNullOrEmpty(name.AfterName))
                    {
                        string materialName = name.AfterName;
                        int index = 1;
                        while (nameList.Contains(materialName))
                        {
                            materialName = name.AfterName + index;
                            ++index;
                        }

                        if (material.Name != materialName)
                        {
                            builder.Append("Material Name : " + material.Name + " -> " + materialName + "\r\n");
                        }
                        material.Name = materialName;
                    }
                }
                nameList.Add(material.Name);
            }
            // The result dialog appears only when at least one name actually changed.
            if (builder.Length > 0)
            {
                var form = new ResultForm();
                form.ResultText = builder.ToString();
                form.ShowDialog();
            }
        }

        /// <summary>
        /// A read-only view. Calling Add, Remove or the indexer setter through this IList throws
        /// NotSupportedException.
        /// </summary>
        public System.Collections.Generic.IList<ReplaceName> ReplaceNameList
        {
            get
            {
                return readOnlyReplaceNameList;
            }
        }

        /// <summary>
        /// Adds every node and material name with an empty target, but never overwrites a saved
        /// mapping. A null model leaves the list and the button untouched.
        /// </summary>
        public TellaLor.Scene.Model Model
        {
            set
            {
                model = value;
                if (model != null)
                {
                    foreach (var node in model.NodeList)
                    {
                        AddReplaceName(new ReplaceName(node.Name, ""), false);
                    }

                    foreach (var material in model.MaterialList)
                    {
                        AddReplaceName(new ReplaceName(material.Name, ""), false);
                    }
                    // This is the only place the button is enabled; the designer starts it
                    // disabled. A later null assignment leaves it enabled, but the click handler
                    // then returns early.
                    replaceButton.Enabled = true;
                }
            }
        }

        private void deleteButton_Click(object sender, System.EventArgs e)
        {
            if (replaceNameListView.SelectedIndices.Count > 0)
            {
                // Only the first selected row is removed.
                int index = replaceNameListView.SelectedIndices[0];
                replaceNameListView.Items.RemoveAt(index);
                replaceNameList.RemoveAt(index);
            }
        }

        /// <summary>
        /// Also fires when an item is deselected, so the boxes show whichever row changed state
        /// last.
        /// </summary>
        private void replaceNameListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // e.ItemIndex indexes replaceNameList directly, which relies on the row and entry
            // indices matching.
            var name = replaceNameList[e.ItemIndex];
            beforeNameTextBox.Text = name.BeforeName;
            afterNameTextBox.Text = name.AfterName;
        }

        /// <summary>
        /// The mapping is written back to the config only here; the config reaches disk when the
        /// application exits.
        /// </summary>
        private void NameReplaceForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // ToArray takes a copy, so edits made after closing do not reach the config until the
            // form closes again.
            config.ReplaceNameList = replaceNameList.ToArray();
        }

        #region 破棄

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.replaceNameListView = new System.Windows.Forms.ListView();
            this.srcColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.destColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.replaceButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.afterNameTextBox = new System.Windows.Forms.TextBox();
            this.afterNameLabel = new System.Windows.Forms.Label();
            this.beforeNameLabel = new System.Windows.Forms.Label();
            this.beforeNameTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // replaceNameListView
            // 
            this.replaceNameListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.replaceNameListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.srcColumnHeader,
            this.destColumnHeader});
            this.replaceNameListView.FullRowSelect = true;
            this.replaceNameListView.GridLines = true;
            this.replaceNameListView.Location = new System.Drawing.Point(12, 12);
            this.replaceNameListView.Name = "replaceNameListView";
            this.replaceNameListView.Size = new System.Drawing.Size(527, 294);
            this.replaceNameListView.TabIndex = 0;
            this.replaceNameListView.UseCompatibleStateImageBehavior = false;
            this.replaceNameListView.View = System.Windows.Forms.View.Details;
            this.replaceNameListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.replaceNameListView_ItemSelectionChanged);
            // 
            // srcColumnHeader
            // 
            this.srcColumnHeader.Text = "変換前";
            this.srcColumnHeader.Width = 250;
            // 
            // destColumnHeader
            // 
            this.destColumnHeader.Text = "変換後";
            this.destColumnHeader.Width = 250;
            // 
            // replaceButton
            // 
            this.replaceButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.replaceButton.Enabled = false;
            this.replaceButton.Location = new System.Drawing.Point(464, 357);
            this.replaceButton.Name = "replaceButton";
            this.replaceButton.Size = new System.Drawing.Size(75, 23);
            this.replaceButton.TabIndex = 6;
            this.replaceButton.Text = "変換";
            this.replaceButton.UseVisualStyleBackColor = true;
            this.replaceButton.Click += new System.EventHandler(this.replaceButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.deleteButton.Location = new System.Drawing.Point(383, 357);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(75, 23);
            this.deleteButton.TabIndex = 5;
            this.deleteButton.Text = "削除";
            this.deleteButton.UseVisualStyleBackColor = true;
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // addButton
            // 
            this.addButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.addButton.Location = new System.Drawing.Point(302, 357);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(75, 23);
            this.addButton.TabIndex = 4;
            this.addButton.Text = "追加・変更";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // afterNameTextBox
            // 
            this.afterNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.afterNameTextBox.Location = new System.Drawing.Point(261, 312);
            this.afterNameTextBox.Name = "afterNameTextBox";
            this.afterNameTextBox.Size = new System.Drawing.Size(149, 19);
            this.afterNameTextBox.TabIndex = 3;
            // 
            // afterNameLabel
            // 
            this.afterNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.afterNameLabel.AutoSize = true;
            this.afterNameLabel.Location = new System.Drawing.Point(214, 315);
            this.afterNameLabel.Name = "afterNameLabel";
            this.afterNameLabel.Size = new System.Drawing.Size(41, 12);
            this.afterNameLabel.TabIndex = 2;
            this.afterNameLabel.Text = "変換後";
            // 
            // beforeNameLabel
            // 
            this.beforeNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.beforeNameLabel.AutoSize = true;
            this.beforeNameLabel.Location = new System.Drawing.Point(12, 315);
            this.beforeNameLabel.Name = "beforeNameLabel";
            this.beforeNameLabel.Size = new System.Drawing.Size(41, 12);
            this.beforeNameLabel.TabIndex = 1;
            this.beforeNameLabel.Text = "変換前";
            // 
            // beforeNameTextBox
            // 
            this.beforeNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.beforeNameTextBox.Location = new System.Drawing.Point(59, 312);
            this.beforeNameTextBox.Name = "beforeNameTextBox";
            this.beforeNameTextBox.Size = new System.Drawing.Size(149, 19);
            this.beforeNameTextBox.TabIndex = 0;
            // 
            // NameReplaceForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(551, 392);
            this.Controls.Add(this.replaceNameListView);
            this.Controls.Add(this.afterNameTextBox);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.afterNameLabel);
            this.Controls.Add(this.deleteButton);
            this.Controls.Add(this.beforeNameTextBox);
            this.Controls.Add(this.beforeNameLabel);
            this.Controls.Add(this.replaceButton);
            this.Name = "NameReplaceForm";
            this.Text = "名前変更";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NameReplaceForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
