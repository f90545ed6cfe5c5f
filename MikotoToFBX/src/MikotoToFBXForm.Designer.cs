using System;
using System.Drawing;
using System.Windows.Forms;

namespace MikotoToFBX
{
    public partial class MikotoToFBXForm
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.convertButton = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.nodeTreeView = new System.Windows.Forms.TreeView();
            this.animationCheckedListBox = new System.Windows.Forms.CheckedListBox();
            this.nodeAnimationListView = new System.Windows.Forms.ListView();
            this.frameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.txColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.tyColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.tzColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.rxColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.ryColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.rzColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.visibleColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.startFrameNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.animationNameTextBox = new System.Windows.Forms.TextBox();
            this.startFrameLabel = new System.Windows.Forms.Label();
            this.animationNameLabel = new System.Windows.Forms.Label();
            this.dummyFrameGroupBox = new System.Windows.Forms.GroupBox();
            this.endDummyFrameNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.beginDummyFrameNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.endDummyFrameLabel = new System.Windows.Forms.Label();
            this.beginDummyFrameLabel = new System.Windows.Forms.Label();
            this.exportOneAnimationCheckBox = new System.Windows.Forms.CheckBox();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.replaceNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openHelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkSkinToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.startFrameNumericUpDown)).BeginInit();
            this.dummyFrameGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.endDummyFrameNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beginDummyFrameNumericUpDown)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // convertButton
            // 
            this.convertButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.convertButton.Enabled = false;
            this.convertButton.Location = new System.Drawing.Point(299, 509);
            this.convertButton.Name = "convertButton";
            this.convertButton.Size = new System.Drawing.Size(75, 23);
            this.convertButton.TabIndex = 7;
            this.convertButton.Text = "変換";
            this.convertButton.UseVisualStyleBackColor = true;
            this.convertButton.Click += new System.EventHandler(this.convertButton_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 24);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.nodeAnimationListView);
            this.splitContainer1.Panel2.Controls.Add(this.startFrameNumericUpDown);
            this.splitContainer1.Panel2.Controls.Add(this.animationNameTextBox);
            this.splitContainer1.Panel2.Controls.Add(this.startFrameLabel);
            this.splitContainer1.Panel2.Controls.Add(this.animationNameLabel);
            this.splitContainer1.Panel2.Controls.Add(this.convertButton);
            this.splitContainer1.Panel2.Controls.Add(this.dummyFrameGroupBox);
            this.splitContainer1.Panel2.Controls.Add(this.exportOneAnimationCheckBox);
            this.splitContainer1.Size = new System.Drawing.Size(794, 544);
            this.splitContainer1.SplitterDistance = 284;
            this.splitContainer1.TabIndex = 16;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.nodeTreeView);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.animationCheckedListBox);
            this.splitContainer2.Size = new System.Drawing.Size(284, 544);
            this.splitContainer2.SplitterDistance = 138;
            this.splitContainer2.TabIndex = 0;
            // 
            // nodeTreeView
            // 
            this.nodeTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nodeTreeView.HideSelection = false;
            this.nodeTreeView.Location = new System.Drawing.Point(0, 0);
            this.nodeTreeView.Name = "nodeTreeView";
            this.nodeTreeView.Size = new System.Drawing.Size(138, 544);
            this.nodeTreeView.TabIndex = 0;
            this.nodeTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.nodeTreeView_AfterSelect);
            // 
            // animationCheckedListBox
            // 
            this.animationCheckedListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.animationCheckedListBox.FormattingEnabled = true;
            this.animationCheckedListBox.IntegralHeight = false;
            this.animationCheckedListBox.Location = new System.Drawing.Point(0, 0);
            this.animationCheckedListBox.Name = "animationCheckedListBox";
            this.animationCheckedListBox.Size = new System.Drawing.Size(142, 544);
            this.animationCheckedListBox.TabIndex = 0;
            this.animationCheckedListBox.SelectedIndexChanged += new System.EventHandler(this.animationCheckedListBox_SelectedIndexChanged);
            // 
            // nodeAnimationListView
            // 
            this.nodeAnimationListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.nodeAnimationListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.frameColumnHeader,
            this.txColumnHeader,
            this.tyColumnHeader,
            this.tzColumnHeader,
            this.rxColumnHeader,
            this.ryColumnHeader,
            this.rzColumnHeader,
            this.visibleColumnHeader});
            this.nodeAnimationListView.Location = new System.Drawing.Point(2, 3);
            this.nodeAnimationListView.Name = "nodeAnimationListView";
            this.nodeAnimationListView.Size = new System.Drawing.Size(492, 413);
            this.nodeAnimationListView.TabIndex = 0;
            this.nodeAnimationListView.UseCompatibleStateImageBehavior = false;
            this.nodeAnimationListView.View = System.Windows.Forms.View.Details;
            // 
            // frameColumnHeader
            // 
            this.frameColumnHeader.Text = "フレーム";
            this.frameColumnHeader.Width = 55;
            // 
            // txColumnHeader
            // 
            this.txColumnHeader.Text = "TX";
            this.txColumnHeader.Width = 55;
            // 
            // tyColumnHeader
            // 
            this.tyColumnHeader.Text = "TY";
            this.tyColumnHeader.Width = 55;
            // 
            // tzColumnHeader
            // 
            this.tzColumnHeader.Text = "TZ";
            this.tzColumnHeader.Width = 55;
            // 
            // rxColumnHeader
            // 
            this.rxColumnHeader.Text = "RX";
            this.rxColumnHeader.Width = 55;
            // 
            // ryColumnHeader
            // 
            this.ryColumnHeader.Text = "RY";
            this.ryColumnHeader.Width = 55;
            // 
            // rzColumnHeader
            // 
            this.rzColumnHeader.Text = "RZ";
            this.rzColumnHeader.Width = 55;
            // 
            // visibleColumnHeader
            // 
            this.visibleColumnHeader.Text = "Visible";
            // 
            // startFrameNumericUpDown
            // 
            this.startFrameNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.startFrameNumericUpDown.DecimalPlaces = 3;
            this.startFrameNumericUpDown.Location = new System.Drawing.Point(107, 422);
            this.startFrameNumericUpDown.Name = "startFrameNumericUpDown";
            this.startFrameNumericUpDown.Size = new System.Drawing.Size(50, 19);
            this.startFrameNumericUpDown.TabIndex = 1;
            // 
            // animationNameTextBox
            // 
            this.animationNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.animationNameTextBox.Enabled = false;
            this.animationNameTextBox.Location = new System.Drawing.Point(274, 444);
            this.animationNameTextBox.Name = "animationNameTextBox";
            this.animationNameTextBox.Size = new System.Drawing.Size(100, 19);
            this.animationNameTextBox.TabIndex = 4;
            // 
            // startFrameLabel
            // 
            this.startFrameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.startFrameLabel.AutoSize = true;
            this.startFrameLabel.Location = new System.Drawing.Point(9, 424);
            this.startFrameLabel.Name = "startFrameLabel";
            this.startFrameLabel.Size = new System.Drawing.Size(77, 12);
            this.startFrameLabel.TabIndex = 0;
            this.startFrameLabel.Text = "スタートフレーム";
            // 
            // animationNameLabel
            // 
            this.animationNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.animationNameLabel.AutoSize = true;
            this.animationNameLabel.Enabled = false;
            this.animationNameLabel.Location = new System.Drawing.Point(190, 447);
            this.animationNameLabel.Name = "animationNameLabel";
            this.animationNameLabel.Size = new System.Drawing.Size(78, 12);
            this.animationNameLabel.TabIndex = 3;
            this.animationNameLabel.Text = "アニメーション名";
            // 
            // dummyFrameGroupBox
            // 
            this.dummyFrameGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.dummyFrameGroupBox.Controls.Add(this.endDummyFrameNumericUpDown);
            this.dummyFrameGroupBox.Controls.Add(this.beginDummyFrameNumericUpDown);
            this.dummyFrameGroupBox.Controls.Add(this.endDummyFrameLabel);
            this.dummyFrameGroupBox.Controls.Add(this.beginDummyFrameLabel);
            this.dummyFrameGroupBox.Enabled = false;
            this.dummyFrameGroupBox.Location = new System.Drawing.Point(3, 469);
            this.dummyFrameGroupBox.Name = "dummyFrameGroupBox";
            this.dummyFrameGroupBox.Size = new System.Drawing.Size(170, 63);
            this.dummyFrameGroupBox.TabIndex = 5;
            this.dummyFrameGroupBox.TabStop = false;
            this.dummyFrameGroupBox.Text = "ダミーフレーム";
            // 
            // endDummyFrameNumericUpDown
            // 
            this.endDummyFrameNumericUpDown.Location = new System.Drawing.Point(104, 38);
            this.endDummyFrameNumericUpDown.Name = "endDummyFrameNumericUpDown";
            this.endDummyFrameNumericUpDown.Size = new System.Drawing.Size(50, 19);
            this.endDummyFrameNumericUpDown.TabIndex = 3;
            this.endDummyFrameNumericUpDown.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // beginDummyFrameNumericUpDown
            // 
            this.beginDummyFrameNumericUpDown.Location = new System.Drawing.Point(104, 13);
            this.beginDummyFrameNumericUpDown.Name = "beginDummyFrameNumericUpDown";
            this.beginDummyFrameNumericUpDown.Size = new System.Drawing.Size(50, 19);
            this.beginDummyFrameNumericUpDown.TabIndex = 1;
            this.beginDummyFrameNumericUpDown.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // endDummyFrameLabel
            // 
            this.endDummyFrameLabel.AutoSize = true;
            this.endDummyFrameLabel.Location = new System.Drawing.Point(6, 40);
            this.endDummyFrameLabel.Name = "endDummyFrameLabel";
            this.endDummyFrameLabel.Size = new System.Drawing.Size(92, 12);
            this.endDummyFrameLabel.TabIndex = 2;
            this.endDummyFrameLabel.Text = "終了ダミーフレーム";
            // 
            // beginDummyFrameLabel
            // 
            this.beginDummyFrameLabel.AutoSize = true;
            this.beginDummyFrameLabel.Location = new System.Drawing.Point(6, 15);
            this.beginDummyFrameLabel.Name = "beginDummyFrameLabel";
            this.beginDummyFrameLabel.Size = new System.Drawing.Size(92, 12);
            this.beginDummyFrameLabel.TabIndex = 0;
            this.beginDummyFrameLabel.Text = "開始ダミーフレーム";
            // 
            // exportOneAnimationCheckBox
            // 
            this.exportOneAnimationCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.exportOneAnimationCheckBox.AutoSize = true;
            this.exportOneAnimationCheckBox.Location = new System.Drawing.Point(11, 447);
            this.exportOneAnimationCheckBox.Name = "exportOneAnimationCheckBox";
            this.exportOneAnimationCheckBox.Size = new System.Drawing.Size(173, 16);
            this.exportOneAnimationCheckBox.TabIndex = 2;
            this.exportOneAnimationCheckBox.Text = "アニメーションをまとめて出力する";
            this.exportOneAnimationCheckBox.UseVisualStyleBackColor = true;
            this.exportOneAnimationCheckBox.CheckedChanged += new System.EventHandler(this.exportOneAnimationCheckBox_CheckedChanged);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(794, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(66, 20);
            this.fileToolStripMenuItem.Text = "ファイル(&F)";
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.openToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
            this.openToolStripMenuItem.Text = "開く(&O)";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.replaceNameToolStripMenuItem,
            this.checkSkinToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(56, 20);
            this.editToolStripMenuItem.Text = "編集(&E)";
            // 
            // replaceNameToolStripMenuItem
            // 
            this.replaceNameToolStripMenuItem.Name = "replaceNameToolStripMenuItem";
            this.replaceNameToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.replaceNameToolStripMenuItem.Text = "名前変換";
            this.replaceNameToolStripMenuItem.Click += new System.EventHandler(this.replaceNameToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openHelpToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(62, 20);
            this.helpToolStripMenuItem.Text = "ヘルプ(&H)";
            // 
            // openHelpToolStripMenuItem
            // 
            this.openHelpToolStripMenuItem.Name = "openHelpToolStripMenuItem";
            this.openHelpToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.openHelpToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.openHelpToolStripMenuItem.Text = "ヘルプを開く";
            this.openHelpToolStripMenuItem.Click += new System.EventHandler(this.openHelpToolStripMenuItem_Click);
            // 
            // checkSkinToolStripMenuItem
            // 
            this.checkSkinToolStripMenuItem.Name = "checkSkinToolStripMenuItem";
            this.checkSkinToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.checkSkinToolStripMenuItem.Text = "スキンをチェック";
            this.checkSkinToolStripMenuItem.Click += new System.EventHandler(this.checkSkinToolStripMenuItem_Click);
            // 
            // MikotoToFBXForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(794, 568);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MikotoToFBXForm";
            this.Text = "MikotoToFBX";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MikotoToFBXForm_FormClosing);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.startFrameNumericUpDown)).EndInit();
            this.dummyFrameGroupBox.ResumeLayout(false);
            this.dummyFrameGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.endDummyFrameNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beginDummyFrameNumericUpDown)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Button convertButton;
        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;
        private TreeView nodeTreeView;
        private ListView nodeAnimationListView;
        private CheckedListBox animationCheckedListBox;
        private ColumnHeader frameColumnHeader;
        private ColumnHeader txColumnHeader;
        private ColumnHeader tyColumnHeader;
        private ColumnHeader tzColumnHeader;
        private ColumnHeader rxColumnHeader;
        private ColumnHeader ryColumnHeader;
        private ColumnHeader rzColumnHeader;
        private ColumnHeader visibleColumnHeader;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private Label beginDummyFrameLabel;
        private CheckBox exportOneAnimationCheckBox;
        private GroupBox dummyFrameGroupBox;
        private NumericUpDown endDummyFrameNumericUpDown;
        private NumericUpDown beginDummyFrameNumericUpDown;
        private Label endDummyFrameLabel;
        private NumericUpDown startFrameNumericUpDown;
        private Label startFrameLabel;
        private TextBox animationNameTextBox;
        private Label animationNameLabel;
        private ToolStripMenuItem openHelpToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem replaceNameToolStripMenuItem;
        private ToolStripMenuItem checkSkinToolStripMenuItem;
    }
}
