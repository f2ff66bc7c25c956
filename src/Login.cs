using System;
using System.Drawing;
using System.Windows.Forms;

namespace NorlaLin
{
    /// <summary>
    /// 登录窗体：用户名、密码、自动登录
    /// </summary>
    public class Login : Form
    {
        #region 窗体变量声明
        private Label lblUser;
        private Label lblPwd;
        private TextBox txtUser;
        private TextBox txtPwd;
        private CheckBox chkAuto;
        private Button btnOK;
        private Button btnCancel;
        private bool _isUrl;
        #endregion

        /// <summary>
        /// 登录成功后返回标题与账号
        /// </summary>
        public event ReturnsTitle ReturnTitle;
        /// <summary>
        /// 登录成功后启动任务轮询
        /// </summary>
        public event Start start;
        /// <summary>
        /// 登录成功后加载桌面数据
        /// </summary>
        public event LoadData loadData;

        /// <summary>
        /// 窗体背景色（跟随桌面颜色）
        /// </summary>
        public Color color
        {
            set { BackColor = value; }
        }

        /// <summary>
        /// 是否有网络
        /// </summary>
        public bool isUrl
        {
            set { _isUrl = value; }
        }

        public Login()
        {
            InitializeComponent();
        }

        #region 初始化界面
        private void InitializeComponent()
        {
            this.lblUser = new Label();
            this.lblPwd = new Label();
            this.txtUser = new TextBox();
            this.txtPwd = new TextBox();
            this.chkAuto = new CheckBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblUser
            // 
            this.lblUser.AutoSize = true;
            this.lblUser.BackColor = Color.Transparent;
            this.lblUser.Location = new Point(40, 33);
            this.lblUser.Name = "lblUser";
            this.lblUser.Text = "用户名：";
            // 
            // txtUser
            // 
            this.txtUser.Location = new Point(105, 30);
            this.txtUser.Name = "txtUser";
            this.txtUser.Size = new Size(170, 21);
            this.txtUser.TabIndex = 0;
            // 
            // lblPwd
            // 
            this.lblPwd.AutoSize = true;
            this.lblPwd.BackColor = Color.Transparent;
            this.lblPwd.Location = new Point(40, 68);
            this.lblPwd.Name = "lblPwd";
            this.lblPwd.Text = "密  码：";
            // 
            // txtPwd
            // 
            this.txtPwd.Location = new Point(105, 65);
            this.txtPwd.Name = "txtPwd";
            this.txtPwd.PasswordChar = '*';
            this.txtPwd.Size = new Size(170, 21);
            this.txtPwd.TabIndex = 1;
            // 
            // chkAuto
            // 
            this.chkAuto.AutoSize = true;
            this.chkAuto.BackColor = Color.Transparent;
            this.chkAuto.Location = new Point(105, 97);
            this.chkAuto.Name = "chkAuto";
            this.chkAuto.TabIndex = 2;
            this.chkAuto.Text = "自动登录";
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(105, 130);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 25);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "登录";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(200, 130);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 25);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "取消";
            // 
            // Login
            // 
            // OK is not given a DialogResult: the dialog must stay open after a failed attempt,
            // so btnOK_Click sets DialogResult itself on success only.
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(330, 180);
            this.Controls.Add(this.lblUser);
            this.Controls.Add(this.txtUser);
            this.Controls.Add(this.lblPwd);
            this.Controls.Add(this.txtPwd);
            this.Controls.Add(this.chkAuto);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Login";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "登录";
            this.Load += new EventHandler(this.Login_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region 加载已保存的账号
        private void Login_Load(object sender, EventArgs e)
        {
            // Without a database slot Common's helpers pop a message box, so the saved values are
            // only read when the desktop has set the path.
            if (string.IsNullOrEmpty(Common.strDBPath[Common.bytMainFormDBIndex]))
            {
                return;
            }
            string strUser = "";
            string strLocked = "";
            Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, "select nr from cost_app_style where code='USER'", out strUser);
            Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, "select nr from cost_app_style where code='locked'", out strLocked);
            txtUser.Text = strUser;
            chkAuto.Checked = strUser != "" && strLocked != "" && strLocked != "否";
            if (strUser != "")
            {
                txtPwd.Select();
            }
        }
        #endregion

        #region 登录
        private void btnOK_Click(object sender, EventArgs e)
        {
            string user = txtUser.Text.Trim();
            string pwd = txtPwd.Text;
            if (user == "" || pwd == "")
            {
                MessageBox.Show(this, "请输入用户名和密码！", "登录", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (!_isUrl)
            {
                MessageBox.Show(this, "网络连接失败，无法登录！", "登录", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Cursor = Cursors.WaitCursor;
            // LoginLoad only sets the name and title when the portal sends them, so the values of an
            // earlier account (or of a failed auto login) are cleared first.
            Common.name = "";
            Common.strTitle = "";
            bool blnOK = Common.LoginLoad(Common.domain + "/loginAction!login.action?userId=" + Uri.EscapeDataString(user)
                + "&pwd=" + Uri.EscapeDataString(pwd) + "&loginType=1");
            Cursor = Cursors.Default;
            if (!blnOK)
            {
                MessageBox.Show(this, "用户名或密码错误！", "登录", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtPwd.SelectAll();
                txtPwd.Select();
                return;
            }
            //登录成功
            if (Common.name == "")
            {
                Common.name = user;
            }
            Common.pwd = pwd;
            Common.islogin = true;
            SaveAutoLogin(user, pwd);
            // The desktop's title handler checks Common.islogin, so it is set before the events.
            if (ReturnTitle != null)
            {
                ReturnTitle("欢迎您：" + (Common.strTitle != "" ? Common.strTitle : user), user);
            }
            if (start != null)
            {
                start();
            }
            if (loadData != null)
            {
                loadData();
            }
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 保存自动登录设置：勾选时保存账号密码，未勾选时关闭自动登录并清除密码
        /// </summary>
        private void SaveAutoLogin(string user, string pwd)
        {
            if (string.IsNullOrEmpty(Common.strDBPath[Common.bytMainFormDBIndex]))
            {
                return;
            }
            // USER is written before PWD: the desktop's auto login reads the two rows in table
            // order (first USER, then PWD), so a new pair must be inserted in that order.
            frmSet.m_lngSaveStyle("locked", chkAuto.Checked ? "是" : "否");
            frmSet.m_lngSaveStyle("USER", user);
            frmSet.m_lngSaveStyle("PWD", chkAuto.Checked ? pwd : "");
        }
        #endregion
    }
}
