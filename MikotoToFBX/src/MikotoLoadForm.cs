/*
 * Collects the MKI, MKM and MQO paths and five conversion options in a modal dialog, then builds a
 * model from them when OK is pressed. The constructor copies the options from the shared AppConfig
 * into the checkboxes, and MikotoLoadForm_FormClosing copies them back, so the config is the state
 * that carries across uses of the dialog. On OK the MKI file and an optional MKM file are loaded
 * and handed with the options to a MikotoConverter, whose CreateModel result is exposed through
 * LoadModel. Two options are enabled only while their parent checkbox is on.
 */
using System;
using System.IO;
using System.Windows.Forms;

using TellaLor.File;

namespace MikotoToFBX
{
    public class MikotoLoadForm : Form
    {
        private System.ComponentModel.IContainer components;
        private Button openMqoButton;
        private TextBox mqoFileNameTextBox;
        private Label mqoLabel;
        private Button openMkmButton;
        private TextBox mkmFileNameTextBox;
        private Label mkmLabel;
        private Button openMkiButton;
        private TextBox mkiFileNameTextBox;
        private Label mkiLabel;
        private CheckBox removeLocateCheckBox;
        private CheckBox loopAddFrameCheckBox;
        private CheckBox bakeCheckBox;
        private CheckBox removeLowestLocateCheckBox;
        /// <summary>
        /// Written only by a CreateModel call that returns in okButton_Click and read through
        /// LoadModel.
        /// </summary>
        private TellaLor.Scene.Model mikotoModel;
        private Button okButton;
        private Button cancelButton;
        private CheckBox allSkinCheckBox;
        /// <summary>
        /// Supplied by the caller and kept by reference, so the values written in
        /// MikotoLoadForm_FormClosing are visible to the caller after the dialog closes.
        /// </summary>
        AppConfig config;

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

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.openMqoButton = new System.Windows.Forms.Button();
            this.mqoFileNameTextBox = new System.Windows.Forms.TextBox();
            this.mqoLabel = new System.Windows.Forms.Label();
            this.openMkmButton = new System.Windows.Forms.Button();
            this.mkmFileNameTextBox = new System.Windows.Forms.TextBox();
            this.mkmLabel = new System.Windows.Forms.Label();
            this.openMkiButton = new System.Windows.Forms.Button();
            this.mkiFileNameTextBox = new System.Windows.Forms.TextBox();
            this.mkiLabel = new System.Windows.Forms.Label();
            this.removeLocateCheckBox = new System.Windows.Forms.CheckBox();
            this.loopAddFrameCheckBox = new System.Windows.Forms.CheckBox();
            this.bakeCheckBox = new System.Windows.Forms.CheckBox();
            this.removeLowestLocateCheckBox = new System.Windows.Forms.CheckBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.allSkinCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // openMqoButton
            // 
            this.openMqoButton.Location = new System.Drawing.Point(256, 60);
            this.openMqoButton.Name = "openMqoButton";
            this.openMqoButton.Size = new System.Drawing.Size(24, 23);
            this.openMqoButton.TabIndex = 8;
            this.openMqoButton.Text = "...";
            this.openMqoButton.UseVisualStyleBackColor = true;
            this.openMqoButton.Click += new System.EventHandler(this.openMqoButton_Click);
            // 
            // mqoFileNameTextBox
            // 
            this.mqoFileNameTextBox.Location = new System.Drawing.Point(50, 62);
            this.mqoFileNameTextBox.Name = "mqoFileNameTextBox";
            this.mqoFileNameTextBox.Size = new System.Drawing.Size(200, 19);
            this.mqoFileNameTextBox.TabIndex = 7;
            // 
            // mqoLabel
            // 
            this.mqoLabel.AutoSize = true;
            this.mqoLabel.Location = new System.Drawing.Point(12, 65);
            this.mqoLabel.Name = "mqoLabel";
            this.mqoLabel.Size = new System.Drawing.Size(32, 12);
            this.mqoLabel.TabIndex = 6;
            this.mqoLabel.Text = "MQO:";
            // 
            // openMkmButton
            // 
            this.openMkmButton.Location = new System.Drawing.Point(256, 35);
            this.openMkmButton.Name = "openMkmButton";
            this.openMkmButton.Size = new System.Drawing.Size(24, 23);
            this.openMkmButton.TabIndex = 5;
            this.openMkmButton.Text = "...";
            this.openMkmButton.UseVisualStyleBackColor = true;
            this.openMkmButton.Click += new System.EventHandler(this.openMkmButton_Click);
            // 
            // mkmFileNameTextBox
            // 
            this.mkmFileNameTextBox.Location = new System.Drawing.Point(50, 37);
            this.mkmFileNameTextBox.Name = "mkmFileNameTextBox";
            this.mkmFileNameTextBox.Size = new System.Drawing.Size(200, 19);
            this.mkmFileNameTextBox.TabIndex = 4;
            // 
            // mkmLabel
            // 
            this.mkmLabel.AutoSize = true;
            this.mkmLabel.Location = new System.Drawing.Point(12, 40);
            this.mkmLabel.Name = "mkmLabel";
            this.mkmLabel.Size = new System.Drawing.Size(32, 12);
            this.mkmLabel.TabIndex = 3;
            this.mkmLabel.Text = "MKM:";
            // 
            // openMkiButton
            // 
            this.openMkiButton.Location = new System.Drawing.Point(256, 10);
            this.openMkiButton.Name = "openMkiButton";
            this.openMkiButton.Size = new System.Drawing.Size(24, 23);
            this.openMkiButton.TabIndex = 2;
            this.openMkiButton.Text = "...";
            this.openMkiButton.UseVisualStyleBackColor = true;
            this.openMkiButton.Click += new System.EventHandler(this.openMkiButton_Click);
            // 
            // mkiFileNameTextBox
            // 
            this.mkiFileNameTextBox.Location = new System.Drawing.Point(50, 12);
            this.mkiFileNameTextBox.Name = "mkiFileNameTextBox";
            this.mkiFileNameTextBox.Size = new System.Drawing.Size(200, 19);
            this.mkiFileNameTextBox.TabIndex = 1;
            // 
            // mkiLabel
            // 
            this.mkiLabel.AutoSize = true;
            this.mkiLabel.Location = new System.Drawing.Point(18, 13);
            this.mkiLabel.Name = "mkiLabel";
            this.mkiLabel.Size = new System.Drawing.Size(26, 12);
            this.mkiLabel.TabIndex = 0;
            this.mkiLabel.Text = "MKI:";
            // 
            // removeLocateCheckBox
            // 
            this.removeLocateCheckBox.AutoSize = true;
            this.removeLocateCheckBox.Location = new System.Drawing.Point(12, 87);
            this.removeLocateCheckBox.Name = "removeLocateCheckBox";
            this.removeLocateCheckBox.Size = new System.Drawing.Size(137, 16);
            this.removeLocateCheckBox.TabIndex = 9;
            this.removeLocateCheckBox.Text = "Locateノードを消去する";
            this.removeLocateCheckBox.UseVisualStyleBackColor = true;
            this.removeLocateCheckBox.CheckedChanged += new System.EventHandler(this.removeLocateCheckBox_CheckedChanged);
            // 
            // loopAddFrameCheckBox
            // 
            this.loopAddFrameCheckBox.AutoSize = true;
            this.loopAddFrameCheckBox.Checked = true;
            this.loopAddFrameCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.loopAddFrameCheckBox.Enabled = false;
            this.loopAddFrameCheckBox.Location = new System.Drawing.Point(12, 153);
            this.loopAddFrameCheckBox.Name = "loopAddFrameCheckBox";
            this.loopAddFrameCheckBox.Size = new System.Drawing.Size(166, 16);
            this.loopAddFrameCheckBox.TabIndex = 12;
            this.loopAddFrameCheckBox.Text = "ループの最後にフレームを追加";
            this.loopAddFrameCheckBox.UseVisualStyleBackColor = true;
            // 
            // bakeCheckBox
            // 
            this.bakeCheckBox.AutoSize = true;
            this.bakeCheckBox.Location = new System.Drawing.Point(12, 131);
            this.bakeCheckBox.Name = "bakeCheckBox";
            this.bakeCheckBox.Size = new System.Drawing.Size(140, 16);
            this.bakeCheckBox.TabIndex = 11;
            this.bakeCheckBox.Text = "アニメーションをベイクする";
            this.bakeCheckBox.UseVisualStyleBackColor = true;
            this.bakeCheckBox.CheckedChanged += new System.EventHandler(this.bakeCheckBox_CheckedChanged);
            // 
            // removeLowestLocateCheckBox
            // 
            this.removeLowestLocateCheckBox.AutoSize = true;
            this.removeLowestLocateCheckBox.Enabled = false;
            this.removeLowestLocateCheckBox.Location = new System.Drawing.Point(12, 109);
            this.removeLowestLocateCheckBox.Name = "removeLowestLocateCheckBox";
            this.removeLowestLocateCheckBox.Size = new System.Drawing.Size(175, 16);
            this.removeLowestLocateCheckBox.TabIndex = 10;
            this.removeLowestLocateCheckBox.Text = "末端のLocate ノードも消去する";
            this.removeLowestLocateCheckBox.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(130, 197);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 14;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(211, 197);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 15;
            this.cancelButton.Text = "キャンセル";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // allSkinCheckBox
            // 
            this.allSkinCheckBox.AutoSize = true;
            this.allSkinCheckBox.Location = new System.Drawing.Point(12, 175);
            this.allSkinCheckBox.Name = "allSkinCheckBox";
            this.allSkinCheckBox.Size = new System.Drawing.Size(142, 16);
            this.allSkinCheckBox.TabIndex = 13;
            this.allSkinCheckBox.Text = "すべてスキンメッシュにする";
            this.allSkinCheckBox.UseVisualStyleBackColor = true;
            // 
            // MikotoLoadForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(298, 235);
            this.Controls.Add(this.allSkinCheckBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.removeLocateCheckBox);
            this.Controls.Add(this.loopAddFrameCheckBox);
            this.Controls.Add(this.bakeCheckBox);
            this.Controls.Add(this.removeLowestLocateCheckBox);
            this.Controls.Add(this.openMqoButton);
            this.Controls.Add(this.mqoFileNameTextBox);
            this.Controls.Add(this.mqoLabel);
            this.Controls.Add(this.openMkmButton);
            this.Controls.Add(this.mkmFileNameTextBox);
            this.Controls.Add(this.mkmLabel);
            this.Controls.Add(this.openMkiButton);
            this.Controls.Add(this.mkiFileNameTextBox);
            this.Controls.Add(this.mkiLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "MikotoLoadForm";
            this.Text = "Mikotoデータの読み込み設定";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MikotoLoadForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// InitializeComponent has to run first, because the assignments below touch the controls
        /// and raise CheckedChanged handlers that use them.
        /// </summary>
        public MikotoLoadForm(AppConfig config)
        {
            InitializeComponent();
            this.config = config;
            // Setting Checked raises CheckedChanged only when the value changes. That is enough to
            // enable the dependent boxes, which the designer disables, whenever the loaded
            // settings turn their parent option on.
            removeLocateCheckBox.Checked = config.RemoveLocate;
            // This value is restored even when its box stays disabled, so a saved choice survives
            // while locate removal is off.
            removeLowestLocateCheckBox.Checked = config.RemoveLowestLocate;
            bakeCheckBox.Checked = config.Bake;
            loopAddFrameCheckBox.Checked = config.LoopAddFrame;
            allSkinCheckBox.Checked = config.AllSkin;
        }

        private void openMkiButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "MKI File(*.mki)|*.mki";
            if(dlg.ShowDialog() == DialogResult.OK)
            {
                mkiFileNameTextBox.Text = dlg.FileName;
                MKIFile mki = new MKIFile();
                // This load only feeds the MQO pre-fill. okButton_Click loads the MKI again from
                // the text box path, so editing the box afterwards still takes effect.
                mki.Load(dlg.FileName);
                // Pre-fills the MQO path from the MKI's working directory and character name; the
                // user can still overwrite it.
                mqoFileNameTextBox.Text = Path.Combine(mki.WorkDir, mki.Character.name);
            }
        }

