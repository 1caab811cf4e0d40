/*
 * Edits a communication setting on a private clone, so the object passed in is left unchanged and
 * the caller reads the edited values from SettingData. Load fills the line-ending list with the
 * two codes and fills the text boxes from the clone. After that, each change to the combo box or
 * to any of the five text boxes is written back into the clone. SettingData returns the clone
 * whichever button closed the dialog, so the caller must check the dialog result.
 */
using System;
using System.Windows.Forms;

namespace Communication
{
    /// <summary>
    /// 通信方式設定ダイアログ: line ending, binary TCP port and the four timeouts, edited on a clone
    /// </summary>
    public partial class MethodSettingForm : Form
    {
        /// <summary>
        /// 編集した設定
        /// </summary>
        public CommunicationSetting SettingData
        {
            get { return _cmtst; }
        }
        private CommunicationSetting _cmtst;

        public MethodSettingForm(CommunicationSetting ct)
        {
            InitializeComponent();
            _cmtst = (CommunicationSetting)ct.Clone();
        }

        private void MethodSettingForm_Load(object sender, EventArgs e)
        {
            this.cmbBNewLine.Items.Add(CommunicationSetting.NewLineCode.NEW_LINE_CR);
            this.cmbBNewLine.Items.Add(CommunicationSetting.NewLineCode.NEW_LINE_CRLF);
            // If NewLine matches neither listed code, nothing is selected and the clone keeps its
            // value.
            this.cmbBNewLine.SelectedItem = _cmtst.NewLine;

            // Each assignment here raises txtB_TextChanged, which reparses all five boxes; boxes
            // still empty at that point fail to parse and leave the clone's values as they were.
            this.txtBBinPort.Text = _cmtst.TcpPortForBin.ToString();
            this.txtBAsciiNormalTimeOut.Text = _cmtst.AsciiNormalTimeOut.ToString();
            this.txtBAsciiLongTimeOut.Text = _cmtst.AsciiLongTimeOut.ToString();
            this.txtBBinaryNormalTimeOut.Text = _cmtst.BinaryNormalTimeOut.ToString();
            this.txtBBinaryLongTimeOut.Text = _cmtst.BinaryLongTimeOut.ToString();
        }

        private void cmbBNewLine_SelectedIndexChanged(object sender, EventArgs e)
        {
            _cmtst.NewLine = (CommunicationSetting.NewLineCode)cmbBNewLine.SelectedItem;
        }

        private void txtB_TextChanged(object sender, EventArgs e)
        {
            // 数値として読めない入力は無視し、直前の値を残す
            UInt16 nPort;
            uint nTmo;
            // Every box is reparsed on any change, so one shared handler covers all of them;
            // UInt16 limits the port to 0–65535, so "70000", "-1" or "" fails and the last good
            // port stays.
            if (UInt16.TryParse(txtBBinPort.Text, out nPort))
            {
                _cmtst.TcpPortForBin = nPort;
            }
            if (uint.TryParse(txtBAsciiNormalTimeOut.Text, out nTmo))
            {
                _cmtst.AsciiNormalTimeOut = nTmo;
            }
            if (uint.TryParse(txtBAsciiLongTimeOut.Text, out nTmo))
            {
                _cmtst.AsciiLongTimeOut = nTmo;
            }
            if (uint.TryParse(txtBBinaryNormalTimeOut.Text, out nTmo))
            {
                _cmtst.BinaryNormalTimeOut = nTmo;
            }
            if (uint.TryParse(txtBBinaryLongTimeOut.Text, out nTmo))
            {
                _cmtst.BinaryLongTimeOut = nTmo;
            }
        }
    }
}
