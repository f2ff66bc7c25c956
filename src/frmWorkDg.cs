/*
 * Shows a two-tab window: a grid of the current user's pending tasks and an embedded browser tab.
 * On load, a JSON task list is fetched from a URL built from Common.domain and Common.name and
 * turned into a DataTable, and a Hyperlink is stored in the last column. The table is bound to the
 * grid, which also gets row numbers. MouseMove sets the form cursor to a hand only over a link's
 * text, and MouseDown acts only while that hand cursor is showing. OwnerDrawCell draws link cells
 * with the "NewLink" or "OldLink" style that Load creates.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using Paway.Helper;
using System.Collections.Generic;
using C1.Win.C1FlexGrid;

namespace NorlaLin
{
    public class frmWorkDg : Paway.Windows.Forms._360Form
    {
        #region 窗体变量声明
        private IContainer components;
        private C1.Win.C1Command.C1DockingTab c1DockingTab1;
        private C1.Win.C1Command.C1DockingTabPage c1DockingTabPage3;
        private C1.Win.C1Command.C1DockingTabPage c1DockingTabPage2;
        private WebBrowser webBrowser1;
        private C1.Win.C1FlexGrid.C1FlexGrid c1FlexGrid1;
        #endregion
        #region 初始化界面
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Puts the grid on the "我的待办" tab and the browser on the "新闻动态" tab, then wires the Load
        /// and grid mouse and draw handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmWorkDg));
            this.c1DockingTab1 = new C1.Win.C1Command.C1DockingTab();
            this.c1DockingTabPage3 = new C1.Win.C1Command.C1DockingTabPage();
            this.c1FlexGrid1 = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.c1DockingTabPage2 = new C1.Win.C1Command.C1DockingTabPage();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            ((System.ComponentModel.ISupportInitialize)(this.c1DockingTab1)).BeginInit();
            this.c1DockingTab1.SuspendLayout();
            this.c1DockingTabPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).BeginInit();
            this.c1DockingTabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // c1DockingTab1
            // 
            this.c1DockingTab1.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.c1DockingTab1.Controls.Add(this.c1DockingTabPage3);
            this.c1DockingTab1.Controls.Add(this.c1DockingTabPage2);
            this.c1DockingTab1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c1DockingTab1.ForeColor = System.Drawing.Color.Black;
            this.c1DockingTab1.Location = new System.Drawing.Point(3, 26);
            this.c1DockingTab1.Name = "c1DockingTab1";
            this.c1DockingTab1.Size = new System.Drawing.Size(841, 480);
            this.c1DockingTab1.TabAreaBackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.c1DockingTab1.TabIndex = 16;
            this.c1DockingTab1.TabsSpacing = 5;
            this.c1DockingTab1.TabStyle = C1.Win.C1Command.TabStyleEnum.MSOffice;
            this.c1DockingTab1.VisualStyle = C1.Win.C1Command.VisualStyle.Office2007White;
            this.c1DockingTab1.VisualStyleBase = C1.Win.C1Command.VisualStyle.Office2007Blue;
            // 
            // c1DockingTabPage3
            // 
            this.c1DockingTabPage3.CaptionText = "我的待办";
            this.c1DockingTabPage3.Controls.Add(this.c1FlexGrid1);
            this.c1DockingTabPage3.ForeColor = System.Drawing.Color.Black;
            this.c1DockingTabPage3.Location = new System.Drawing.Point(1, 25);
            this.c1DockingTabPage3.Name = "c1DockingTabPage3";
            this.c1DockingTabPage3.Size = new System.Drawing.Size(839, 454);
            this.c1DockingTabPage3.TabForeColor = System.Drawing.Color.Black;
            this.c1DockingTabPage3.TabIndex = 2;
            this.c1DockingTabPage3.Text = "我的待办";
            // 
            // c1FlexGrid1
            // 
            this.c1FlexGrid1.AutoResize = true;
            this.c1FlexGrid1.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.c1FlexGrid1.ColumnInfo = resources.GetString("c1FlexGrid1.ColumnInfo");
            this.c1FlexGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c1FlexGrid1.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
            this.c1FlexGrid1.ExtendLastCol = true;
            this.c1FlexGrid1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.c1FlexGrid1.Location = new System.Drawing.Point(0, 0);
            this.c1FlexGrid1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.c1FlexGrid1.Name = "c1FlexGrid1";
            this.c1FlexGrid1.Rows.Count = 1;
            this.c1FlexGrid1.Rows.DefaultSize = 22;
            this.c1FlexGrid1.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;
            this.c1FlexGrid1.Size = new System.Drawing.Size(839, 454);
            this.c1FlexGrid1.StyleInfo = resources.GetString("c1FlexGrid1.StyleInfo");
            this.c1FlexGrid1.TabIndex = 2;
            this.c1FlexGrid1.Tree.Column = 0;
            this.c1FlexGrid1.Tree.Style = ((C1.Win.C1FlexGrid.TreeStyleFlags)((C1.Win.C1FlexGrid.TreeStyleFlags.Symbols | C1.Win.C1FlexGrid.TreeStyleFlags.Lines)));
            this.c1FlexGrid1.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.Office2007Blue;
            this.c1FlexGrid1.OwnerDrawCell += new C1.Win.C1FlexGrid.OwnerDrawCellEventHandler(this.c1FlexGrid1_OwnerDrawCell);
            this.c1FlexGrid1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.c1FlexGrid1_MouseDown);
            this.c1FlexGrid1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.c1FlexGrid1_MouseMove);
            // 
            // c1DockingTabPage2
            // 
            this.c1DockingTabPage2.Controls.Add(this.webBrowser1);
            this.c1DockingTabPage2.ForeColor = System.Drawing.Color.Black;
            this.c1DockingTabPage2.Location = new System.Drawing.Point(1, 25);
            this.c1DockingTabPage2.Name = "c1DockingTabPage2";
            this.c1DockingTabPage2.Size = new System.Drawing.Size(839, 454);
            this.c1DockingTabPage2.TabForeColor = System.Drawing.Color.Black;
            this.c1DockingTabPage2.TabIndex = 1;
            this.c1DockingTabPage2.Text = "新闻动态";
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(0, 0);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScrollBarsEnabled = false;
            this.webBrowser1.Size = new System.Drawing.Size(839, 454);
            this.webBrowser1.TabIndex = 13;
            // 
            // frmWorkDg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(847, 509);
            this.Controls.Add(this.c1DockingTab1);
            this.Name = "frmWorkDg";
            this.Padding = new System.Windows.Forms.Padding(3, 26, 3, 3);
            this.Text = "frmWorkDg";
            this.Load += new System.EventHandler(this.frmWorkDg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.c1DockingTab1)).EndInit();
            this.c1DockingTab1.ResumeLayout(false);
            this.c1DockingTabPage3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).EndInit();
            this.c1DockingTabPage2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        public frmWorkDg()
        {
            InitializeComponent();

        }

        private void frmWorkDg_Load(object sender, EventArgs e)
        {
            
            // 增加样式，表示超文本        
            C1.Win.C1FlexGrid.CellStyle cs = this.c1FlexGrid1.Styles.Add("NewLink");
            // OwnerDrawCell looks these styles up by name, so they must exist before the grid is
            // drawn.
            cs.Font = new Font(this.c1FlexGrid1.Font, FontStyle.Underline);
            cs.ForeColor = Color.Blue;

            // 定义 已访问的超链 样式 
            cs = this.c1FlexGrid1.Styles.Add("OldLink");
            cs.Font = new Font(this.c1FlexGrid1.Font, FontStyle.Underline);
            cs.ForeColor = Color.Purple;

            // Grid column 0 is the fixed row-number column, so these four columns become grid
            // columns 1 to 4.
            DataTable tb = new DataTable();
            tb.Columns.Add("发送人", typeof(string));
            tb.Columns.Add("内容", typeof(string));
            tb.Columns.Add("发送时间", typeof(string));
            tb.Columns.Add("操作", typeof(Hyperlink));
            tb.Columns["操作"].ReadOnly = true;
            try
            {
                string url = Common.domain+"/extend/userWAction!getMyTask.action?userId=" + Common.name;
                string Json = WebServiceHelper.GetHtmlinfo(url);
                // If the body is the JSON literal null, list is null and list.Count throws, which
                // ends in the catch below.
                List<Hashtable> list = JsonConvert.DeserializeObject<List<Hashtable>>(Json);
                string NAME_ = "";
                string START_USER_NAME_ = "";
                string CREATE_TIME_ = "";
                string url1 = "";
                for (int i = 0; i < list.Count; i++)
                {
                    // Fields missing from a record stay empty.
                    NAME_ = START_USER_NAME_ = CREATE_TIME_ = url1 = "";
                    if (list[i].ContainsKey("NAME_"))
                    {
                        // If a key is present with a null value, ToString throws and the whole
                        // load stops in the catch.
                        NAME_ = list[i]["NAME_"].ToString();
                    }
                    if (list[i].ContainsKey("START_USER_NAME_"))
                    {
                        START_USER_NAME_ = list[i]["START_USER_NAME_"].ToString();
                    }
                    if (list[i].ContainsKey("CREATE_TIME_"))
                    {
                        CREATE_TIME_ = list[i]["CREATE_TIME_"].ToString();
                    }
                    if (list[i].ContainsKey("url"))
                    {
                        url1 = list[i]["url"].ToString().Replace(@"\u003d","=");
                        url1 = url1.Replace("&amp;", "&");
                        url1 = Common.domain + "/" + url1;
                    }
                    // The sender goes in the first column and NAME_ in the content column; a
                    // record without "url" still gets a link, with an empty address.
                    tb.Rows.Add(START_USER_NAME_, NAME_, CREATE_TIME_, new Hyperlink("查看详情", url1));
                }

                // Binding happens only after every record is read, so a failure partway through
                // leaves the grid unbound.
                this.c1FlexGrid1.DataSource = tb;
                this.c1FlexGrid1.Cols[1].Width = 120;
                this.c1FlexGrid1.Cols[2].Width = 350;
                this.c1FlexGrid1.Cols[3].Width = 120;
                this.c1FlexGrid1.Cols[4].Width = 100;

                  this.c1FlexGrid1.Cols[1].TextAlignFixed = TextAlignEnum.LeftCenter;
                  this.c1FlexGrid1.Cols[2].TextAlignFixed = TextAlignEnum.LeftCenter; 
                  this.c1FlexGrid1.Cols[3].TextAlignFixed = TextAlignEnum.LeftCenter; 
                  this.c1FlexGrid1.Cols[4].TextAlignFixed = TextAlignEnum.LeftCenter; 

                //////////////////「编码」///////////////////////
                for (int r = this.c1FlexGrid1.Rows.Fixed; r < this.c1FlexGrid1.Rows.Count; ++r)
                {
                    // With one fixed row, the first data row r = 1 shows 1 in column 0.
                    this.c1FlexGrid1.SetData(r, 0, r);
                    this.c1FlexGrid1.Rows[r].Height = 40; 

                }

            }
            catch (Exception ex)
            {
                // Network, JSON and field errors all end here, and the grid keeps its designer
                // state of just a header row.
                MessageBox.Show(this, "读取待办失败：" + ex.Message, "我的待办", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }




        }
        private void c1FlexGrid1_MouseDown(object sender, MouseEventArgs e)
        {

            // MouseMove sets the cursor to a hand only over link text, so clicks on a link cell's
            // blank area do nothing.
            if (this.Cursor == Cursors.Hand)
            {
                C1.Win.C1FlexGrid.HitTestInfo ht = c1FlexGrid1.HitTest(e.X, e.Y);
                if (ht.Type == HitTestTypeEnum.Cell)
                    {
                        // 如果存在Hyperlink对象，则触发Activate事件。 
                        Hyperlink hl = c1FlexGrid1[ht.Row, ht.Column] as Hyperlink;
  
                        if (hl != null)
                        hl.Activate();
                    }
            }
        }
 
        private void c1FlexGrid1_MouseMove(object sender, MouseEventArgs e)
        {
            HitTestInfo hit = c1FlexGrid1.HitTest(e.X, e.Y);
           
            bool bHand = false;

           if (hit.Type == HitTestTypeEnum.Cell)
           {
               Hyperlink hl = c1FlexGrid1[hit.Row, hit.Column] as Hyperlink;
                  
               if (hl != null)
               {
                   using (Graphics g = this.c1FlexGrid1.CreateGraphics())
                   {  
                       Rectangle rc = c1FlexGrid1.GetCellRect(hit.Row, hit.Column, false);
                       // The width is measured with the grid's base font, not the underlined link
                       // font.
                       int width = (int)g.MeasureString(hl.ToString(), c1FlexGrid1.Font).Width;
                       // For example, if the cell's left edge is 300 and the text is 56 wide, the
                       // hand shows for X from 300 to 356.
                       if (e.X - rc.Left <= width)
                           bHand = true;  
                   }  
               }  
               } 
           // This sets the form's Cursor, which MouseDown reads.
           Cursor = bHand ? Cursors.Hand : Cursors.Default; 
        }

        private void c1FlexGrid1_OwnerDrawCell(object sender, OwnerDrawCellEventArgs e)
        {
            // 将 已访问的超文本对应当单元格的样式设置为 已访问的超文本样式 的Cell样式
            if (e.Style.BackColor == c1FlexGrid1.Styles.Normal.BackColor)
            {
                Hyperlink hl = c1FlexGrid1[e.Row, e.Col] as Hyperlink;
                if (hl != null)
                    e.Style = c1FlexGrid1.Styles[hl.Visited ? "OldLink" : "NewLink"];
            }
        }
    }
}
