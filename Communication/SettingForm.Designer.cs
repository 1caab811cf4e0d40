namespace Communication
{
    partial class SettingForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingForm));
            this.rdBTcp = new System.Windows.Forms.RadioButton();
            this.rdBCom = new System.Windows.Forms.RadioButton();
            this.grBTcp = new System.Windows.Forms.GroupBox();
            this.lblPassWord = new System.Windows.Forms.Label();
            this.lblUser = new System.Windows.Forms.Label();
            this.txtBPassword = new System.Windows.Forms.TextBox();
            this.txtBUserName = new System.Windows.Forms.TextBox();
            this.txtBTcpPort = new System.Windows.Forms.TextBox();
            this.lblTcpPort = new System.Windows.Forms.Label();
            this.btnSearch = new System.Windows.Forms.Button();
            this.txtBHost = new System.Windows.Forms.TextBox();
            this.lblHost = new System.Windows.Forms.Label();
            this.grBCom = new System.Windows.Forms.GroupBox();
            this.lblBaudrate = new System.Windows.Forms.Label();
            this.cmbBBaud = new System.Windows.Forms.ComboBox();
            this.cmbBPort = new System.Windows.Forms.ComboBox();
            this.lblPort = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grBTcp.SuspendLayout();
            this.grBCom.SuspendLayout();
            this.SuspendLayout();
            // 
            // rdBTcp
            // 
            resources.ApplyResources(this.rdBTcp, "rdBTcp");
            this.rdBTcp.Name = "rdBTcp";
            this.rdBTcp.TabStop = true;
            this.rdBTcp.UseVisualStyleBackColor = true;
            this.rdBTcp.CheckedChanged += new System.EventHandler(this.rdBTcp_CheckedChanged);
            // 
            // rdBCom
            // 
            resources.ApplyResources(this.rdBCom, "rdBCom");
            this.rdBCom.Name = "rdBCom";
            this.rdBCom.TabStop = true;
            this.rdBCom.UseVisualStyleBackColor = true;
            this.rdBCom.CheckedChanged += new System.EventHandler(this.rdBCom_CheckedChanged);
            // 
            // grBTcp
            // 
            resources.ApplyResources(this.grBTcp, "grBTcp");
            this.grBTcp.Controls.Add(this.lblPassWord);
            this.grBTcp.Controls.Add(this.lblUser);
            this.grBTcp.Controls.Add(this.txtBPassword);
            this.grBTcp.Controls.Add(this.txtBUserName);
            this.grBTcp.Controls.Add(this.txtBTcpPort);
            this.grBTcp.Controls.Add(this.lblTcpPort);
            this.grBTcp.Controls.Add(this.btnSearch);
            this.grBTcp.Controls.Add(this.txtBHost);
            this.grBTcp.Controls.Add(this.lblHost);
            this.grBTcp.Name = "grBTcp";
            this.grBTcp.TabStop = false;
            // 
            // lblPassWord
            // 
            resources.ApplyResources(this.lblPassWord, "lblPassWord");
            this.lblPassWord.Name = "lblPassWord";
            // 
            // lblUser
            // 
            resources.ApplyResources(this.lblUser, "lblUser");
            this.lblUser.Name = "lblUser";
            // 
            // txtBPassword
            // 
            resources.ApplyResources(this.txtBPassword, "txtBPassword");
            this.txtBPassword.Name = "txtBPassword";
            this.txtBPassword.TextChanged += new System.EventHandler(this.txtBPassword_TextChanged);
            // 
            // txtBUserName
            // 
            resources.ApplyResources(this.txtBUserName, "txtBUserName");
            this.txtBUserName.Name = "txtBUserName";
            this.txtBUserName.TextChanged += new System.EventHandler(this.txtBUserName_TextChanged);
            // 
            // txtBTcpPort
            // 
            resources.ApplyResources(this.txtBTcpPort, "txtBTcpPort");
            this.txtBTcpPort.Name = "txtBTcpPort";
            this.txtBTcpPort.TextChanged += new System.EventHandler(this.txtBTcpPort_TextChanged);
            // 
            // lblTcpPort
            // 
            resources.ApplyResources(this.lblTcpPort, "lblTcpPort");
            this.lblTcpPort.Name = "lblTcpPort";
            // 
            // btnSearch
            // 
            resources.ApplyResources(this.btnSearch, "btnSearch");
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // txtBHost
            // 
            resources.ApplyResources(this.txtBHost, "txtBHost");
            this.txtBHost.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtBHost.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.txtBHost.Name = "txtBHost";
            this.txtBHost.TextChanged += new System.EventHandler(this.txtBHost_TextChanged);
            // 
            // lblHost
            // 
            resources.ApplyResources(this.lblHost, "lblHost");
            this.lblHost.Name = "lblHost";
            // 
            // grBCom
            // 
            resources.ApplyResources(this.grBCom, "grBCom");
            this.grBCom.Controls.Add(this.lblBaudrate);
            this.grBCom.Controls.Add(this.cmbBBaud);
            this.grBCom.Controls.Add(this.cmbBPort);
            this.grBCom.Controls.Add(this.lblPort);
            this.grBCom.Name = "grBCom";
            this.grBCom.TabStop = false;
            // 
            // lblBaudrate
            // 
            resources.ApplyResources(this.lblBaudrate, "lblBaudrate");
            this.lblBaudrate.Name = "lblBaudrate";
            // 
            // cmbBBaud
            // 
            resources.ApplyResources(this.cmbBBaud, "cmbBBaud");
            this.cmbBBaud.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBBaud.FormattingEnabled = true;
            this.cmbBBaud.Name = "cmbBBaud";
            this.cmbBBaud.SelectedIndexChanged += new System.EventHandler(this.cmbBBaud_SelectedIndexChanged);
            // 
            // cmbBPort
            // 
            resources.ApplyResources(this.cmbBPort, "cmbBPort");
            this.cmbBPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBPort.FormattingEnabled = true;
            this.cmbBPort.Name = "cmbBPort";
            this.cmbBPort.SelectedIndexChanged += new System.EventHandler(this.cmbBPort_SelectedIndexChanged);
            // 
            // lblPort
            // 
            resources.ApplyResources(this.lblPort, "lblPort");
            this.lblPort.Name = "lblPort";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // SettingForm
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.rdBCom);
            this.Controls.Add(this.rdBTcp);
            this.Controls.Add(this.grBTcp);
            this.Controls.Add(this.grBCom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.SettingForm_Load);
            this.grBTcp.ResumeLayout(false);
            this.grBTcp.PerformLayout();
            this.grBCom.ResumeLayout(false);
            this.grBCom.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RadioButton rdBTcp;
        private System.Windows.Forms.RadioButton rdBCom;
        private System.Windows.Forms.GroupBox grBTcp;
        private System.Windows.Forms.Label lblPassWord;
        private System.Windows.Forms.Label lblUser;
        private System.Windows.Forms.TextBox txtBPassword;
        private System.Windows.Forms.TextBox txtBUserName;
        private System.Windows.Forms.TextBox txtBTcpPort;
        private System.Windows.Forms.Label lblTcpPort;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.TextBox txtBHost;
        private System.Windows.Forms.Label lblHost;
        private System.Windows.Forms.GroupBox grBCom;
        private System.Windows.Forms.Label lblBaudrate;
        private System.Windows.Forms.ComboBox cmbBBaud;
        private System.Windows.Forms.ComboBox cmbBPort;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
