/*
 * Builds a scrolling software download list in a docked tab from the JSON array held in
 * Common.dowData, and keeps the local skin row in cost_app_set in step with it. On load the
 * control reads two skin image paths into Common.imagez and Common.imagej, then ListData walks the
 * array. Type 4 entries replace the skin row in the database. Each other entry becomes a 60-pixel
 * row holding a UCList item, and its button reads 删除 or 升级 depending on what is stored and on
 * CheckVersion. Type 5 rows start hidden, and clicks routed to DoClick show or hide them under the
 * zone whose appid they contain, then restack the visible rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using C1.Win.C1Command;
using Newtonsoft.Json.Linq;
using System.IO;
using Newtonsoft.Json;
using System.Net;
using System.Security.Cryptography;
namespace NorlaLin
{
    /// <summary>
    /// ListData fills the list state in allpl and allpic and DoClick reads it. Both arrays are
    /// indexed by an item's position among the non-skin entries, and that position is also the
    /// first field of the item's tag.
    /// </summary>
    public class UCdownload : UserControl
    {
        private System.ComponentModel.IContainer components;
        public C1.Win.C1Command.C1DockingTabPage c1DockingTabPage1;
        public C1.Win.C1Command.C1DockingTab c1DockingTab1;
        /// <summary>
        /// panel1 fills the single tab page and hosts the scrolling panel that ListData builds.
        /// </summary>
        public System.Windows.Forms.PictureBox panel1;
        /// <summary>
        /// imagelist is not assigned in this class. ListData and DoClick read Images[0] and
        /// Images[1] from it when no skin image file is found, so the owner must set it before
        /// loading.
        /// </summary>
        public System.Windows.Forms.ImageList imagelist;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out one docking tab filling the control, with one page holding panel1. It also
        /// hooks Load to UCdownload_Load, which is what starts the listing.
        /// </summary>
        private void InitializeComponent()
        {
            this.c1DockingTab1 = new C1.Win.C1Command.C1DockingTab();
            this.c1DockingTabPage1 = new C1.Win.C1Command.C1DockingTabPage();
            this.panel1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.c1DockingTab1)).BeginInit();
            this.c1DockingTab1.SuspendLayout();
            this.c1DockingTabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panel1)).BeginInit();
            this.SuspendLayout();
            // 
            // c1DockingTab1
            // 
            this.c1DockingTab1.Controls.Add(this.c1DockingTabPage1);
            this.c1DockingTab1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c1DockingTab1.Location = new System.Drawing.Point(0, 0);
            this.c1DockingTab1.Name = "c1DockingTab1";
            this.c1DockingTab1.SelectedIndex = 1;
            this.c1DockingTab1.Size = new System.Drawing.Size(880, 361);
            this.c1DockingTab1.TabIndex = 0;
            this.c1DockingTab1.TabsSpacing = 5;
            this.c1DockingTab1.TabStyle = C1.Win.C1Command.TabStyleEnum.Office2003;
            this.c1DockingTab1.VisualStyle = C1.Win.C1Command.VisualStyle.Custom;
            this.c1DockingTab1.VisualStyleBase = C1.Win.C1Command.VisualStyle.Office2010Blue;
            // 
            // c1DockingTabPage1
            // 
            this.c1DockingTabPage1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.c1DockingTabPage1.Controls.Add(this.panel1);
            this.c1DockingTabPage1.Location = new System.Drawing.Point(1, 25);
            this.c1DockingTabPage1.Name = "c1DockingTabPage1";
            this.c1DockingTabPage1.Size = new System.Drawing.Size(878, 335);
            this.c1DockingTabPage1.TabBackColor = System.Drawing.Color.Transparent;
            this.c1DockingTabPage1.TabBackColorSelected = System.Drawing.Color.Transparent;
            this.c1DockingTabPage1.TabIndex = 0;
            this.c1DockingTabPage1.Text = "全部软件";
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(878, 335);
            this.panel1.TabIndex = 0;
            this.panel1.TabStop = false;
            // 
            // UCdownload
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.c1DockingTab1);
            this.Name = "UCdownload";
            this.Size = new System.Drawing.Size(880, 361);
            this.Load += new System.EventHandler(this.UCdownload_Load);
            ((System.ComponentModel.ISupportInitialize)(this.c1DockingTab1)).EndInit();
            this.c1DockingTab1.ResumeLayout(false);
            this.c1DockingTabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panel1)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Each row is WidthC minus 28 pixels wide, so this must be set before ListData runs to
        /// change the row width.
        /// </summary>
        public int WidthC = 800;

        public UCdownload()
        {
            InitializeComponent();
            this.SetStyle(ControlStyles.UserPaint, true);   //自行绘制
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);    //忽略擦出绘制背景
            this.SetStyle(ControlStyles.DoubleBuffer, true);    //禁止擦出背景
            this.UpdateStyles();
        }
        bool isUrl = false;//数据获取文件路径
        int index = 0;

        /// <summary>
        /// allpl holds the row panels, tagged type|appid. allpic holds each item's pic_zd icon,
        /// tagged index|type|appid, which gains a fourth field + or - once the icon is marked as a
        /// parent.
        /// </summary>
        Panel[] allpl;
        Label[] alltile;
        PictureBox[] allpic;

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, for example
        /// it's becomes it''s; null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        public void ListData()
        {
            try
            {
                #region 数据处理
                // An empty dowData leaves the tab with no list.
                if (Common.dowData != "")
                {
                    ///加载Json数据
                    string strPath = Application.StartupPath + "\\bj";
                    DirectoryInfo dir = new DirectoryInfo(strPath);
                    FileInfo[] fileInfo = dir.GetFiles();
                    int panely = 0;
                    Panel panel = new Panel();

                    // The cast needs the payload to be a JSON array; anything else throws into the
                    // catch below.
                    JArray jArra = (JArray)JsonConvert.DeserializeObject(Common.dowData);

                    
                    int n = 0;
                    
                    // This first pass only counts non-skin entries, including those without a
                    // type, so the arrays fit exactly. For types 1, 4, 5, 5, n is 3.
                    for (int i = 0; i < jArra.Count; i++)
                    {
                        JObject strjson = (JObject)JsonConvert.DeserializeObject(jArra[i].ToString());
                        if (strjson.GetValue("type") == null || strjson.GetValue("type").ToString() != "4")
                        {
                            n++;
                        }
                    }
                    allpl = new Panel[n];
                    allpic = new PictureBox[n];
                   
                    // oldappid and clsBool drive the parent-marking pass that runs after the main
                    // loop.
                    string oldappid = "jjjj";
                    bool clsBool = true;
                    
                    // m counts the skin entries seen so far, so i - m is an entry's position among
                    // non-skin entries. For types 1, 4, 5, the type 5 entry at i = 2 lands at
                    // index 1.
                    int m = 0;
                    #region 遍历数据[专区，分类，软件]
                    for (int i = 0; i < jArra.Count; i++)
                    {
                        JObject strjson = (JObject)JsonConvert.DeserializeObject(jArra[i].ToString());
                        if (strjson.GetValue("type") != null && strjson.GetValue("type").ToString() == "4")//皮肤
                        {
                            //插入皮肤数据
                            string imgUrl = "";
                            string opentype = "";
                            string picpath = "";
                            string openpath = "";
                            string appname = "";
                            string sortid = "0";
                            // sortid is read before the delete below, so it is one past the
                            // largest sortid with the old skin row still counted.
                            Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, "select ifnull(max(sortid),0)+1 from cost_app_set",out sortid);
                            if (strjson.GetValue("dpath") != null)
                            {
                                picpath = strjson.GetValue("dpath").ToString();
                            }
                            if (strjson.GetValue("appid") != null)
                            {
                                openpath = strjson.GetValue("appid").ToString();
                            }
                            if (strjson.GetValue("imgUrl") != null)
                            {
                                imgUrl = Common.domain + "/" + strjson.GetValue("imgUrl").ToString();
                            }
                            
                            if (strjson.GetValue("desUrl") != null)
                            {
                                string desUrl = Common.domain + "/" + strjson.GetValue("desUrl").ToString();
                            }
                            if (strjson.GetValue("openType") != null)
                            {
                                opentype = strjson.GetValue("openType").ToString();
                            }
                            if (strjson.GetValue("appName") != null)
                            {
                                appname = strjson.GetValue("appName").ToString();
                            }
                            int openTypeValue;
                            // openType goes into the SQL unquoted, so it is reduced to an integer
                            // or the literal null. "3" stays 3, while "abc" or a missing value
                            // becomes null.
                            opentype = int.TryParse(opentype, out openTypeValue) ? openTypeValue.ToString() : "null";
                            // Deleting all type 4 rows first keeps at most one skin row. With
                            // several skin entries in the array, only the last one survives.
                            Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex, "delete from cost_app_set where type=4");
                            string upsql = "insert into cost_app_set (appid,ico,path,sortid,type,openType,mc) values('"+SqlText(openpath)+"','"+SqlText(imgUrl)+"','"+SqlText(picpath)+"',"+sortid+",4,"+opentype+",'"+SqlText(appname)+"')";
                            Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex, upsql);
                            m++;
                        }
                        else
                        {
                            // Properties are read in document order. Each branch below tests
                            // Key.Contains, a case-sensitive substring match, so "feeType" and
                            // "openType" never reach the "type" branch, but any key containing
                            // "size" reaches the size branch.
                            IEnumerator<KeyValuePair<string, JToken>> jay = strjson.GetEnumerator();
                            Panel pl = new Panel();
                            pl.Width = WidthC - 28;
                            pl.Height = 60;
                             pl.Location = new System.Drawing.Point(0, panely);
                            UCList lst = new UCList();

                            string type = "0";
                            string rj = "";
                            if (strjson.GetValue("appid") != null)
                            {
                                rj = strjson.GetValue("appid").ToString();
                            }
                            if (strjson.GetValue("type") != null)
                            {
                                type = strjson.GetValue("type").ToString();
                                //对于专区类型在tag绑定分类类型
                                pl.Tag = strjson.GetValue("type").ToString() + "|" + rj;
                            }
                            // The row panel and its icon share the dense index i - m. The icon and
                            // the UCList panel carry index|type|appid so that DoClick can find
                            // both the row and its type.
                            allpl[i - m] = pl;
                            allpic[i - m] = lst.pic_zd;
                            lst.pic_zd.Tag = i - m + "|" + type + "|" + rj;
                            lst.panel1.Tag = i - m + "|" + type + "|" + rj;
                            
                            // Clicks reach DoClick through three controls. DoClick acts only when
                            // the sender's runtime type name is exactly Panel or PictureBox.
                            lst.panel1.DoubleClick += new EventHandler(pl_DoubleClick);
                            lst.DoubleClick += new EventHandler(pl_DoubleClick);
                            lst.pic_zd.DoubleClick += new EventHandler(pl_DoubleClick);
                            lst.pic_zd.MouseClick += new MouseEventHandler(pic_MouseClick);
                            string ver = "1.0.0.0";
                            //获取专区列表
                            while (jay.MoveNext())
                            {

                               if(jay.Current.Key.Contains("note"))//备注
                                {
                                    lst.label7.Visible = true;
                                    lst.label7.Text = jay.Current.Value.ToString();
                                }
                                if (jay.Current.Key.Contains("feeType"))//收费类型
                                {

                                    string strfeeType = "";
                                    // Fee codes other than 1, 2, 3 and 5 leave the text empty, so
                                    // the label shows only its prefix.
                                    switch (jay.Current.Value.ToString())
                                    {
                                        case "1":
                                            strfeeType = "免费";
                                            break;
                                        case "2":
                                            strfeeType = "年费";
                                            break;
                                        case "3":
                                            strfeeType = "收费";
                                            break;
                                        case "5":
                                            strfeeType = "库文件";
                                            break;
                                    

                                    }
                                    // The fee label is filled only when the entry has a type; type
                                    // 5 items hide it instead.
                                    if (strjson.GetValue("type") != null)
                                    {
                                        if (strjson.GetValue("type").ToString() == "5")
                                        {
                                            lst.label6.Visible = false;
                                        }
                                        else
                                        {
                                            lst.label6.Text = "类型:" + strfeeType;
                                        }
                                    }
                                }

                                if (jay.Current.Key.Contains("docCreated"))//更新日期
                                {
                                    lst.label4.Visible = true;
                                    // Keeps the text before the first space of docCreated, or all of
                                    // it when it holds only a date.
                                    lst.label4.Text = "更新日期:" + jay.Current.Value.ToString().Split(' ')[0];
                                }
                                if (jay.Current.Key.Contains("size"))//大小
                                {
                                    if (jay.Current.Value.ToString().Trim() != "")
                                    {
                                        lst.label5.Text = jay.Current.Value.ToString();
                                        // The last character is treated as a unit and dropped
                                        // before parsing, so "12.5M" gives 12.5. A one-character
                                        // value such as "M" leaves an empty string, which throws
                                        // and aborts the listing.
                                        lst.fileSize =  Convert.ToDouble(jay.Current.Value.ToString().Substring(0,jay.Current.Value.ToString().Length-1));
                                    }
                                    else
                                    {
                                        lst.label5.Visible = false;
                                    }
                                }
                                if (jay.Current.Key.Contains("version"))//版本
                                {
                                    if (jay.Current.Value.ToString().Trim() != "")
                                    {
                                        // An entry without a type still records ver, but its
                                        // version label keeps whatever UCList shows by default.
                                        if (strjson.GetValue("type") != null)
                                        {
                                            if (strjson.GetValue("type").ToString() == "5")
                                            {
                                                lst.label3.Visible = false;
                                            }
                                            else
                                            {
                                                lst.label3.Text = "版本：V" + jay.Current.Value.ToString();
                                            }
                                        }
                                        lst.ver = jay.Current.Value.ToString();
                                        ver = jay.Current.Value.ToString();
                                    }
                                    else
                                    {
                                        lst.label3.Visible = false;
                                    }
                                }
                                if (jay.Current.Key.Contains("imgUrl"))//url
                                {
                                    if (jay.Current.Value.ToString().Trim() != "")
                                    {
                                        try
                                        { 
                                        ///通过网络获取图片
                                        if (strjson.GetValue("type") != null && strjson.GetValue("type").ToString() != "5")
                                        {
                                            // The icon is fetched synchronously from Common.domain
                                            // joined with the relative path, so ListData waits for
                                            // each download. Type 5 and untyped entries skip the
                                            // download.
                                            lst.pictureBox1.BackgroundImage = Image.FromStream(new MemoryStream(new WebClient().DownloadData(Common.domain + "/" + jay.Current.Value.ToString())));
                                            lst.pictureBox1.BackgroundImageLayout = ImageLayout.Stretch;
                                        }
                                        lst.label1.BackColor = Color.Transparent;
                                        }
                                        catch{
                                            // A failed download or unreadable image moves straight
                                            // to the next property and leaves the default picture.
                                            continue;
                                        }
                                    }
                                }
                                if (jay.Current.Key.Contains("desUrl"))//描述
                                {
                                    lst.desUrl = jay.Current.Value.ToString();
                                }
                                if (jay.Current.Key.Contains("fileType"))
                                {
                                    string filepath = "";
                                    if (strjson.GetValue("dpath") != null)
                                    {
                                        filepath = strjson.GetValue("dpath").ToString();
                                        
                                    }
                                    if (filepath != "")
                                    {
                                    // Keeps the extension with its dot, so "soft/setup.exe" gives
                                    // ".exe". A dpath without any dot makes LastIndexOf return -1,
                                    // and Substring then throws, which aborts the listing.
                                    lst.fileType = filepath.Substring(filepath.LastIndexOf('.'), filepath.Length - filepath.LastIndexOf('.'));
                                    }
                                }
                                if (jay.Current.Key.Contains("type"))//环境类型
                                {
                                    lst.opentype = jay.Current.Value.ToString();
                                    if (jay.Current.Value.ToString() == "5")
                                    {
                                        // label1.Tag marks type 5 items with "0" and all others
                                        // with "1" for the UCList to read.
                                        lst.label1.Tag = "0";
                                    }
                                    else
                                    {
                                        lst.label1.Tag = "1";
                                    }
                                }
                                if (jay.Current.Key.Contains("appName"))
                                {
                                    if (jay.Current.Value.ToString().Trim() != "")
                                    {
                                        lst.label1.Text = jay.Current.Value.ToString();
                                    }
                                    else
                                    {
                                        lst.label1.Visible = false;
                                    }
                                }
                                if (jay.Current.Key.Contains("dpath"))//下载地址
                                {
                                    // The download path is carried in progressBar1.Tag for the
                                    // UCList, and a dpath key enables the button.
                                    lst.progressBar1.Tag = jay.Current.Value.ToString();
                                    lst.button1.Enabled = true;
                                }
                                
                                // This runs for every property with the same panely value, so the
                                // row keeps its slot.
                                pl.Location = new System.Drawing.Point(0, panely);
                                lst.Dock = DockStyle.Fill;
                                if (jay.Current.Key.Contains("appid"))
                                {
                                    // rj, which feeds the lookup below, is overwritten with the
                                    // same appid read earlier through GetValue.
                                    lst.Tag = jay.Current.Value.ToString();
                                    rj = jay.Current.Value.ToString();
                                }
                            }
                            //查询
                            if (ver != "1.0.0.0")
                            {
                                DataTable dt2;
                                Common.m_lngGetDataBySQL(Common.bytMainFormDBIndex,"select appid,ver,harddiskid from cost_app_set where appid='"+SqlText(rj)+"'",out dt2);
                                if (dt2.Rows.Count>0)
                                {
                                    lst.button1.Text = "删除";
                                    lst.button1.ForeColor = Color.Black;
                                    lst.button1.Enabled = true;
                                }

                                if (dt2.Rows.Count > 0 && CheckVersion(ver, dt2.Rows[0][1].ToString()))
                                {
                                    lst.button1.Text = "升级";
                                }
                            }

                            pl.Controls.Add(lst);
                            panel.Controls.Add(pl);
                            // Type 5 rows are added but hidden and do not advance panely, so the
                            // first layout stacks only the other rows; DoClick reveals them later.
                            if (strjson.GetValue("type") != null && strjson.GetValue("type").ToString() == "5")
                            {
                                pl.Visible = false;
                            }
                            else
                            {
                                panely = panely + 60;
                            }

                            index++;
                        }
                    }
                    // Marks parents: when an icon's appid contains the previous icon's appid, the
                    // previous icon gets a + field and the collapsed image. For appids A, A-1,
                    // A-2, B only A is marked. After a mark, clsBool stays off until an appid
                    // containing a hyphen appears.
                    for (int i = 0; i < allpic.Length; i++)
                    {
                        //图标绑定tag用‘｜’隔开
                        string[] l = allpic[i].Tag.ToString().Split('|');//下标、分类类型、环境ID
                        if (l[2].ToString().Contains(oldappid))
                        {
                            if (clsBool)
                            {

                                //打开上一个
                                PictureBox pb = allpic[i - 1];
                                // The tag is rebuilt from the previous icon's own index, type and
                                // appid, with + appended as the fourth field.
                                pb.Tag =(i-1) + "|" + allpic[i - 1].Tag.ToString().Split('|')[1] + "|" + allpic[i - 1].Tag.ToString().Split('|')[2] + "|+";
                                // Common.imagez is appended straight to StartupPath, so a stored
                                // path needs its own leading separator. An empty value or a
                                // missing file falls back to imagelist.Images[0].
                                if (Common.imagez == "" || !File.Exists(Application.StartupPath + Common.imagez))
                                {
                                    pb.BackgroundImage = imagelist.Images[0];
                                }
                                else
                                {
                                    pb.BackgroundImage = Image.FromFile(Application.StartupPath+ Common.imagez);
                                }
                                clsBool = false;
                            }
                        }
                        if (l[2].ToString().Contains("-") && !clsBool)
                        {
                            clsBool = true;
                        }
                        oldappid = l[2].ToString();
                    }
                    panel.Dock = DockStyle.Fill;
                    panel.AutoScroll = true;
                    // The scroll height covers the rows visible at first, plus 30 pixels.
                    panel.AutoScrollMinSize = new System.Drawing.Size(0, panely+30);
                    panel.BackColor = Color.Transparent;
                    panel1.Controls.Add(panel);
                    #endregion
              

                }
                #endregion
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }

        }

        private void pic_MouseClick(object sender, MouseEventArgs e)
        {
            DoClick(sender);
        }

        private void pl_DoubleClick(object sender, EventArgs e)
        {
           
            DoClick(sender);

        }
        /// <summary>
        /// Reads index|type|appid from the sender's tag. For a zone item it toggles each matching
        /// type 5 row and restacks all visible rows 60 pixels apart from the top. If the clicked
        /// icon is a marked parent, it then flips the icon's fourth field and image.
        /// </summary>
        private void DoClick(object sender)
        {
           
            //存储
            int posindex = 0;
            string[] str = null;
            if (sender.GetType().Name == "Panel")
            {
                 str = (sender as Panel).Tag.ToString().Split('|');
                posindex = Convert.ToInt32(str[0]);
            }
            if (sender.GetType().Name == "PictureBox")
            {
                str = (sender as PictureBox).Tag.ToString().Split('|');
                posindex = Convert.ToInt32(str[0]);
            }
            if (str == null)
            {
                return;
            }
            //只有专区
            if(str[1].ToString()!="5")
            {
            //显示隐藏
            int panelpl = 0;
            // With rows A, A-1, A-2, B and both children hidden, a click on A shows the children
            // at 60 and 120 and moves B to 180. A second click hides them and moves B back to 60.
            for (int i = 0; i < allpl.Length; i++)
            {
                Panel pl = allpl[i];
                string[] l = pl.Tag.ToString().Split('|');//分类类型
                if (l[0].ToString() == "5")
                {
                    // A child matches when its appid contains the clicked appid as a substring.
                    if (l[1].ToString().Contains(str[2].ToString()))
                    {
                        if (pl.Visible)
                        {
                            //隐藏
                            pl.Visible = false;
                        }
                        else
                        {
                            pl.Visible = true;
                            pl.Location = new System.Drawing.Point(pl.Location.X, panelpl);
                            panelpl = panelpl + 60;
                        }
                    }
                    else
                    {
                        // Type 5 rows of other zones keep their visibility; only the visible ones
                        // take a slot.
                        if (pl.Visible)
                        {
                            pl.Location = new System.Drawing.Point(pl.Location.X, panelpl);
                            panelpl = panelpl + 60;
                        }
                    }


                }
                else
                {
                    pl.Location = new System.Drawing.Point(pl.Location.X, panelpl);
                    panelpl = panelpl + 60;
                }
            }
            //锚点位置
            PictureBox pb = allpic[posindex];
            // Only icons marked as parents have a fourth tag field. + shows imagez or Images[0]
            // while the children are hidden, and - shows imagej or Images[1] while they are shown.
            if (pb.Tag.ToString().Split('|').Length > 3)//第四个位置
            {
                Image old = pb.BackgroundImage;
                if (pb.Tag.ToString().Split('|')[3] == "-")
                {
                    pb.Tag = pb.Tag.ToString().Replace("-", "+");
                    if (Common.imagez == "" || !File.Exists(Application.StartupPath + Common.imagez))
                    {
                        pb.BackgroundImage = imagelist.Images[0];
                    }
                    else
                    {
                        pb.BackgroundImage = Image.FromFile(Application.StartupPath + Common.imagez);
                    }
                }
                else
                {
                    pb.Tag = pb.Tag.ToString().Replace("+", "-");
                    // The same fallback as above applies to Common.imagej, with
                    // imagelist.Images[1] as the default.
                    if (Common.imagej == "" || !File.Exists(Application.StartupPath + Common.imagej))
                    {
                        pb.BackgroundImage = imagelist.Images[1];
                    }
                    else
                    {
                        pb.BackgroundImage = Image.FromFile(Application.StartupPath + Common.imagej);
                    }
                }
                if (old != null) old.Dispose();//换下的图释放，皮肤图文件不再被占用
            }
                }

        }

        /// <summary>
        /// 版本判断
        /// </summary>
        /// <param name="strV1">升级版本</param>
        /// <param name="strV2">本地版本</param>
        /// <returns></returns>
        private bool CheckVersion(string strV1, string strV2)
        {
            // Compares dotted versions part by part after dropping anything from "(" on, and the
            // first differing part decides. "4.5.23.1024" against "4.5.9.2000" gives true. Equal
            // versions and non-numeric parts give false. A part the local version lacks counts as
            // 0, so "2.1.0.1" against "2.1.0" gives true.
            bool flag = false;
            //获取1的版本1。2。
            string s1 = strV1.Split('(')[0];
            string[] strA = s1.Split('.');
            
            //获取本地的版本4.5.23.1024
            string s2 = strV2.Split('(')[0];
            string[] strB = s2.Split('.');

            // Parts are parsed only as they are reached, so "2.x" against "1.9" still gives true,
            // because the first part decides before "x" is read. Local parts beyond the listed
            // version's length are ignored, so "2.1" against "2.1.5" gives false.
            try
            {
                for (int i = 0; i < strA.Length; i++)
                {
                    int i1 = int.Parse(strA[i].Trim());
                    int i2 = i < strB.Length ? int.Parse(strB[i].Trim()) : 0;
                    if (i1 > i2)
                    {
                        //有更新
                        flag = true;
                        break;
                    }
                    if (i1 < i2)
                    {
                        // A smaller part ends the loop with false, so later parts cannot change
                        // the result; "2.0.9" against "2.1.0" gives false.
                        break;
                    }
                }
            }
            catch { }

            return flag;
             

        }
        /// <summary>
        /// Reads both skin image paths before ListData, because the parent marking in ListData and
        /// the toggling in DoClick both read Common.imagez and Common.imagej.
        /// </summary>
        private void UCdownload_Load(object sender, EventArgs e)
        {
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            ///皮肤更新
            Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, "select nr from cost_app_style where code in('xzz')", out Common.imagez);
            Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, "select nr from cost_app_style where code in('xzj')", out Common.imagej);
            ListData();
        }
       
    }
}
