/*
 * Shows a modal wait dialog that runs one monitor search. The caller sets the three search
 * conditions, which pass straight through to the owned PNSeriesMonitorSearch, and then shows the
 * form. The search starts once the form is shown, and the Cancel button asks it to stop. Its end
 * event closes the dialog with OK on success or Cancel otherwise, after which getResultList
 * returns the search's monitor list.
 */
using System;
using System.Windows.Forms;

namespace Communication
{
    /// <summary>
    /// モニター検索中ダイアログ: runs one PNSeriesMonitorSearch while it is shown
    /// </summary>
    public partial class FormSearching : Form
    {
        private PNSeriesMonitorSearch search = new PNSeriesMonitorSearch();

        public byte SearchConditionDataVer
        {
            set { search.SearchConditionDataVer = value; }
            get { return search.SearchConditionDataVer; }
        }
        public string SearchConditionSeriesId
        {
            set { search.SearchConditionSeriesId = value; }
            get { return search.SearchConditionSeriesId; }
        }
        public bool SearchConditionSupportOpt
        {
            set { search.SearchConditionSupportOpt = value; }
            get { return search.SearchConditionSupportOpt; }
        }

        public FormSearching()
        {
            InitializeComponent();
            search.SearchEndEvent += search_SearchEnd;
        }

        /// <summary>
        /// 検索結果
        /// </summary>
        public MonitorData[] getResultList()
        {
            return search.MonitorList;
        }

        private void FormSearching_Shown(object sender, EventArgs e)
        {
            // Starting here rather than in the constructor lets the conditions set through the
            // properties take effect before the search runs.
            search.doSearch();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            search.cancelSearch();
        }

        private void search_SearchEnd(object sender, bool result, string strMsg)
        {
            // 検索終了はプールスレッドで通知されるため、UIスレッドで閉じる
            ControlUtil.SafelyOperated(this, new Action(() =>
            {
                if (!result)
                {
                    MessageBox.Show(this, strMsg, this.Text);
                }
                // Setting DialogResult closes the modal form, so the failure message is shown
                // first, while the dialog that owns it is still open.
                this.DialogResult = result ? DialogResult.OK : DialogResult.Cancel;
            }));
        }
    }
}
