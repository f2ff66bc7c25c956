/*
 * A fixed-size window with one docked browser whose script error dialogs are suppressed; nothing
 * loads until the caller sets webBrowser1.Url.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NorlaLin
{
    /// <summary>
    /// 注册窗体：显示门户的注册页面（地址由调用方设置到webBrowser1.Url）
    /// </summary>
    public class frmZc : Form
    {
        #region 窗体变量声明
        public WebBrowser webBrowser1;
        #endregion

        public frmZc()
        {
            InitializeComponent();
        }

        #region 初始化界面
        private void InitializeComponent()
        {
            this.webBrowser1 = new WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = DockStyle.Fill;
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScriptErrorsSuppressed = true;
            // 
            // frmZc
            // 
            this.ClientSize = new Size(800, 600);
            this.Controls.Add(this.webBrowser1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmZc";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "注册";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
