namespace MikotoToFBX
{
	partial class CheckSkinForm
	{
		/// <summary>
		/// 必要なデザイナー変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナーで生成されたコード

		/// <summary>
		/// デザイナー サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディターで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.checkMinWeightCheckBox = new System.Windows.Forms.CheckBox();
			this.checkMaxWeightCheckBox = new System.Windows.Forms.CheckBox();
			this.checkMinWeightNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.checkMaxWeightNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.checkWeightCountCheckBox = new System.Windows.Forms.CheckBox();
			this.checkWeightCountNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.checkNoWeightCheckBox = new System.Windows.Forms.CheckBox();
			this.runButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.checkMinWeightNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkMaxWeightNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkWeightCountNumericUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// checkMinWeightCheckBox
			// 
			this.checkMinWeightCheckBox.AutoSize = true;
			this.checkMinWeightCheckBox.Checked = true;
			this.checkMinWeightCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkMinWeightCheckBox.Location = new System.Drawing.Point(12, 12);
			this.checkMinWeightCheckBox.Name = "checkMinWeightCheckBox";
			this.checkMinWeightCheckBox.Size = new System.Drawing.Size(143, 16);
			this.checkMinWeightCheckBox.TabIndex = 0;
			this.checkMinWeightCheckBox.Text = "ウェイト値の下限をチェック";
			this.checkMinWeightCheckBox.UseVisualStyleBackColor = true;
			this.checkMinWeightCheckBox.CheckedChanged += new System.EventHandler(this.checkMinWeightCheckBox_CheckedChanged);
			// 
			// checkMaxWeightCheckBox
			// 
			this.checkMaxWeightCheckBox.AutoSize = true;
			this.checkMaxWeightCheckBox.Checked = true;
			this.checkMaxWeightCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkMaxWeightCheckBox.Location = new System.Drawing.Point(12, 37);
			this.checkMaxWeightCheckBox.Name = "checkMaxWeightCheckBox";
			this.checkMaxWeightCheckBox.Size = new System.Drawing.Size(143, 16);
			this.checkMaxWeightCheckBox.TabIndex = 2;
			this.checkMaxWeightCheckBox.Text = "ウェイト値の上限をチェック";
			this.checkMaxWeightCheckBox.UseVisualStyleBackColor = true;
			this.checkMaxWeightCheckBox.CheckedChanged += new System.EventHandler(this.checkMaxWeightCheckBox_CheckedChanged);
			// 
			// checkMinWeightNumericUpDown
			// 
			this.checkMinWeightNumericUpDown.DecimalPlaces = 3;
			this.checkMinWeightNumericUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
			this.checkMinWeightNumericUpDown.Location = new System.Drawing.Point(161, 11);
			this.checkMinWeightNumericUpDown.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            196608});
			this.checkMinWeightNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            196608});
			this.checkMinWeightNumericUpDown.Name = "checkMinWeightNumericUpDown";
			this.checkMinWeightNumericUpDown.Size = new System.Drawing.Size(88, 19);
			this.checkMinWeightNumericUpDown.TabIndex = 1;
			this.checkMinWeightNumericUpDown.Value = new decimal(new int[] {
            999,
            0,
            0,
            196608});
			// 
			// checkMaxWeightNumericUpDown
			// 
			this.checkMaxWeightNumericUpDown.DecimalPlaces = 3;
			this.checkMaxWeightNumericUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
			this.checkMaxWeightNumericUpDown.Location = new System.Drawing.Point(161, 36);
			this.checkMaxWeightNumericUpDown.Maximum = new decimal(new int[] {
            2,
            0,
            0,
            0});
			this.checkMaxWeightNumericUpDown.Minimum = new decimal(new int[] {
            1001,
            0,
            0,
            196608});
			this.checkMaxWeightNumericUpDown.Name = "checkMaxWeightNumericUpDown";
			this.checkMaxWeightNumericUpDown.Size = new System.Drawing.Size(88, 19);
			this.checkMaxWeightNumericUpDown.TabIndex = 3;
			this.checkMaxWeightNumericUpDown.Value = new decimal(new int[] {
            1001,
            0,
            0,
            196608});
			// 
			// checkWeightCountCheckBox
			// 
			this.checkWeightCountCheckBox.AutoSize = true;
			this.checkWeightCountCheckBox.Checked = true;
			this.checkWeightCountCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkWeightCountCheckBox.Location = new System.Drawing.Point(12, 62);
			this.checkWeightCountCheckBox.Name = "checkWeightCountCheckBox";
			this.checkWeightCountCheckBox.Size = new System.Drawing.Size(109, 16);
			this.checkWeightCountCheckBox.TabIndex = 4;
			this.checkWeightCountCheckBox.Text = "ウェイト数をチェック";
			this.checkWeightCountCheckBox.UseVisualStyleBackColor = true;
			this.checkWeightCountCheckBox.CheckedChanged += new System.EventHandler(this.checkWeightCountCheckBox_CheckedChanged);
			// 
			// checkWeightCountNumericUpDown
			// 
			this.checkWeightCountNumericUpDown.Location = new System.Drawing.Point(161, 61);
			this.checkWeightCountNumericUpDown.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
			this.checkWeightCountNumericUpDown.Name = "checkWeightCountNumericUpDown";
			this.checkWeightCountNumericUpDown.Size = new System.Drawing.Size(88, 19);
			this.checkWeightCountNumericUpDown.TabIndex = 5;
			this.checkWeightCountNumericUpDown.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
			// 
			// checkNoWeightCheckBox
			// 
			this.checkNoWeightCheckBox.AutoSize = true;
			this.checkNoWeightCheckBox.Checked = true;
			this.checkNoWeightCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkNoWeightCheckBox.Location = new System.Drawing.Point(12, 86);
			this.checkNoWeightCheckBox.Name = "checkNoWeightCheckBox";
			this.checkNoWeightCheckBox.Size = new System.Drawing.Size(213, 16);
			this.checkNoWeightCheckBox.TabIndex = 6;
			this.checkNoWeightCheckBox.Text = "ウェイトの設定されていない頂点をチェック";
			this.checkNoWeightCheckBox.UseVisualStyleBackColor = true;
			// 
			// runButton
			// 
			this.runButton.Location = new System.Drawing.Point(174, 108);
			this.runButton.Name = "runButton";
			this.runButton.Size = new System.Drawing.Size(75, 23);
			this.runButton.TabIndex = 7;
			this.runButton.Text = "実行";
			this.runButton.UseVisualStyleBackColor = true;
			this.runButton.Click += new System.EventHandler(this.runButton_Click);
			// 
			// CheckSkinForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(261, 141);
			this.Controls.Add(this.runButton);
			this.Controls.Add(this.checkNoWeightCheckBox);
			this.Controls.Add(this.checkWeightCountNumericUpDown);
			this.Controls.Add(this.checkWeightCountCheckBox);
			this.Controls.Add(this.checkMaxWeightNumericUpDown);
			this.Controls.Add(this.checkMinWeightNumericUpDown);
			this.Controls.Add(this.checkMaxWeightCheckBox);
			this.Controls.Add(this.checkMinWeightCheckBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "CheckSkinForm";
			this.Text = "スキンメッシュのチェック";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CheckSkinForm_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.checkMinWeightNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkMaxWeightNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkWeightCountNumericUpDown)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.CheckBox checkMinWeightCheckBox;
		private System.Windows.Forms.CheckBox checkMaxWeightCheckBox;
		private System.Windows.Forms.NumericUpDown checkMinWeightNumericUpDown;
		private System.Windows.Forms.NumericUpDown checkMaxWeightNumericUpDown;
		private System.Windows.Forms.CheckBox checkWeightCountCheckBox;
		private System.Windows.Forms.NumericUpDown checkWeightCountNumericUpDown;
		private System.Windows.Forms.CheckBox checkNoWeightCheckBox;
		private System.Windows.Forms.Button runButton;
	}
}
