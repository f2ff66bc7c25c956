using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace NorlaLin
{
    /// <summary>
    /// 升级提示窗（屏幕右下角）：显示新版本号，可启动update.exe升级
    /// </summary>
    public class FormSj : Form
    {
        #region 窗体变量声明
        private Label lblbbh;
        private Button btnSj;
        private Button btnClose;
        private string _sjbbh = "";
        #endregion

        /// <summary>
        /// 升级版本号
        /// </summary>
        public string sjbbh
        {
            get { return _sjbbh; }
            set
            {
                _sjbbh = value ?? "";
                lblbbh.Text = "发现新版本：" + _sjbbh;
            }
        }

        public FormSj()
        {
            InitializeComponent();
        }

        #region 初始化界面
        private void InitializeComponent()
        {
            this.lblbbh = new Label();
            this.btnSj = new Button();
            this.btnClose = new Button();
            this.SuspendLayout();
            // 
            // lblbbh
            // 
            this.lblbbh.Font = new Font("宋体", 10.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.lblbbh.Location = new Point(10, 15);
            this.lblbbh.Name = "lblbbh";
            this.lblbbh.Size = new Size(235, 40);
            this.lblbbh.Text = "发现新版本：";
            // 
            // btnSj
            // 
            this.btnSj.Location = new Point(60, 60);
            this.btnSj.Name = "btnSj";
            this.btnSj.Size = new Size(75, 25);
            this.btnSj.Text = "升级";
            this.btnSj.Click += new EventHandler(this.btnSj_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new Point(150, 60);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(85, 25);
            this.btnClose.Text = "以后再说";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // FormSj
            // 
            this.ClientSize = new Size(260, 100);
            this.Controls.Add(this.lblbbh);
            this.Controls.Add(this.btnSj);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "FormSj";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "软件升级";
            this.FormClosing += new FormClosingEventHandler(this.FormSj_FormClosing);
            this.ResumeLayout(false);
        }
        #endregion

        #region 升级
        private void btnSj_Click(object sender, EventArgs e)
        {
            string strUpdate = Path.Combine(Application.StartupPath, "update.exe");
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo(strUpdate);
                psi.WorkingDirectory = Application.StartupPath;
                // Without the shell Mono still starts a managed update.exe through the runtime.
                psi.UseShellExecute = false;
                Process.Start(psi);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "启动升级程序失败：" + ex.Message, "软件升级", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            Hide();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Hide();
        }

        private void FormSj_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The desktop keeps one instance and shows it again after the next check, so the
            // close box only hides it.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
        #endregion
    }
}
