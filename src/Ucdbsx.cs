/*
 * A to-do row for a list: the caller fills the public title link and labels and sets url, and
 * clicking the title passes that url with "4" to Common.start. An empty url makes the click do
 * nothing, and an exception from Common.start is shown as a warning box instead of escaping the
 * event handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NorlaLin
{
    /// <summary>
    /// 待办事项行：标题（点击打开）、发起人、时间
    /// </summary>
    public class Ucdbsx : UserControl
    {
        #region 窗体变量声明
        public LinkLabel linkTitle;
        public Label lblname;
        public Label lbltime;
        private string _url = "";
        #endregion

        /// <summary>
        /// 待办地址
        /// </summary>
        public string url
        {
            get { return _url; }
            // A null value is stored as "", so the click handler's single empty check covers both
            // cases.
            set { _url = value ?? ""; }
        }

        public Ucdbsx()
        {
            InitializeComponent();
        }

        #region 初始化界面
        private void InitializeComponent()
        {
            this.linkTitle = new LinkLabel();
            this.lblname = new Label();
            this.lbltime = new Label();
            this.SuspendLayout();
            // 
            // linkTitle
            // 
            this.linkTitle.AutoEllipsis = true;
            this.linkTitle.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkTitle.Location = new Point(5, 10);
            this.linkTitle.Name = "linkTitle";
            this.linkTitle.Size = new Size(175, 15);
            this.linkTitle.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkTitle_LinkClicked);
            // 
            // lblname
            // 
            this.lblname.AutoEllipsis = true;
            this.lblname.Location = new Point(182, 1);
            this.lblname.Name = "lblname";
            this.lblname.Size = new Size(145, 17);
            this.lblname.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lbltime
            // 
            this.lbltime.ForeColor = Color.Gray;
            this.lbltime.Location = new Point(182, 18);
            this.lbltime.Name = "lbltime";
            this.lbltime.Size = new Size(145, 14);
            this.lbltime.TextAlign = ContentAlignment.MiddleRight;
            // 
            // Ucdbsx
            // 
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.linkTitle);
            this.Controls.Add(this.lblname);
            this.Controls.Add(this.lbltime);
            this.Name = "Ucdbsx";
            this.Size = new Size(330, 35);
            this.ResumeLayout(false);
        }
        #endregion

        #region 打开待办
        private void linkTitle_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (_url == "")
            {
                return;
            }
            try
            {
                Common.start(_url, "4");
            }
            catch (Exception ex)
            {
                MessageBox.Show("打开待办失败：" + ex.Message, "我的待办", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        #endregion
    }
}
