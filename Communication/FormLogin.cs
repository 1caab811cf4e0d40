using System.Windows.Forms;

namespace Communication
{
    /// <summary>
    /// ログインダイアログ (asked when the monitor refuses the login with an empty user and password)
    /// </summary>
    public partial class FormLogin : Form
    {
        /// <summary>
        /// 入力されたユーザ名
        /// </summary>
        public string strUserName
        {
            get { return this.txtBUserName.Text; }
        }

        /// <summary>
        /// 入力されたパスワード
        /// </summary>
        public string strPassWord
        {
            get { return this.txtBPassword.Text; }
        }

        public FormLogin()
        {
            InitializeComponent();
        }
    }
}
