namespace Communication
{
    partial class MethodSettingForm
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
            this.lblNewLine = new System.Windows.Forms.Label();
            this.cmbBNewLine = new System.Windows.Forms.ComboBox();
            this.lblBinPort = new System.Windows.Forms.Label();
            this.txtBBinPort = new System.Windows.Forms.TextBox();
            this.lblAsciiNormalTimeOut = new System.Windows.Forms.Label();
            this.txtBAsciiNormalTimeOut = new System.Windows.Forms.TextBox();
            this.lblAsciiLongTimeOut = new System.Windows.Forms.Label();
            this.txtBAsciiLongTimeOut = new System.Windows.Forms.TextBox();
            this.lblBinaryNormalTimeOut = new System.Windows.Forms.Label();
            this.txtBBinaryNormalTimeOut = new System.Windows.Forms.TextBox();
            this.lblBinaryLongTimeOut = new System.Windows.Forms.Label();
            this.txtBBinaryLongTimeOut = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblNewLine
            // 
            this.lblNewLine.Location = new System.Drawing.Point(12, 18);
            this.lblNewLine.Name = "lblNewLine";
            this.lblNewLine.Size = new System.Drawing.Size(150, 20);
            this.lblNewLine.TabIndex = 0;
            this.lblNewLine.Text = "Line ending";
            // 
            // cmbBNewLine
            // 
            this.cmbBNewLine.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBNewLine.FormattingEnabled = true;
            this.cmbBNewLine.Location = new System.Drawing.Point(168, 15);
            this.cmbBNewLine.Name = "cmbBNewLine";
            this.cmbBNewLine.Size = new System.Drawing.Size(130, 20);
            this.cmbBNewLine.TabIndex = 1;
            this.cmbBNewLine.SelectedIndexChanged += new System.EventHandler(this.cmbBNewLine_SelectedIndexChanged);
            // 
            // lblBinPort
            // 
            this.lblBinPort.Location = new System.Drawing.Point(12, 48);
            this.lblBinPort.Name = "lblBinPort";
            this.lblBinPort.Size = new System.Drawing.Size(150, 20);
            this.lblBinPort.TabIndex = 2;
            this.lblBinPort.Text = "Binary TCP port";
            // 
            // txtBBinPort
            // 
            this.txtBBinPort.Location = new System.Drawing.Point(168, 45);
            this.txtBBinPort.Name = "txtBBinPort";
            this.txtBBinPort.Size = new System.Drawing.Size(130, 20);
            this.txtBBinPort.TabIndex = 3;
            this.txtBBinPort.TextChanged += new System.EventHandler(this.txtB_TextChanged);
            // 
            // lblAsciiNormalTimeOut
            // 
            this.lblAsciiNormalTimeOut.Location = new System.Drawing.Point(12, 78);
            this.lblAsciiNormalTimeOut.Name = "lblAsciiNormalTimeOut";
            this.lblAsciiNormalTimeOut.Size = new System.Drawing.Size(150, 20);
            this.lblAsciiNormalTimeOut.TabIndex = 4;
            this.lblAsciiNormalTimeOut.Text = "ASCII timeout (ms)";
            // 
            // txtBAsciiNormalTimeOut
            // 
            this.txtBAsciiNormalTimeOut.Location = new System.Drawing.Point(168, 75);
            this.txtBAsciiNormalTimeOut.Name = "txtBAsciiNormalTimeOut";
            this.txtBAsciiNormalTimeOut.Size = new System.Drawing.Size(130, 20);
            this.txtBAsciiNormalTimeOut.TabIndex = 5;
            this.txtBAsciiNormalTimeOut.TextChanged += new System.EventHandler(this.txtB_TextChanged);
            // 
            // lblAsciiLongTimeOut
            // 
            this.lblAsciiLongTimeOut.Location = new System.Drawing.Point(12, 108);
            this.lblAsciiLongTimeOut.Name = "lblAsciiLongTimeOut";
            this.lblAsciiLongTimeOut.Size = new System.Drawing.Size(150, 20);
            this.lblAsciiLongTimeOut.TabIndex = 6;
            this.lblAsciiLongTimeOut.Text = "ASCII long timeout (ms)";
            // 
            // txtBAsciiLongTimeOut
            // 
            this.txtBAsciiLongTimeOut.Location = new System.Drawing.Point(168, 105);
            this.txtBAsciiLongTimeOut.Name = "txtBAsciiLongTimeOut";
            this.txtBAsciiLongTimeOut.Size = new System.Drawing.Size(130, 20);
            this.txtBAsciiLongTimeOut.TabIndex = 7;
            this.txtBAsciiLongTimeOut.TextChanged += new System.EventHandler(this.txtB_TextChanged);
            // 
            // lblBinaryNormalTimeOut
            // 
            this.lblBinaryNormalTimeOut.Location = new System.Drawing.Point(12, 138);
            this.lblBinaryNormalTimeOut.Name = "lblBinaryNormalTimeOut";
            this.lblBinaryNormalTimeOut.Size = new System.Drawing.Size(150, 20);
            this.lblBinaryNormalTimeOut.TabIndex = 8;
            this.lblBinaryNormalTimeOut.Text = "Binary timeout (ms)";
            // 
            // txtBBinaryNormalTimeOut
            // 
            this.txtBBinaryNormalTimeOut.Location = new System.Drawing.Point(168, 135);
            this.txtBBinaryNormalTimeOut.Name = "txtBBinaryNormalTimeOut";
            this.txtBBinaryNormalTimeOut.Size = new System.Drawing.Size(130, 20);
            this.txtBBinaryNormalTimeOut.TabIndex = 9;
            this.txtBBinaryNormalTimeOut.TextChanged += new System.EventHandler(this.txtB_TextChanged);
            // 
            // lblBinaryLongTimeOut
            // 
            this.lblBinaryLongTimeOut.Location = new System.Drawing.Point(12, 168);
            this.lblBinaryLongTimeOut.Name = "lblBinaryLongTimeOut";
            this.lblBinaryLongTimeOut.Size = new System.Drawing.Size(150, 20);
            this.lblBinaryLongTimeOut.TabIndex = 10;
            this.lblBinaryLongTimeOut.Text = "Binary long timeout (ms)";
            // 
            // txtBBinaryLongTimeOut
            // 
            this.txtBBinaryLongTimeOut.Location = new System.Drawing.Point(168, 165);
            this.txtBBinaryLongTimeOut.Name = "txtBBinaryLongTimeOut";
            this.txtBBinaryLongTimeOut.Size = new System.Drawing.Size(130, 20);
            this.txtBBinaryLongTimeOut.TabIndex = 11;
            this.txtBBinaryLongTimeOut.TextChanged += new System.EventHandler(this.txtB_TextChanged);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(142, 200);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 12;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(223, 200);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // MethodSettingForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(310, 237);
            this.Controls.Add(this.lblNewLine);
            this.Controls.Add(this.cmbBNewLine);
            this.Controls.Add(this.lblBinPort);
            this.Controls.Add(this.txtBBinPort);
            this.Controls.Add(this.lblAsciiNormalTimeOut);
            this.Controls.Add(this.txtBAsciiNormalTimeOut);
            this.Controls.Add(this.lblAsciiLongTimeOut);
            this.Controls.Add(this.txtBAsciiLongTimeOut);
            this.Controls.Add(this.lblBinaryNormalTimeOut);
            this.Controls.Add(this.txtBBinaryNormalTimeOut);
            this.Controls.Add(this.lblBinaryLongTimeOut);
            this.Controls.Add(this.txtBBinaryLongTimeOut);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MethodSettingForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Communication Method";
            this.Load += new System.EventHandler(this.MethodSettingForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblNewLine;
        private System.Windows.Forms.ComboBox cmbBNewLine;
        private System.Windows.Forms.Label lblBinPort;
        private System.Windows.Forms.TextBox txtBBinPort;
        private System.Windows.Forms.Label lblAsciiNormalTimeOut;
        private System.Windows.Forms.TextBox txtBAsciiNormalTimeOut;
        private System.Windows.Forms.Label lblAsciiLongTimeOut;
        private System.Windows.Forms.TextBox txtBAsciiLongTimeOut;
        private System.Windows.Forms.Label lblBinaryNormalTimeOut;
        private System.Windows.Forms.TextBox txtBBinaryNormalTimeOut;
        private System.Windows.Forms.Label lblBinaryLongTimeOut;
        private System.Windows.Forms.TextBox txtBBinaryLongTimeOut;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
