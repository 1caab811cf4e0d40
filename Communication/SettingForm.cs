using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace Communication
{
    public partial class SettingForm : Form
    {
        public CommunicationSetting Setting
        {
            get { return _cmtst; }
        }
        private CommunicationSetting _cmtst = new CommunicationSetting();

        public SettingForm(CommunicationSetting ct)
        {
            InitializeComponent();
            // Edits go to a clone, so Cancel leaves the caller's setting untouched.
            _cmtst = (CommunicationSetting)ct.Clone();
        }
        private void SettingForm_Load(object sender, EventArgs e)
        {
            this.rdBTcp.Checked = this._cmtst.CanUseTcp;
            this.grBTcp.Enabled = this._cmtst.CanUseTcp;
            this.rdBCom.Checked = !this._cmtst.CanUseTcp;
            this.grBCom.Enabled = !this._cmtst.CanUseTcp;

            this.txtBHost.Text = this._cmtst.HostName;
            this.txtBTcpPort.Text = this._cmtst.TcpPort.ToString();
            this.txtBUserName.Text = _cmtst.UserName;
            this.txtBPassword.Text = _cmtst.Password;

            // Entry 0 doubles as the fallback: a stored rate matching no entry selects index 0.
            cmbBBaud.Items.Add(new baud_rate(0));
            cmbBBaud.Items.Add(new baud_rate(9600));
            cmbBBaud.Items.Add(new baud_rate(19200));
            cmbBBaud.Items.Add(new baud_rate(38400));
            int nBaudIndex = 0;
            for (int i = 0; i < cmbBBaud.Items.Count; i++)
            {
                if (((baud_rate)cmbBBaud.Items[i]).Baudrate == _cmtst.Baudrate)
                {
                    nBaudIndex = i;
                }
            }
            // This raises cmbBBaud_SelectedIndexChanged, so an unmatched stored rate becomes 0
            // once the form loads.
            cmbBBaud.SelectedIndex = nBaudIndex;

            string[] portlist = SerialPort.GetPortNames();
            this.cmbBPort.Items.Clear();
            int index = 0;
            foreach (string port in portlist)
            {
                // If the stored port is not listed, index stays 0. The first port is then
                // selected, and its handler writes it to ComPort.
                if (port.CompareTo(_cmtst.ComPort) == 0)
                {
                    index = this.cmbBPort.Items.Add(port);
                }
                else
                    this.cmbBPort.Items.Add(port);
            }
            if (this.cmbBPort.Items.Count > 0)
            {
                this.cmbBPort.SelectedIndex = index;
            }
            else
            {
                // With no serial ports, only TCP can be chosen. Checking rdBTcp also sets
                // CanUseTcp through its handler.
                this.rdBTcp.Checked = true;
                this.grBTcp.Enabled = true;
                this.rdBCom.Enabled = false;
                this.grBCom.Enabled = false;
            }
        }
        private void txtBHost_TextChanged(object sender, EventArgs e)
        {
            _cmtst.HostName = txtBHost.Text;
        }
        private void txtBTcpPort_TextChanged(object sender, EventArgs e)
        {
            UInt16 nPort;
            // Text that doesn't parse as 0–65535 keeps the previous port.
            if (UInt16.TryParse(txtBTcpPort.Text, out nPort))
            {
                _cmtst.TcpPort = nPort;
            }
        }
        private void rdBCom_CheckedChanged(object sender, EventArgs e)
        {
            this.grBCom.Enabled = rdBCom.Checked;
        }

        private void rdBTcp_CheckedChanged(object sender, EventArgs e)
        {
            this.grBTcp.Enabled = rdBTcp.Checked;
            // CanUseTcp is written only here; rdBCom_CheckedChanged only toggles its group.
            _cmtst.CanUseTcp = rdBTcp.Checked;
        }

        private void cmbBBaud_SelectedIndexChanged(object sender, EventArgs e)
        {
            baud_rate cmbbaud = (baud_rate)cmbBBaud.SelectedItem;
            _cmtst.Baudrate = cmbbaud.Baudrate;

        }

        private void cmbBPort_SelectedIndexChanged(object sender, EventArgs e)
        {
            _cmtst.ComPort = (string)cmbBPort.SelectedItem;
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            FormSearching fs = new FormSearching();
            if (fs.ShowDialog() == DialogResult.OK)
            {

                MonitorList ml = new MonitorList(fs.getResultList(), "");
                if (ml.ShowDialog() == DialogResult.OK)
                {
                    MonitorData selectdt = ml.SelectData;
                    // These assignments raise the TextChanged handlers, which store host and port
                    // in the clone.
                    this.txtBHost.Text = selectdt.IpAddrStr;
                    this.txtBTcpPort.Text = selectdt.PortId.ToString();
                }
            }

        }

        private void txtBUserName_TextChanged(object sender, EventArgs e)
        {
            this._cmtst.UserName = this.txtBUserName.Text;
        }

        private void txtBPassword_TextChanged(object sender, EventArgs e)
        {
            this._cmtst.Password = this.txtBPassword.Text;
        }

    }
}
