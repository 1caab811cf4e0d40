/*
 * Lists monitors found by a search, one row each with IP address, port, model and serial number,
 * and keeps each MonitorData in its row's Tag. The first row is preselected. OK, or Enter through
 * AcceptButton, copies the selected row's data into SelectData, which stays null on Cancel or when
 * the list is empty.
 */
using System;
using System.Windows.Forms;

namespace Communication
{
    /// <summary>
    /// 検索したモニターの一覧から接続先を選ぶダイアログ
    /// </summary>
    public partial class MonitorList : Form
    {
        /// <summary>
        /// OKで選ばれたモニター
        /// </summary>
        public MonitorData SelectData
        {
            get { return _selectData; }
        }
        private MonitorData _selectData = null;

        /// <param name="monitors">一覧に出すモニター</param>
        /// <param name="strMsg">一覧の上に出す文字列</param>
        public MonitorList(MonitorData[] monitors, string strMsg)
        {
            InitializeComponent();
            this.lblMessage.Text = strMsg;
            foreach (MonitorData md in monitors)
            {
                ListViewItem item = new ListViewItem(new string[] { md.IpAddrStr, md.PortId.ToString(), md.ModelName, md.SerialNumber });
                // The Tag carries the object itself, so btnOK_Click needs no lookup by column
                // text.
                item.Tag = md;
                this.lvMonitors.Items.Add(item);
            }
            if (this.lvMonitors.Items.Count > 0)
            {
                this.lvMonitors.Items[0].Selected = true;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.lvMonitors.SelectedItems.Count > 0)
            {
                _selectData = (MonitorData)this.lvMonitors.SelectedItems[0].Tag;
            }
        }
    }
}
