namespace Communication
{
    partial class MonitorList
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
            this.lblMessage = new System.Windows.Forms.Label();
            this.lvMonitors = new System.Windows.Forms.ListView();
            this.colIpAddr = new System.Windows.Forms.ColumnHeader();
            this.colPort = new System.Windows.Forms.ColumnHeader();
            this.colModel = new System.Windows.Forms.ColumnHeader();
            this.colSerial = new System.Windows.Forms.ColumnHeader();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(12, 9);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(436, 20);
            this.lblMessage.TabIndex = 0;
            // 
            // lvMonitors
            // 
            this.lvMonitors.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colIpAddr,
            this.colPort,
            this.colModel,
            this.colSerial});
            this.lvMonitors.FullRowSelect = true;
            this.lvMonitors.HideSelection = false;
            this.lvMonitors.Location = new System.Drawing.Point(12, 32);
            this.lvMonitors.MultiSelect = false;
            this.lvMonitors.Name = "lvMonitors";
            this.lvMonitors.Size = new System.Drawing.Size(436, 180);
            this.lvMonitors.TabIndex = 1;
            this.lvMonitors.UseCompatibleStateImageBehavior = false;
            this.lvMonitors.View = System.Windows.Forms.View.Details;
            // 
            // colIpAddr
            // 
            this.colIpAddr.Text = "IP address";
            this.colIpAddr.Width = 110;
            // 
            // colPort
            // 
            this.colPort.Text = "Port";
            this.colPort.Width = 60;
            // 
            // colModel
            // 
            this.colModel.Text = "Model";
            this.colModel.Width = 130;
            // 
            // colSerial
            // 
            this.colSerial.Text = "Serial number";
            this.colSerial.Width = 130;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(292, 222);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(373, 222);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // MonitorList
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(460, 259);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.lvMonitors);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MonitorList";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Select Monitor";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.ListView lvMonitors;
        private System.Windows.Forms.ColumnHeader colIpAddr;
        private System.Windows.Forms.ColumnHeader colPort;
        private System.Windows.Forms.ColumnHeader colModel;
        private System.Windows.Forms.ColumnHeader colSerial;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
