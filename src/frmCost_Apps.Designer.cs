namespace NorlaLin
{
    partial class frmCost_Apps
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCost_Apps));
            this.c1SplitContainer1 = new C1.Win.C1SplitContainer.C1SplitContainer();
            this.c1SplitterPanel3 = new C1.Win.C1SplitContainer.C1SplitterPanel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.toolBar2 = new Paway.Windows.Forms.ToolBar();
            this.c1SplitterPanel1 = new C1.Win.C1SplitContainer.C1SplitterPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tab = new C1.Win.C1Command.C1DockingTab();
            this.tab_zm = new C1.Win.C1Command.C1DockingTabPage();
            this.sc_zm = new C1.Win.C1SplitContainer.C1SplitContainer();
            this.c1SplitterPanel2 = new C1.Win.C1SplitContainer.C1SplitterPanel();
            this.c1DockingTab1 = new C1.Win.C1Command.C1DockingTab();
            this.c1DockingTabPage1 = new C1.Win.C1Command.C1DockingTabPage();
            this.c1SplitContainer2 = new C1.Win.C1SplitContainer.C1SplitContainer();
            this.c1SplitterPanel5 = new C1.Win.C1SplitContainer.C1SplitterPanel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.c1Combo1 = new C1.Win.C1List.C1Combo();
            this.c1SplitterPanel6 = new C1.Win.C1SplitContainer.C1SplitterPanel();
            this.c1FlexGrid1 = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.c1DockingTabPage2 = new C1.Win.C1Command.C1DockingTabPage();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.c1DockingTabPage3 = new C1.Win.C1Command.C1DockingTabPage();
            this.pldb = new System.Windows.Forms.Panel();
            this.pl_db = new System.Windows.Forms.Panel();
            this.c1SplitterPanel4 = new C1.Win.C1SplitContainer.C1SplitterPanel();
            this.pictureBox1 = new pictureBox();
            this.tab_ss = new C1.Win.C1Command.C1DockingTabPage();
            this.webBrowser3 = new System.Windows.Forms.WebBrowser();
            this.tab_dow = new C1.Win.C1Command.C1DockingTabPage();
            this.tab_pay = new C1.Win.C1Command.C1DockingTabPage();
            this.webBrowser2 = new System.Windows.Forms.WebBrowser();
            this.task = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.set = new System.Windows.Forms.ToolStripMenuItem();
            this.EXit = new System.Windows.Forms.ToolStripMenuItem();
            this.StopRectTimer = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.打开ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.timer3 = new System.Windows.Forms.Timer(this.components);
            this.c1SuperTooltip1 = new C1.Win.C1SuperTooltip.C1SuperTooltip(this.components);
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.c1SuperTooltip2 = new C1.Win.C1SuperTooltip.C1SuperTooltip(this.components);
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.c1SplitContainer1)).BeginInit();
            this.c1SplitContainer1.SuspendLayout();
            this.c1SplitterPanel3.SuspendLayout();
            this.panel3.SuspendLayout();
            this.c1SplitterPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tab)).BeginInit();
            this.tab.SuspendLayout();
            this.tab_zm.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sc_zm)).BeginInit();
            this.sc_zm.SuspendLayout();
            this.c1SplitterPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c1DockingTab1)).BeginInit();
            this.c1DockingTab1.SuspendLayout();
            this.c1DockingTabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c1SplitContainer2)).BeginInit();
            this.c1SplitContainer2.SuspendLayout();
            this.c1SplitterPanel5.SuspendLayout();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c1Combo1)).BeginInit();
            this.c1SplitterPanel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).BeginInit();
            this.c1DockingTabPage2.SuspendLayout();
            this.c1DockingTabPage3.SuspendLayout();
            this.pldb.SuspendLayout();
            this.c1SplitterPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.tab_ss.SuspendLayout();
            this.tab_pay.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.contextMenuStrip2.SuspendLayout();
            this.SuspendLayout();
            // 
            // c1SplitContainer1
            // 
            this.c1SplitContainer1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(207)))), ((int)(((byte)(221)))), ((int)(((byte)(238)))));
            this.c1SplitContainer1.CollapsingAreaColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(245)))), ((int)(((byte)(250)))));
            this.c1SplitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c1SplitContainer1.FixedLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(145)))), ((int)(((byte)(166)))), ((int)(((byte)(194)))));
            this.c1SplitContainer1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(57)))), ((int)(((byte)(91)))));
            this.c1SplitContainer1.Location = new System.Drawing.Point(3, 26);
            this.c1SplitContainer1.Name = "c1SplitContainer1";
            this.c1SplitContainer1.Panels.Add(this.c1SplitterPanel3);
            this.c1SplitContainer1.Panels.Add(this.c1SplitterPanel1);
            this.c1SplitContainer1.Size = new System.Drawing.Size(953, 458);
            this.c1SplitContainer1.SplitterColor = System.Drawing.Color.FromArgb(((int)(((byte)(145)))), ((int)(((byte)(166)))), ((int)(((byte)(194)))));
            this.c1SplitContainer1.SplitterWidth = 0;
            this.c1SplitContainer1.TabIndex = 2;
            this.c1SplitContainer1.ToolTipGradient = C1.Win.C1SplitContainer.ToolTipGradient.Blue;
            this.c1SplitContainer1.UseParentVisualStyle = false;
            // 
            // c1SplitterPanel3
            // 
            this.c1SplitterPanel3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.c1SplitterPanel3.Controls.Add(this.panel3);
            this.c1SplitterPanel3.Dock = C1.Win.C1SplitContainer.PanelDockStyle.Bottom;
            this.c1SplitterPanel3.Height = 91;
            this.c1SplitterPanel3.KeepRelativeSize = false;
            this.c1SplitterPanel3.Location = new System.Drawing.Point(0, 367);
            this.c1SplitterPanel3.Name = "c1SplitterPanel3";
            this.c1SplitterPanel3.ResizeWhileDragging = true;
            this.c1SplitterPanel3.Size = new System.Drawing.Size(953, 91);
            this.c1SplitterPanel3.SizeRatio = 17.534D;
            this.c1SplitterPanel3.TabIndex = 2;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.Transparent;
            this.panel3.Controls.Add(this.toolBar2);
            this.panel3.Location = new System.Drawing.Point(271, 3);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(440, 85);
            this.panel3.TabIndex = 11;
            this.panel3.Visible = false;
            // 
            // toolBar2
            // 
            this.toolBar2.BackColor = System.Drawing.Color.Transparent;
            this.toolBar2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolBar2.ForeColor = System.Drawing.Color.White;
            this.toolBar2.ItemSpace = 5;
            this.toolBar2.Location = new System.Drawing.Point(0, 0);
            this.toolBar2.Name = "toolBar2";
            this.toolBar2.Size = new System.Drawing.Size(440, 85);
            this.toolBar2.TabIndex = 1;
            this.toolBar2.Text = "toolBar2";
            this.toolBar2.SelectedIndexChanged += new System.EventHandler(this.toolBar2_SelectedIndexChanged);
            this.toolBar2.Click += new System.EventHandler(this.toolBar2_Click);
            // 
            // c1SplitterPanel1
            // 
            this.c1SplitterPanel1.AutoScroll = true;
            this.c1SplitterPanel1.Collapsible = true;
            this.c1SplitterPanel1.Controls.Add(this.panel1);
            this.c1SplitterPanel1.Controls.Add(this.tab);
            this.c1SplitterPanel1.Dock = C1.Win.C1SplitContainer.PanelDockStyle.Left;
            this.c1SplitterPanel1.Location = new System.Drawing.Point(0, 0);
            this.c1SplitterPanel1.Name = "c1SplitterPanel1";
            this.c1SplitterPanel1.ResizeWhileDragging = true;
            this.c1SplitterPanel1.Size = new System.Drawing.Size(953, 367);
            this.c1SplitterPanel1.TabIndex = 0;
            this.c1SplitterPanel1.Width = 200;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Location = new System.Drawing.Point(0, 253);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(953, 114);
            this.panel1.TabIndex = 5;
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            this.panel1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseClick);
            // 
            // panel2
            // 
            this.panel2.Location = new System.Drawing.Point(16, 26);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(409, 73);
            this.panel2.TabIndex = 0;
            this.panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.panel2_Paint);
            // 
            // tab
            // 
            this.tab.Controls.Add(this.tab_zm);
            this.tab.Controls.Add(this.tab_ss);
            this.tab.Controls.Add(this.tab_dow);
            this.tab.Controls.Add(this.tab_pay);
            this.tab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tab.Location = new System.Drawing.Point(0, 0);
            this.tab.Name = "tab";
            this.tab.ShowTabs = false;
            this.tab.Size = new System.Drawing.Size(953, 367);
            this.tab.TabIndex = 6;
            this.tab.TabsSpacing = 5;
            this.tab.TabStyle = C1.Win.C1Command.TabStyleEnum.Office2007;
            this.tab.VisualStyle = C1.Win.C1Command.VisualStyle.Custom;
            this.tab.VisualStyleBase = C1.Win.C1Command.VisualStyle.Office2007Blue;
            // 
            // tab_zm
            // 
            this.tab_zm.Controls.Add(this.sc_zm);
            this.tab_zm.Location = new System.Drawing.Point(1, 1);
            this.tab_zm.Name = "tab_zm";
            this.tab_zm.Size = new System.Drawing.Size(951, 365);
            this.tab_zm.TabIndex = 0;
            this.tab_zm.Text = "桌面";
            // 
            // sc_zm
            // 
            this.sc_zm.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(207)))), ((int)(((byte)(221)))), ((int)(((byte)(238)))));
            this.sc_zm.CollapsingAreaColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(245)))), ((int)(((byte)(250)))));
            this.sc_zm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sc_zm.FixedLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(145)))), ((int)(((byte)(166)))), ((int)(((byte)(194)))));
            this.sc_zm.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(57)))), ((int)(((byte)(91)))));
            this.sc_zm.Location = new System.Drawing.Point(0, 0);
            this.sc_zm.Name = "sc_zm";
            this.sc_zm.Panels.Add(this.c1SplitterPanel2);
            this.sc_zm.Panels.Add(this.c1SplitterPanel4);
            this.sc_zm.Size = new System.Drawing.Size(951, 365);
            this.sc_zm.SplitterColor = System.Drawing.Color.FromArgb(((int)(((byte)(145)))), ((int)(((byte)(166)))), ((int)(((byte)(194)))));
            this.sc_zm.TabIndex = 0;
            this.sc_zm.ToolTipGradient = C1.Win.C1SplitContainer.ToolTipGradient.Blue;
            // 
            // c1SplitterPanel2
            // 
            this.c1SplitterPanel2.AutoScroll = true;
            this.c1SplitterPanel2.Controls.Add(this.c1DockingTab1);
            this.c1SplitterPanel2.Dock = C1.Win.C1SplitContainer.PanelDockStyle.Right;
            this.c1SplitterPanel2.KeepRelativeSize = false;
            this.c1SplitterPanel2.Location = new System.Drawing.Point(593, 0);
            this.c1SplitterPanel2.Name = "c1SplitterPanel2";
            this.c1SplitterPanel2.Resizable = false;
            this.c1SplitterPanel2.Size = new System.Drawing.Size(358, 365);
            this.c1SplitterPanel2.SizeRatio = 45.031D;
            this.c1SplitterPanel2.TabIndex = 0;
            this.c1SplitterPanel2.Width = 358;
            // 
            // c1DockingTab1
            // 
            this.c1DockingTab1.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.c1DockingTab1.Controls.Add(this.c1DockingTabPage1);
            this.c1DockingTab1.Controls.Add(this.c1DockingTabPage2);
            this.c1DockingTab1.Controls.Add(this.c1DockingTabPage3);
            this.c1DockingTab1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c1DockingTab1.ForeColor = System.Drawing.Color.White;
            this.c1DockingTab1.Location = new System.Drawing.Point(0, 0);
            this.c1DockingTab1.Name = "c1DockingTab1";
            this.c1DockingTab1.Size = new System.Drawing.Size(358, 365);
            this.c1DockingTab1.TabAreaBackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.c1DockingTab1.TabIndex = 15;
            this.c1DockingTab1.TabsSpacing = 5;
            this.c1DockingTab1.TabStyle = C1.Win.C1Command.TabStyleEnum.Office2003;
            this.c1DockingTab1.VisualStyle = C1.Win.C1Command.VisualStyle.Custom;
            this.c1DockingTab1.VisualStyleBase = C1.Win.C1Command.VisualStyle.Office2003Blue;
            this.c1DockingTab1.Click += new System.EventHandler(this.c1DockingTab1_Click);
            // 
            // c1DockingTabPage1
            // 
            this.c1DockingTabPage1.CaptionText = "业务导航";
            this.c1DockingTabPage1.Controls.Add(this.c1SplitContainer2);
            this.c1DockingTabPage1.ForeColor = System.Drawing.Color.Red;
            this.c1DockingTabPage1.Location = new System.Drawing.Point(1, 25);
            this.c1DockingTabPage1.Name = "c1DockingTabPage1";
            this.c1DockingTabPage1.Size = new System.Drawing.Size(356, 339);
            this.c1DockingTabPage1.TabForeColor = System.Drawing.Color.LavenderBlush;
            this.c1DockingTabPage1.TabIndex = 0;
            this.c1DockingTabPage1.Text = "业务导航";
            // 
            // c1SplitContainer2
            // 
            this.c1SplitContainer2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));
            this.c1SplitContainer2.CollapsingAreaColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.c1SplitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c1SplitContainer2.FixedLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(147)))), ((int)(((byte)(185)))));
            this.c1SplitContainer2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(66)))), ((int)(((byte)(139)))));
            this.c1SplitContainer2.Location = new System.Drawing.Point(0, 0);
            this.c1SplitContainer2.Name = "c1SplitContainer2";
            this.c1SplitContainer2.Panels.Add(this.c1SplitterPanel5);
            this.c1SplitContainer2.Panels.Add(this.c1SplitterPanel6);
            this.c1SplitContainer2.Size = new System.Drawing.Size(356, 339);
            this.c1SplitContainer2.SplitterColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(147)))), ((int)(((byte)(185)))));
            this.c1SplitContainer2.SplitterWidth = 0;
            this.c1SplitContainer2.TabIndex = 2;
            this.c1SplitContainer2.ToolTipGradient = C1.Win.C1SplitContainer.ToolTipGradient.Blue;
            this.c1SplitContainer2.UseParentVisualStyle = false;
            // 
            // c1SplitterPanel5
            // 
            this.c1SplitterPanel5.Controls.Add(this.panel5);
            this.c1SplitterPanel5.Height = 40;
            this.c1SplitterPanel5.KeepRelativeSize = false;
            this.c1SplitterPanel5.Location = new System.Drawing.Point(0, 0);
            this.c1SplitterPanel5.Name = "c1SplitterPanel5";
            this.c1SplitterPanel5.Size = new System.Drawing.Size(356, 40);
            this.c1SplitterPanel5.SizeRatio = 12.945D;
            this.c1SplitterPanel5.TabIndex = 0;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.label1);
            this.panel5.Controls.Add(this.c1Combo1);
            this.panel5.Location = new System.Drawing.Point(0, 3);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(347, 32);
            this.panel5.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(4, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "应用类别：";
            // 
            // c1Combo1
            // 
            this.c1Combo1.AddItemSeparator = ';';
            this.c1Combo1.Caption = "";
            this.c1Combo1.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.c1Combo1.DataMode = C1.Win.C1List.DataModeEnum.AddItem;
            this.c1Combo1.DeadAreaBackColor = System.Drawing.Color.Empty;
            this.c1Combo1.EditorBackColor = System.Drawing.SystemColors.Window;
            this.c1Combo1.EditorFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.c1Combo1.EditorForeColor = System.Drawing.SystemColors.WindowText;
            this.c1Combo1.Images.Add(((System.Drawing.Image)(resources.GetObject("c1Combo1.Images"))));
            this.c1Combo1.Location = new System.Drawing.Point(74, 7);
            this.c1Combo1.MatchEntryTimeout = ((long)(2000));
            this.c1Combo1.MaxDropDownItems = ((short)(5));
            this.c1Combo1.MaxLength = 32767;
            this.c1Combo1.MouseCursor = System.Windows.Forms.Cursors.Default;
            this.c1Combo1.Name = "c1Combo1";
            this.c1Combo1.RowDivider.Style = C1.Win.C1List.LineStyleEnum.None;
            this.c1Combo1.RowSubDividerColor = System.Drawing.Color.DarkGray;
            this.c1Combo1.Size = new System.Drawing.Size(270, 22);
            this.c1Combo1.TabIndex = 0;
            this.c1Combo1.TextChanged += new System.EventHandler(this.c1Combo1_TextChanged);
            this.c1Combo1.PropBag = resources.GetString("c1Combo1.PropBag");
            // 
            // c1SplitterPanel6
            // 
            this.c1SplitterPanel6.Controls.Add(this.c1FlexGrid1);
            this.c1SplitterPanel6.Height = 100;
            this.c1SplitterPanel6.Location = new System.Drawing.Point(0, 40);
            this.c1SplitterPanel6.Name = "c1SplitterPanel6";
            this.c1SplitterPanel6.Size = new System.Drawing.Size(356, 299);
            this.c1SplitterPanel6.TabIndex = 1;
            // 
            // c1FlexGrid1
            // 
            this.c1FlexGrid1.BackColor = System.Drawing.Color.White;
            this.c1FlexGrid1.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.None;
            this.c1FlexGrid1.ColumnInfo = "1,0,0,0,0,120,Columns:0{Width:84;}\t";
            this.c1FlexGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c1FlexGrid1.ExtendLastCol = true;
            this.c1FlexGrid1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.c1FlexGrid1.Location = new System.Drawing.Point(0, 0);
            this.c1FlexGrid1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.c1FlexGrid1.Name = "c1FlexGrid1";
            this.c1FlexGrid1.Rows.Count = 0;
            this.c1FlexGrid1.Rows.DefaultSize = 22;
            this.c1FlexGrid1.Rows.Fixed = 0;
            this.c1FlexGrid1.Size = new System.Drawing.Size(356, 299);
            this.c1FlexGrid1.StyleInfo = resources.GetString("c1FlexGrid1.StyleInfo");
            this.c1FlexGrid1.TabIndex = 1;
            this.c1FlexGrid1.Tree.Column = 0;
            this.c1FlexGrid1.Tree.Style = C1.Win.C1FlexGrid.TreeStyleFlags.ButtonBar;
            this.c1FlexGrid1.Click += new System.EventHandler(this.c1FlexGrid1_Click);
            this.c1FlexGrid1.DoubleClick += new System.EventHandler(this.c1FlexGrid1_DoubleClick);
            this.c1FlexGrid1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.c1FlexGrid1_MouseClick);
            // 
            // c1DockingTabPage2
            // 
            this.c1DockingTabPage2.Controls.Add(this.webBrowser1);
            this.c1DockingTabPage2.ForeColor = System.Drawing.Color.Black;
            this.c1DockingTabPage2.Location = new System.Drawing.Point(1, 25);
            this.c1DockingTabPage2.Name = "c1DockingTabPage2";
            this.c1DockingTabPage2.Size = new System.Drawing.Size(356, 339);
            this.c1DockingTabPage2.TabForeColor = System.Drawing.Color.LavenderBlush;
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
            this.webBrowser1.Size = new System.Drawing.Size(356, 339);
            this.webBrowser1.TabIndex = 13;
            // 
            // c1DockingTabPage3
            // 
            this.c1DockingTabPage3.CaptionText = "我的待办";
            this.c1DockingTabPage3.Controls.Add(this.pldb);
            this.c1DockingTabPage3.ForeColor = System.Drawing.Color.Black;
            this.c1DockingTabPage3.Location = new System.Drawing.Point(1, 25);
            this.c1DockingTabPage3.Name = "c1DockingTabPage3";
            this.c1DockingTabPage3.Size = new System.Drawing.Size(356, 339);
            this.c1DockingTabPage3.TabForeColor = System.Drawing.Color.LavenderBlush;
            this.c1DockingTabPage3.TabIndex = 2;
            this.c1DockingTabPage3.Text = "我的待办";
            // 
            // pldb
            // 
            this.pldb.BackColor = System.Drawing.Color.Transparent;
            this.pldb.Controls.Add(this.pl_db);
            this.pldb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pldb.Location = new System.Drawing.Point(0, 0);
            this.pldb.Name = "pldb";
            this.pldb.Size = new System.Drawing.Size(356, 339);
            this.pldb.TabIndex = 0;
            // 
            // pl_db
            // 
            this.pl_db.AutoScroll = true;
            this.pl_db.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pl_db.Location = new System.Drawing.Point(0, 0);
            this.pl_db.Name = "pl_db";
            this.pl_db.Size = new System.Drawing.Size(356, 339);
            this.pl_db.TabIndex = 0;
            // 
            // c1SplitterPanel4
            // 
            this.c1SplitterPanel4.Controls.Add(this.pictureBox1);
            this.c1SplitterPanel4.Dock = C1.Win.C1SplitContainer.PanelDockStyle.Right;
            this.c1SplitterPanel4.KeepRelativeSize = false;
            this.c1SplitterPanel4.Location = new System.Drawing.Point(0, 0);
            this.c1SplitterPanel4.Name = "c1SplitterPanel4";
            this.c1SplitterPanel4.Resizable = false;
            this.c1SplitterPanel4.Size = new System.Drawing.Size(592, 365);
            this.c1SplitterPanel4.SizeRatio = 30D;
            this.c1SplitterPanel4.TabIndex = 1;
            this.c1SplitterPanel4.Width = 358;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(592, 365);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // tab_ss
            // 
            this.tab_ss.Controls.Add(this.webBrowser3);
            this.tab_ss.Location = new System.Drawing.Point(1, 1);
            this.tab_ss.Name = "tab_ss";
            this.tab_ss.Size = new System.Drawing.Size(951, 365);
            this.tab_ss.TabIndex = 1;
            this.tab_ss.Text = "聊天";
            // 
            // webBrowser3
            // 
            this.webBrowser3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser3.Location = new System.Drawing.Point(0, 0);
            this.webBrowser3.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser3.Name = "webBrowser3";
            this.webBrowser3.Size = new System.Drawing.Size(951, 365);
            this.webBrowser3.TabIndex = 0;
            // 
            // tab_dow
            // 
            this.tab_dow.Location = new System.Drawing.Point(1, 1);
            this.tab_dow.Name = "tab_dow";
            this.tab_dow.Size = new System.Drawing.Size(951, 365);
            this.tab_dow.TabIndex = 2;
            this.tab_dow.Text = "下载";
            // 
            // tab_pay
            // 
            this.tab_pay.Controls.Add(this.webBrowser2);
            this.tab_pay.Location = new System.Drawing.Point(1, 1);
            this.tab_pay.Name = "tab_pay";
            this.tab_pay.Size = new System.Drawing.Size(951, 365);
            this.tab_pay.TabIndex = 3;
            this.tab_pay.Text = "购买";
            // 
            // webBrowser2
            // 
            this.webBrowser2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser2.Location = new System.Drawing.Point(0, 0);
            this.webBrowser2.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser2.Name = "webBrowser2";
            this.webBrowser2.Size = new System.Drawing.Size(951, 365);
            this.webBrowser2.TabIndex = 0;
            // 
            // task
            // 
            this.task.Interval = 6000;
            this.task.Tick += new System.EventHandler(this.task_Tick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.set,
            this.EXit});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(95, 48);
            // 
            // set
            // 
            this.set.Name = "set";
            this.set.Size = new System.Drawing.Size(94, 22);
            this.set.Text = "设置";
            this.set.Click += new System.EventHandler(this.set_Click);
            // 
            // EXit
            // 
            this.EXit.Name = "EXit";
            this.EXit.Size = new System.Drawing.Size(94, 22);
            this.EXit.Text = "退出";
            this.EXit.Click += new System.EventHandler(this.EXit_Click);
            // 
            // contextMenuStrip2
            // 
            this.contextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.打开ToolStripMenuItem});
            this.contextMenuStrip2.Name = "contextMenuStrip2";
            this.contextMenuStrip2.Size = new System.Drawing.Size(95, 26);
            // 
            // 打开ToolStripMenuItem
            // 
            this.打开ToolStripMenuItem.Name = "打开ToolStripMenuItem";
            this.打开ToolStripMenuItem.Size = new System.Drawing.Size(94, 22);
            this.打开ToolStripMenuItem.Text = "打开";
            this.打开ToolStripMenuItem.Click += new System.EventHandler(this.打开ToolStripMenuItem_Click);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "桌面程序";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.DoubleClick += new System.EventHandler(this.notifyIcon1_DoubleClick);
            this.notifyIcon1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseClick);
            // 
            // timer3
            // 
            this.timer3.Interval = 300;
            this.timer3.Tick += new System.EventHandler(this.timer3_Tick);
            // 
            // c1SuperTooltip1
            // 
            this.c1SuperTooltip1.Font = new System.Drawing.Font("Tahoma", 8F);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "+.ico");
            this.imageList1.Images.SetKeyName(1, "-.ico");
            this.imageList1.Images.SetKeyName(2, "file2.png");
            this.imageList1.Images.SetKeyName(3, "file3.png");
            this.imageList1.Images.SetKeyName(4, "file1.png");
            this.imageList1.Images.SetKeyName(5, "file0.png");
            // 
            // c1SuperTooltip2
            // 
            this.c1SuperTooltip2.Font = new System.Drawing.Font("Tahoma", 8F);
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "move.png");
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 2000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick_1);
            // 
            // frmCost_Apps
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(959, 487);
            this.Controls.Add(this.c1SplitContainer1);
            this.Name = "frmCost_Apps";
            this.Padding = new System.Windows.Forms.Padding(3, 26, 3, 3);
            this.Text = "桌面";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Activated += new System.EventHandler(this.frmCost_Apps_Activated);
            this.Load += new System.EventHandler(this.frmCost_Apps_Load);
            this.Shown += new System.EventHandler(this.frmCost_Apps_Shown);
            this.ClientSizeChanged += new System.EventHandler(this.frmCost_Apps_ClientSizeChanged);
            this.SizeChanged += new System.EventHandler(this.frmCost_Apps_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.c1SplitContainer1)).EndInit();
            this.c1SplitContainer1.ResumeLayout(false);
            this.c1SplitterPanel3.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.c1SplitterPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tab)).EndInit();
            this.tab.ResumeLayout(false);
            this.tab_zm.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sc_zm)).EndInit();
            this.sc_zm.ResumeLayout(false);
            this.c1SplitterPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.c1DockingTab1)).EndInit();
            this.c1DockingTab1.ResumeLayout(false);
            this.c1DockingTabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.c1SplitContainer2)).EndInit();
            this.c1SplitContainer2.ResumeLayout(false);
            this.c1SplitterPanel5.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c1Combo1)).EndInit();
            this.c1SplitterPanel6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).EndInit();
            this.c1DockingTabPage2.ResumeLayout(false);
            this.c1DockingTabPage3.ResumeLayout(false);
            this.pldb.ResumeLayout(false);
            this.c1SplitterPanel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.tab_ss.ResumeLayout(false);
            this.tab_pay.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.contextMenuStrip2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private C1.Win.C1SplitContainer.C1SplitContainer c1SplitContainer1;
        private C1.Win.C1SplitContainer.C1SplitterPanel c1SplitterPanel3;
        private System.Windows.Forms.Panel panel3;
        private Paway.Windows.Forms.ToolBar toolBar2;
        private C1.Win.C1SplitContainer.C1SplitterPanel c1SplitterPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private C1.Win.C1Command.C1DockingTab tab;
        private C1.Win.C1Command.C1DockingTabPage tab_zm;
        private C1.Win.C1SplitContainer.C1SplitContainer sc_zm;
        private C1.Win.C1SplitContainer.C1SplitterPanel c1SplitterPanel2;
        private C1.Win.C1SplitContainer.C1SplitterPanel c1SplitterPanel4;
        private C1.Win.C1Command.C1DockingTabPage tab_ss;
        private C1.Win.C1Command.C1DockingTabPage tab_dow;
        private C1.Win.C1Command.C1DockingTabPage tab_pay;
        private C1.Win.C1Command.C1DockingTab c1DockingTab1;
        private C1.Win.C1Command.C1DockingTabPage c1DockingTabPage1;
        private C1.Win.C1SplitContainer.C1SplitContainer c1SplitContainer2;
        private C1.Win.C1SplitContainer.C1SplitterPanel c1SplitterPanel5;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Label label1;
        private C1.Win.C1List.C1Combo c1Combo1;
        private C1.Win.C1SplitContainer.C1SplitterPanel c1SplitterPanel6;
        private C1.Win.C1FlexGrid.C1FlexGrid c1FlexGrid1;
        private C1.Win.C1Command.C1DockingTabPage c1DockingTabPage2;
        private System.Windows.Forms.WebBrowser webBrowser1;
        private C1.Win.C1Command.C1DockingTabPage c1DockingTabPage3;
        private System.Windows.Forms.WebBrowser webBrowser3;
        private System.Windows.Forms.WebBrowser webBrowser2;
        public System.Windows.Forms.Timer task;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem set;
        private System.Windows.Forms.ToolStripMenuItem EXit;
        private System.Windows.Forms.Timer StopRectTimer;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip2;
        private System.Windows.Forms.ToolStripMenuItem 打开ToolStripMenuItem;
        public System.Windows.Forms.NotifyIcon notifyIcon1;
        public System.Windows.Forms.Timer timer3;
        private C1.Win.C1SuperTooltip.C1SuperTooltip c1SuperTooltip1;
        private System.Windows.Forms.ImageList imageList1;
        private C1.Win.C1SuperTooltip.C1SuperTooltip c1SuperTooltip2;
        private System.Windows.Forms.Panel pldb;
        private System.Windows.Forms.ImageList imageList2;
        private System.Windows.Forms.Panel pl_db;
        private pictureBox pictureBox1;
        public System.Windows.Forms.Timer timer1;
    }
}