        private void openMkmButton_Click(object sender, EventArgs e)
        {
            // Only the path is stored here; the MKM file is read in okButton_Click.
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "MKM File(*.mkm)|*.mkm";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                mkmFileNameTextBox.Text = dlg.FileName;
            }
        }

        private void openMqoButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "MQO File(*.mqo)|*.mqo";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                mqoFileNameTextBox.Text = dlg.FileName;
            }
        }

        /// <summary>
        /// With no MKI file name the dialog stays open. Otherwise it closes with OK, also after a
        /// load error; LoadModel is then null or still holds an earlier model, so callers must
        /// check it.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            // The paths are read from the text boxes rather than the dialogs, so typed paths work
            // too. The MQO path is not checked and goes to the converter as it is, even when
            // empty.
            string mkiFileName = mkiFileNameTextBox.Text;
            string mkmFileName = mkmFileNameTextBox.Text;
            string mqoFileName = mqoFileNameTextBox.Text;


            if (string.IsNullOrEmpty(mkiFileName))
            {
                MessageBox.Show("MKIファイルが指定されていません");
                return;
            }

            try
            {
                MKIFile mki = new MKIFile();
                mki.Load(mkiFileName);
                MKMFile mkm = null;
                // The MKM motion file is optional; when none is given the converter receives null.
                if (!string.IsNullOrEmpty(mkmFileName))
                {
                    mkm = new MKMFile();
                    mkm.Load(mkmFileName);
                }
                // Every option is assigned before CreateModel is called.
                MikotoConverter cv = new MikotoConverter(mki);
                cv.Mkm = mkm;
                cv.MQOFileName = mqoFileName;
                cv.AllSkin = allSkinCheckBox.Checked;
                cv.Bake = bakeCheckBox.Checked;
                cv.LoopAddFrame = loopAddFrameCheckBox.Checked;
                cv.RemoveLocate = removeLocateCheckBox.Checked;
                cv.RemoveLowest = removeLowestLocateCheckBox.Checked;
                mikotoModel = cv.CreateModel();
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message, "失敗");
            }
            // Setting DialogResult closes the modal dialog, which raises FormClosing and saves the
            // checkbox states.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The lowest-locate option only applies while locate removal is on.
        /// </summary>
        private void removeLocateCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            removeLowestLocateCheckBox.Enabled = removeLocateCheckBox.Checked;
        }

        /// <summary>
        /// Adding a frame at the loop end only applies when baking.
        /// </summary>
        private void bakeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            loopAddFrameCheckBox.Enabled = bakeCheckBox.Checked;
        }

        /// <summary>
        /// Null until a load succeeds.
        /// </summary>
        public TellaLor.Scene.Model LoadModel
        {
            get { return mikotoModel; }
        }

        /// <summary>
        /// Also runs on Cancel, so checkbox changes persist even when loading is cancelled.
        /// </summary>
        private void MikotoLoadForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Disabled boxes are saved with their current Checked value as well.
            config.RemoveLocate = removeLocateCheckBox.Checked;
            config.RemoveLowestLocate = removeLowestLocateCheckBox.Checked;
            config.Bake = bakeCheckBox.Checked;
            config.LoopAddFrame = loopAddFrameCheckBox.Checked;
            config.AllSkin = allSkinCheckBox.Checked;
        }
    }
}
