/*
 * A window holding one docked browser. Setting url navigates the browser and shows the address in
 * the title bar; a value that is not an absolute URI is still stored but loads nothing and leaves
 * the title unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NorlaLin
{
    /// <summary>
    /// 内嵌浏览器窗体：打开方式为1的网页应用在程序内显示
    /// </summary>
    public class frmCost_AppIE : Form
    {
        #region 窗体变量声明
        private WebBrowser webBrowser1;
        private string _url = "";
        #endregion

        /// <summary>
        /// 要显示的网址（设置即跳转，地址无效时不处理）
        /// </summary>
        public string url
        {
            get { return _url; }
            set
            {
                _url = value ?? "";
                Uri uri;
                // A relative address such as "page.html" fails here, so the browser keeps showing
                // its previous page.
                if (Uri.TryCreate(_url, UriKind.Absolute, out uri))
                {
                    Text = _url;
                    webBrowser1.Url = uri;
                }
            }
        }

        public frmCost_AppIE()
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
            // frmCost_AppIE
            // 
            this.ClientSize = new Size(1000, 700);
            this.Controls.Add(this.webBrowser1);
            this.Name = "frmCost_AppIE";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "应用";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
