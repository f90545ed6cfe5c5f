/*
 * Displays a text report to the user: callers set ResultText, which replaces the whole content of
 * one text box. The box fills the window, is multi-line and read-only, scrolls both ways and does
 * not wrap, so long report lines stay whole and can be scrolled sideways. Dispose releases the
 * components container before the base form.
 */
using System.Windows.Forms;

namespace MikotoToFBX
{
    /// <summary>
    /// Shows a report (name changes, skin check) in a read-only text box.
    /// </summary>
    public class ResultForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private TextBox resultTextBox;

        public ResultForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The text uses "\r\n" line ends.
        /// </summary>
        public string ResultText
        {
            // Each set discards the earlier report instead of appending to it.
            set { resultTextBox.Text = value; }
        }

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
            this.resultTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // resultTextBox
            // 
            this.resultTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.resultTextBox.Location = new System.Drawing.Point(0, 0);
            this.resultTextBox.Multiline = true;
            this.resultTextBox.Name = "resultTextBox";
            this.resultTextBox.ReadOnly = true;
            this.resultTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.resultTextBox.Size = new System.Drawing.Size(484, 361);
            this.resultTextBox.TabIndex = 0;
            this.resultTextBox.WordWrap = false;
            // 
            // ResultForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 361);
            this.Controls.Add(this.resultTextBox);
            this.Name = "ResultForm";
            this.Text = "結果";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
