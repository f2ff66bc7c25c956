/*
 * Runs the main desktop window of an application launcher, driven by settings rows in the local
 * cost_app_style table and application rows in Cost_app_set. Load pings the server, reads the disk
 * id, optionally logs in, then LoadData builds the toolbar, background thumbnails, colour palette
 * and icon tiles. Toolbar selection switches the hidden-tab container between desktop, chat,
 * download and purchase pages, and each web page loads once behind its flag. Login and logout both
 * go through TitleData, which reloads server data (DowList, GgData, RiDh, IMdb) in that order.
 * Timers poll for messages, blink the tray icon and trim memory.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Management;
using Microsoft.Win32;
using C1.Win.C1FlexGrid;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Paway.Windows.Forms;

namespace NorlaLin
{
    /// <summary>
    /// 窗口主界面
    /// </summary>
    public partial class frmCost_Apps : Paway.Windows.Forms._360Form
    {
        [DllImport("wininet", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        static extern bool InternetGetConnectedState(out int connectionDescription, int reservedValue);
        /// <summary>
        /// The cookie imports write into the WinINet cookie store, which the WebBrowser controls
        /// also read, so cookies set here go with the next navigation of webBrowser1, webBrowser2
        /// or webBrowser3 to the same URL.
        /// </summary>
        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);
        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool InternetGetCookie(string lpszUrlName, string lbszCookieName, StringBuilder lpszCookieData, ref Int32 lpdwSize);
        [DllImportAttribute("kernel32.dll")]
        public static extern int GetLastError();//返回错误   
        /// <summary>
        /// PlaySound is called from task_Tick with flags 1 (SND_ASYNC), so the alert sound plays
        /// without blocking the UI thread; the module argument is 0 because a file name is passed.
        /// </summary>
        [DllImport("winmm.dll")]
        public static extern bool PlaySound(string Filename, int Mod, int Flags);
        /// <summary>
        /// Mirrors the Win32 SW_ show-window values for the nShowCmd argument of ShellExecute.
        /// Several names share a value (SW_NORMAL and SW_SHOWNORMAL are both 1, SW_MAX and
        /// SW_FORCEMINIMIZE are both 11), as in the Windows headers.
        /// </summary>
        public enum ShowCommands : int
        {
            SW_HIDE             = 0,
            SW_SHOWNORMAL       = 1,
            SW_NORMAL           = 1,
            SW_SHOWMINIMIZED    = 2,
            SW_SHOWMAXIMIZED    = 3,
            SW_MAXIMIZE         = 3,
            SW_SHOWNOACTIVATE   = 4,
            SW_SHOW             = 5,
            SW_MINIMIZE         = 6,
            SW_SHOWMINNOACTIVE  = 7,
            SW_SHOWNA           = 8,
            SW_RESTORE          = 9,
            SW_SHOWDEFAULT      = 10,
            SW_FORCEMINIMIZE    = 11,
            SW_MAX              = 11,
        } 
        [DllImport("shell32.dll")] 
        private static extern IntPtr ShellExecute(IntPtr hwnd,string lpOperation,string lpFile,string lpParameters,string lpDirectory,ShowCommands nShowCmd);  
        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hwnd, int wMsg, int wParam, IntPtr lParam);
        /// <summary>
        /// Passing -1 for both sizes asks Windows to trim the process working set; ClearMemory uses
        /// it that way.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int SetProcessWorkingSetSize(IntPtr process, int minSize, int maxSize);
        private const int WM_SETREDRAW = 0xB;
        /// <summary>
        /// _palX and _palY are the left and top offsets of the colour-swatch strip drawn in panel1;
        /// panel1_MouseClick and UpdateColorPalette use the same offsets to map pixels back to
        /// swatch indexes, so all three must change together.
        /// </summary>
        private const int _palX = 20;
        private const int _palY = 16;
        /// <summary>
        /// islock guards the chat page and islock0 the purchase page. Each is true while its page
        /// still needs loading, is cleared after the first successful load, and is set back to true
        /// by TitleData on login so the pages reload for the new account.
        /// </summary>
        private bool islock = true;
        private bool islock0 = true;
        /// <summary>
        /// Tile icon width and height in pixels. Style overwrites them from the CellWidth and
        /// CellHeight settings, and TileData reads them to size and place every tile, so Style must
        /// run first.
        /// </summary>
        private int _W = 64;
        private int _H = 64;
        /// <summary>
        /// Index of the selected colour swatch. panel1_Paint draws the two pointer arrows at this
        /// index, and UpdateColorPalette sets it before sampling the colour.
        /// </summary>
        private int _currentIndex = 10;
        /// <summary>
        /// Update notice window, shown bottom-right by LoadData when LoadUpdateItems reports a
        /// newer version.
        /// </summary>
        private FormSj push = new FormSj();
        public System.Collections.Generic.List<MoveForm> ListMoveForms = new System.Collections.Generic.List<MoveForm>();
        ArrayList al = new ArrayList();
        private ArrayList imgList = new ArrayList();
        private DataTable dtuser = new DataTable();
        /// <summary>
        /// Message polling interval. The constructor turns the stored minutes into seconds, and
        /// task_Tick multiplies it by 1000 for the timer interval.
        /// </summary>
        private string taskTime = "1";
        /// <summary>
        /// Path, relative to the startup folder, of the image drawn behind the tile under the
        /// mouse.
        /// </summary>
        private string zmmove = "";
        /// <summary>
        /// Iszc setting: "1" makes Load log in with saved credentials; any other value shows the
        /// registration page first.
        /// </summary>
        private string strIszc = "0";
        private string XZPath = "";
        private string Rurl = "";
        private string dhico = "";
        private string dhico1 = "";
        private string dhico2 = "";
        private string dhico3 = "";
        private int pass = 1;
        private string pathexe = "";
        private string pathico = "";
        public event Link link;
        public delegate void Link();
        /// <summary>
        /// Text drawn in the title bar by OnPaint. While it equals "登录" (log in) the title area
        /// acts as a login button; otherwise the logout area is active.
        /// </summary>
        private string titleName = "登录";//标题
        private int titleWidth = 200;//标题长
        /// <summary>
        /// Account name shown in the logout confirmation; TitleData sets it, and an empty value
        /// means no user.
        /// </summary>
        private string lockid = "";//账号
        /// <summary>
        /// isrow/isrow1 are true until a folder row or leaf row has been clicked. row and row1 hold
        /// the grid index of the last clicked folder and leaf, so c1FlexGrid1_Click can put the
        /// normal icon back on the previous leaf.
        /// </summary>
        private bool isrow = true;
        private bool isrow1 = true;
        /// <summary>
        /// cboname1 empty tells RiDh to refill the category combo from the server list. cboname
        /// remembers the category text that last triggered a reload, so c1Combo1_TextChanged does
        /// not reload for the same text twice.
        /// </summary>
        private string cboname = "";
        private string cboname1 = "";
        private int WidthC = 800;
        private FTPClient UpdateFtpClient;
        private WebClient UpdateWebClient;
        /// <summary>
        /// Parallel arrays indexed by tile number: label, container and icon of each tile. The
        /// number is also stored in each control's Tag and matches the row index in dtys, the table
        /// the tiles were built from.
        /// </summary>
        private Label[] alllbl;
        private PictureBox[] allpl;
        private PictureBox[] picttile;
        private DataTable dtys;
        /// <summary>
        /// 0 until the download page control ucd has been created and added to tab_dow; then 1, so
        /// it is built only once.
        /// </summary>
        private int Ax;
        private UCdownload ucd;
        /// <summary>
        /// Login outcome: 1 logged in, 2 login dialog needed, 0 an exception or the default.
        /// showLogin opens the dialog only for 2.
        /// </summary>
        private int res;
        private bool iset;
        /// <summary>
        /// Set when the palette panel is opened from SelectedIndexChanged, so the Click event
        /// raised for the same press does not hide it again at once; toolBar2_Click clears it.
        /// </summary>
        private bool isvisible;
        /// <summary>
        /// True once the download control exists. From then on, background and colour changes in
        /// Style, cms_Click and UpdateColorPalette are also applied to it.
        /// </summary>
        private bool bltagys;
        private Color loginColor;
        /// <summary>
        /// True when IMdb added at least one to-do entry; callers then switch the right-hand tab to
        /// the to-do page.
        /// </summary>
        private bool isdb;
        /// <summary>
        /// Category names by their index in the server list. Entries without children or
        /// categoryName stay null, so c1Combo1_TextChanged can map combo text back to the index
        /// that RiDh reads.
        /// </summary>
        private string[] arcount;
        /// <summary>
        /// Index of the tile whose hover background is currently shown.
        /// </summary>
        private int lbltag;
        /// <summary>
        /// Set by RecursionShow when the searched file names are found; never cleared there.
        /// </summary>
        private bool blexe;
        private bool blico;
        private bool isUrl;
        /// <summary>
        /// Mouse state of the logout text area in the title bar, set to Down by OnMouseDown and
        /// read by OnMouseMove.
        /// </summary>
        private EMouseState _Cancellation;
        /// <summary>
        /// True when polling found new messages. A tray click or a click on the to-do tab then
        /// reloads the to-do list and clears it.
        /// </summary>
        private bool blxx;
        private int row;
        private int row1;
        /// <summary>
        /// Index of the selected category in the server app list; RiDh builds the tree from
        /// lb[cboIndex].
        /// </summary>
        private int cboIndex;

        /// <summary>
        /// Smallest EndPoint.Y among the open MoveForm windows, starting from the working-area
        /// height of the first screen. For example, forms ending at 700 and 650 on a 1040-high
        /// working area give 650; with no forms the result is 1040.
        /// </summary>
        public int TopPointY
        {
            get
            {
                int y = Screen.AllScreens[0].WorkingArea.Height;
                foreach (MoveForm mf in ListMoveForms)
                {
                    if (mf.EndPoint.Y < y)
                    {
                        y = mf.EndPoint.Y;
                    }
                }
                return y;
            }
        }

        public frmCost_Apps()
        {
            InitializeComponent();
            // User painting with double buffering cuts flicker when OnPaint draws the title text
            // over the skinned frame.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            UpdateStyles();
            // Must be set before any query, because every Common.m_lng* call below reads the
            // database at bytMainFormDBIndex.
            Common.strDBPath[Common.bytMainFormDBIndex] = Application.StartupPath + @"\SYVENIX\Cost_Apps.crap"; //访问的数据库地址
            Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, "select nr from cost_app_style where code in('zmmove')", out zmmove);
            Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, "select nr from cost_app_style where code in('msgAddress')", out Common.msgAddress);
            Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, "select nr from cost_app_style where code in('taskTime')", out taskTime);
            // The stored value is in minutes. Below 3 it is replaced by 180 seconds; otherwise it
            // is multiplied by 60, so "5" becomes "300".
            if (Convert.ToInt32(taskTime) < 3)
            {
                taskTime = "180";
            }
            else
            {
                taskTime = (Convert.ToInt32(taskTime) * 60).ToString();
            }
            Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, "select nr from cost_app_style where code in('domain')", out Common.domain);
            if (Common.domain != "" && !Common.domain.ToLower().Contains("http://"))
            {
                Common.domain="http://"+Common.domain;
                Common.address = Common.domain;
            }
        }

        /// <summary>
        /// Handles clicks on the toolbar alongside toolBar2_SelectedIndexChanged. A click while the
        /// palette panel is open, and not just opened by the index change, only closes it.
        /// Otherwise it repeats the pf, exit, pay and ss actions under the same one-time flags, so
        /// a page is not loaded twice.
        /// </summary>
        private void toolBar2_Click(object sender, EventArgs e)
        {
            if(panel1.Visible && !isvisible)
            {
                panel1.Visible = false;
                return;
            }
            isvisible = false;
            if (toolBar2.SelectedItem.Tag.ToString() == "pf"&&!panel1.Visible)
            {//桌面
                // Centres the palette panel horizontally and places it 150 px plus the toolbar
                // height above the form bottom; for example form width 1280 and panel width 600
                // give x = 340.
                panel1.Location = new Point(this.Width / 2 - panel1.Width / 2, this.Height - panel3.Height - 150);
                panel1.Visible = true;
            }
            if (toolBar2.SelectedItem.Tag.ToString() == "exit")
            {
                string strMsg = MessageBox.Show("是否要退出程序？", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question).ToString();
                if (strMsg == "Yes")
                {
                    Close();
                }
            }
            string tag = toolBar2.SelectedItem.Tag.ToString();
            // The purchase URL comes from the bz column of the pay row. islock0 is cleared only
            // when that URL is non-empty, so an empty setting is retried on the next click. Tab
            // index 3 is tab_pay.
            if (islock0 && tag == "pay")
            {//购买
                DataTable dt = null;
                Common.m_lngGetDataBySQL(Common.bytMainFormDBIndex, "select bz from cost_app_style where  code='" + tag + "'", out dt);
                if (dt.Rows.Count > 0)
                {
                    if (dt.Rows[0][0].ToString() != "")
                    {
                        string url = dt.Rows[0][0].ToString();
                        WebUrl(url, tag, webBrowser2);
                        islock0 = false;
                    }
                }
                tab.SelectedIndex = 3;
            }
            // Chat loads once per login; tab index 1 is tab_ss.
            if (tag == "ss" && islock)
            {//聊天
                WebUrl(Common.domain + "/huanxin/index.html", tag, webBrowser3);
                islock = false;
                tab.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// Opens nr in webb only when nr is non-empty. Online, the pay page gets the account and
        /// encoded credentials appended and is shown only after login, while other codes navigate
        /// to nr as given; offline, the local start page is shown instead. XZPath keeps the last
        /// online URL.
        /// </summary>
        private void WebUrl(string nr, string code,WebBrowser webb)
        {
            if (nr.Length > 0)
            {
                if (Common.isUrl)
                {
                    if (code == "pay")
                    {
                        // The account name is appended directly to nr, so the configured URL must
                        // end where the name belongs; u and p carry the name and password encoded
                        // by MD5JJm.Des3.EncodeECB.
                        string url = nr + Common.name + "&u=" + MD5JJm.Des3.EncodeECB(Common.name) + "&p=" + MD5JJm.Des3.EncodeECB(Common.pwd);
                        if (Common.islogin)
                        {
                            //打开购买页
                            webb.ScriptErrorsSuppressed = true;
                            webb.IsWebBrowserContextMenuEnabled = false;
                            // '=' in the encoded value becomes '_' so it does not clash with the
                            // name=value syntax of the cookie data, and the expires attribute
                            // follows a semicolon. A failed call shows the Win32 error code in a
                            // message box.
                            if (!InternetSetCookie(url, "userId", MD5JJm.Des3.EncodeECB(Common.name).Replace("=", "_") + ";expires=Sun,22-Sep-2015 00:00:00 GMT"))
                            {
                                int ERROR = GetLastError();
                                MessageBox.Show(ERROR.ToString());
                            }
                            if (!InternetSetCookie(url, "pwd", MD5JJm.Des3.EncodeECB(Common.pwd).Replace("=", "_") + ";expires=Sun,22-Sep-2015 00:00:00 GMT"))
                            {
                                MessageBox.Show(GetLastError().ToString());
                            }
                            webb.Url = new Uri(url);
                        }
                    }
                    else
                    {
                        webb.Url = new Uri(nr); //只有联网状态下才访问网络
                    }
                    XZPath = nr;
                }
                else
                {
                    webb.Url = new Uri(Application.StartupPath + "\\startpage\\start_title.html");
                }
            }
        }

        /// <summary>
        /// Runs the command through a hidden cmd.exe. The /c switch makes the shell exit when the
        /// command ends, and the method returns at once without waiting.
        /// </summary>
        private static void RunCmd(string cmd)
        {
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
            startInfo.FileName = "cmd.exe";
            startInfo.Arguments = "/c " + cmd; //"/c"作用是在执行完明令后关闭cmd. "/k"则是执行完命令后不关闭cmd窗口
            startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden; //隐藏cmd窗口
            System.Diagnostics.Process.Start(startInfo);
        }
        /// <summary>
        /// Passes the argument to the ClearMyTracksByProcess entry of the Internet options control
        /// panel through RunCmd.
        /// </summary>
        public static void CleanTempFiles()
        {
            RunCmd("RunDll32.exe InetCpl.cpl,ClearMyTracksByProcess 8");
        }
        /// <summary>
        /// Callback handed to the Login dialog. An interval of 1 ms makes the first poll run almost
        /// at once; task_Tick then sets the interval to taskTime seconds.
        /// </summary>
        private void Start()
        {
            task.Interval = 1;
            iset = false;
            Common.Message = "";
            task.Start();
        }

        /// <summary>
        /// Index 0 shows the desktop tab, indexes 1 to 3 act on the item's Tag, and any other index
        /// acts only when its Tag is exit. showLogin and the title-bar login call this with a null
        /// EventArgs to load the selected page after login.
        /// </summary>
        private void toolBar2_SelectedIndexChanged(object sender, EventArgs e)
        {//切换导航条菜单
            if (toolBar2.SelectedIndex == 0)
            {//切换桌面
                // Common.isys marks the tile data as changed. Clearing isload is required because
                // TileData returns at once while isload is true.
                if (Common.isys)
                {//刷新磁片
                    Common.isload = false;
                    TileData();
                    Common.isys = false;
                }
                panel3.BackColor = Color.Transparent;
                tab.SelectedIndex = 0;
            }
            else if (toolBar2.SelectedIndex == 1 || toolBar2.SelectedIndex == 2||toolBar2.SelectedIndex==3)
            {
                switch (toolBar2.SelectedItem.Tag.ToString())
                {
                    case "pf":
                        panel1.Location = new Point(this.Width / 2 - panel1.Width / 2, this.Height - panel3.Height - 150);
                        panel1.Visible = true;
                        isvisible = true;
                        return;
                    // The download page needs a login and the download list in Common.dowData,
                    // fetched through DowList when empty. If the list is still empty, the method
                    // returns without creating the control or switching tabs. tab_dow is index 2.
                    case "down":
                        if (Common.islogin)
                        {
                            if (Ax == 0)
                            {
                                if (Common.dowData == "")
                                {
                                    DowList();
                                }
                                if (Common.dowData != "")
                                {//避免账号未登录时打开下载页
                                    ucd = new UCdownload();
                                    ucd.imagelist = imageList1;
                                    ucd.Dock = DockStyle.Fill;
                                    ucd.WidthC = this.Width;
                                    Ax = 1;
                                    bltagys = true;
                                    
                                        tab_dow.Controls.Add(ucd);
                                        ucd.panel1.Image = Common.pixelImage;
                                        ucd.panel1.SizeMode = PictureBoxSizeMode.StretchImage;
                                        ucd.c1DockingTab1.BackColor = Common.pixelColor;
                                }
                                else
                                {
                                    return;
                                }
                            }
                            tab.SelectedIndex = 2;
                        }
                        if (ucd == null)
                        {
                            // Without the download control, two tooltips show for 2 seconds: one
                            // at the mouse over the toolbar, and one at x = 100 on the form, where
                            // OnPaint draws the login text.
                            c1SuperTooltip1.Show("请先登录", toolBar2, toolBar2.PointToClient(MousePosition).X, toolBar2.PointToClient(MousePosition).Y, 2000);
                            c1SuperTooltip2.Show("点击此处登录", this, 100, _palX, 2000);
                        }
                        break;
                    case "pay":
                        if (islock0)
                        {
                            DataTable dt = null;
                            Common.m_lngGetDataBySQL(Common.bytMainFormDBIndex, "select bz from cost_app_style where  code='pay'", out dt);
                            if (dt.Rows.Count > 0)
                            {
                                if (dt.Rows[0][0].ToString() != "")
                                {
                                    string url = dt.Rows[0][0].ToString();
                                    WebUrl(url, "pay", webBrowser2);
                                    islock0 = false;
                                }
                            }
                        }
                        tab.SelectedIndex = 3;

                        break;
                    case "ss":
                        if (islock)
                        {
 
                            // The chat URL carries the company id, account name and temP value
                            // from DowList in its query string.
                            string url = Common.domain + "/huanxin/index.html?companyUid=" + Common.companyUid + "&userName=" + Common.name + "&userPwd=" + Common.temP;
                            // InternetGetCookie fills a 2048-character buffer, and Datasize tells
                            // it that capacity.
                            StringBuilder sb = new StringBuilder(new string(' ', 2048));
                            int Datasize = sb.Length;
                            InternetGetCookie(url, null, sb, ref Datasize);
                            string cookies = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Cookies);
                            // An empty Cookies folder path gives no files to scan. Otherwise every
                            // file whose lower-cased full path contains "url" after its first
                            // character is deleted before the new cookies are set.
                            String[] str = cookies == "" ? new string[0] : System.IO.Directory.GetFiles(cookies);
                            for (int i = 0; i < str.Length; i++)
                            {
                                string s = str[i];
                                if (s.ToLower().IndexOf("url") > 0)
                                {
                                    System.IO.File.Delete(s);
                                }
                            }
                            // AddHours(.2) is 12 minutes ahead, and format "r" gives the RFC 1123
                            // GMT form that the cookie expires attribute uses.
                            string eds = DateTime.Now.AddHours(.2).ToString("r");
                            if (!InternetSetCookie(url, "userId", MD5JJm.Des3.EncodeECB(Common.name).Replace("=", "_") + ";expires=" + eds))
                            {
                                MessageBox.Show(GetLastError().ToString());
                            }
                            if (!InternetSetCookie(url, "pwd", MD5JJm.Des3.EncodeECB(Common.pwd).Replace("=", "_") + ";expires=" + eds))
                            {
                                MessageBox.Show(GetLastError().ToString());
                            }
                            WebUrl(url, "ss", webBrowser3);
                            islock = false;
                        }
                        tab.SelectedIndex = 1;
                        break;
                }
            }
            else if (toolBar2.SelectedItem.Tag.ToString() == "exit")
            {
                // After a Yes, the server logout is attempted and any exception from it is
                // swallowed, so Environment.Exit always ends the process.
                string strMsg = MessageBox.Show("是否要退出程序？", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question).ToString();
                if (strMsg == "Yes")
                {
                    try
                    {
                        Common.CloseClike(Common.domain + "/loginAction!logout.action?sessionId=" + Common.sessionId + "&userUid=" + Common.userUid + "&loginType=1");
                    }
                    catch
                    {

                    }
                    Environment.Exit(0);
                }
            }
            // Lets pending paint messages run so the switched tab redraws before the handler
            // returns.
            Application.DoEvents();
        }
        
        /// <summary>
        /// Rebuilds the toolbar from type 3 rows in sortid order. Each item's Tag is the row code,
        /// which drives the switches in the toolbar handlers, and the icon is loaded only when the
        /// file exists in cdico. Items are cleared only when rows exist, so an empty result keeps
        /// the current toolbar.
        /// </summary>
        private void CD(Paway.Windows.Forms.ToolBar tb)
        {//磁档菜单
            try
            {
                DataTable dt = null;
                Common.m_lngGetDataBySQL(Common.bytMainFormDBIndex, "select code,mc,nr,type,bz from cost_app_style where type=3 order by sortid", out dt);
                if (dt.Rows.Count > 0)
                {
                    tb.Items.Clear();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        ToolItem ti = new ToolItem();
                        ti.Tag = dt.Rows[i]["code"].ToString();
                        if (File.Exists(Application.StartupPath + "\\cdico\\"+dt.Rows[i]["nr"].ToString()))
                        {
                            ti.Image = Image.FromFile(Application.StartupPath + "/cdico/" + dt.Rows[i]["nr"].ToString());
                        }
                        ti.Text = dt.Rows[i]["mc"].ToString();
                        tb.Items.Add(ti);
                        // panel3 widens by 55 px for each item from the sixth on; 8 items widen it
                        // by 165 px.
                        if (i > 4)
                        {
                            panel3.Width += 55;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// First applies the background image named by BJTP, falling back to 默认.jpg, and derives
        /// the skin colour from it. Then it walks every type &gt; 0 setting in sortid order. This
        /// order matters: the Color case only applies when no background image was set, and
        /// CellWidth and CellHeight must be read before TileData.
        /// </summary>
        private void Style()
        {//样式
            try
            {
                DataTable dt = null;
                Common.m_lngGetDataBySQL(Common.bytMainFormDBIndex, "select code,mc,nr,type,bz from cost_app_style where type in(4,5) and code in('BJTP') and nr<>'' order by sortid", out dt);
                if (dt.Rows.Count > 0)
                {//背景图片
                    string sep = Application.StartupPath + "/bj/" + dt.Rows[0]["nr"].ToString();
                    if (!File.Exists(sep))
                    {
                        sep = Application.StartupPath + "/默认.jpg";
                    }
                    pictureBox1.Image = Image.FromFile(sep);
                    pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
                    Common.pixelImage = Image.FromFile(sep);
                    Bitmap bm = new Bitmap(sep);
                    // The skin colour is the pixel at (100, 100), so a background image must be at
                    // least 101 pixels in each direction.
                    Color cl=bm.GetPixel(100, 100);
                    SkinColor(cl);
                    if (bltagys)
                    {//如果下载窗体运行，修改对于参数
                        ucd.panel1.BackgroundImage = Image.FromFile(sep);
                        ucd.panel1.BackgroundImageLayout = ImageLayout.Stretch;
                        ucd.c1DockingTab1.BackColor = cl;
                    }
                }
                Common.m_lngGetDataBySQL(Common.bytMainFormDBIndex, "select code,mc,nr,type,bz from cost_app_style where type>0 order by sortid", out dt);
                if (dt.Rows.Count > 0)
                {//设置参数
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string code = dt.Rows[i]["code"].ToString();
                        string nr = dt.Rows[i]["nr"].ToString();
                        switch (code)
                        {
                            // Online, the news page goes blank first, then, after login, gets
                            // userId and pwd cookies valid for 12 minutes and navigates to nr plus
                            // the account name. Offline, the local start page is shown.
                            case "RURL":
                                if (Common.isUrl)
                                {//联网状态下
                                        try
                                        {
                                            webBrowser1.Navigate("about:blank");
                                            //释放内存(必须在创建对象后使用)
                                            GC.Collect();
                                            if (Common.islogin)
                                            {
                                                string url = nr + Common.name;
                                                string eds = DateTime.Now.AddHours(.2).ToString("r");
                                                if (!InternetSetCookie(url, "userId", MD5JJm.Des3.EncodeECB(Common.name).Replace("=", "_") + ";expires=" + eds))
                                                {
                                                    MessageBox.Show(GetLastError().ToString());
                                                }
                                                if (!InternetSetCookie(url, "pwd", MD5JJm.Des3.EncodeECB(Common.pwd).Replace("=", "_") + ";expires=" + eds))
                                                {
                                                    MessageBox.Show(GetLastError().ToString());
                                                }
                                                webBrowser1.IsWebBrowserContextMenuEnabled = false;
                                                webBrowser1.Url = new Uri(url);
                                                Rurl = url;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            throw ex;
                                        }
                                }
                                else
                                {
                                    webBrowser1.Url = new Uri(Application.StartupPath + "\\startpage\\start_title.html");
                                } break;
                            case "Color":
                                if (pictureBox1.Image == null && nr != "")
                                {//没有背景图片时用调色板颜色
                                    // nr holds a palette index, for example "3", which
                                    // UpdateColorPalette turns into a colour.
                                    UpdateColorPalette(Convert.ToInt32(nr));
                                }
                                break;
                            case "CellWidth":
                                _W = Convert.ToInt32(nr);
                                break;
                            case "CellHeight":
                                _H = Convert.ToInt32(nr);
                                break;
                            // nr is a path relative to the startup folder. Any failure to load the
                            // icon is ignored, and the current form and tray icons stay.
                            case "ICON":
                                try
                                {
                                    Icon ico = new Icon(Application.StartupPath + nr);
                                    this.Icon = ico;
                                    notifyIcon1.Icon = ico;
                                }
                                catch
                                {
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }

            }

            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Queued with BeginInvoke from Load at autostart, so the form hides only after Load has
        /// finished, and polling starts while it stays hidden.
        /// </summary>
        public void delay()
        {
            this.Hide();
            task.Start();
        }
        /// <summary>
        /// The fileName argument is replaced by APP.exe in the startup folder. The value name is
        /// the file name, and the value is the full path plus " auto". An existing value whose
        /// first space-separated token is another path is deleted first. Errors are shown only
        /// under a debugger and are otherwise dropped.
        /// </summary>
        [System.Security.Permissions.RegistryPermission(System.Security.Permissions.SecurityAction.Assert, Read = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run")]
        public void SetAutoRun(string fileName, bool isAutoRun)
        {
            fileName = Application.StartupPath + "\\APP.exe";
            RegistryKey reg = null;
            System.Security.Principal.WindowsIdentity current = System.Security.Principal.WindowsIdentity.GetCurrent();
            System.Security.Principal.WindowsPrincipal wp = new System.Security.Principal.WindowsPrincipal(current);
            try
            {
                if (!File.Exists(fileName))
                    throw new Exception("该文件不存在!");
                string name = fileName.Substring(fileName.LastIndexOf("\\") + 1);
                reg = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                if (reg == null)
                {
                    reg = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run");
                }
                if (reg.GetValue(name) != null)
                {
                    string value = reg.GetValue(name).ToString().Split(' ')[0];
                    if (value.ToLower() != fileName.ToLower())
                    {
                        reg.DeleteValue(name);
                    }
                }
                if (isAutoRun)
                    reg.SetValue(name, fileName + " auto");
                else
                    reg.DeleteValue(name, false);
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached) { MessageBox.Show(ex.Message); }
                return;
            }
            finally
            {
                if (reg != null) reg.Close();
            }
        }      
        /// <summary>
        /// Saved-credential login used at startup: 1 on success, 2 when the dialog is needed, 0 on
        /// an exception. At autostart it waits 15 seconds first; otherwise polling starts at once.
        /// Common.isUrl is read right after Common.Ping.
        /// </summary>
        private int login()
        {
            int res = 2;
            try  
            {  
                if (Common.isAuto == 1)
                {//开机启动转收任务管理窗体
                    Thread.Sleep(15000);
                }
                else
                {
                    task.Start();
                }
                Common.Ping(Common.address);
                if (Common.isUrl)
                {
                    DataTable dt = new DataTable();
                    string logint = "";
                    Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, "select nr from cost_app_style where code = 'locked'", out logint);
                    // Any locked value other than "否" (no) turns on login with the saved USER and
                    // PWD rows.
                    if (logint == "否")
                    {
                        Common.m_blnBaned = false;
                    }
                    else
                    {
                        Common.m_blnBaned = true;
                    }
                    if (Common.m_blnBaned)
                    {
                        Common.m_lngGetDataBySQL(Common.bytMainFormDBIndex, "select nr from cost_app_style where code in('USER','PWD')", out dt);
                        // Row 0 is taken as the user and row 1 as the password. Fewer than two
                        // rows or a blank user returns 2, so the dialog is shown.
                        if (dt.Rows.Count < 2 || dt.Rows[0]["nr"].ToString().Trim() == "")
                        {
                            return res = 2;
                        }
                        string name = dt.Rows[0]["nr"].ToString();
                        Common.name = dt.Rows[0]["nr"].ToString();
                        Common.pwd = dt.Rows[1]["nr"].ToString();
                        string pwd = dt.Rows[1]["nr"].ToString();
                        // Uri.EscapeDataString keeps characters such as & or spaces in the
                        // credentials from breaking the query string.
                        bool loggedIn = Common.LoginLoad(Common.domain + "/loginAction!login.action?userId=" + Uri.EscapeDataString(name) + "&pwd=" + Uri.EscapeDataString(pwd) + "&loginType=1");
                        if (loggedIn)
                        {
                            if (Common.strTitle != "")
                            {
                                // TitleData runs before Common.islogin is set below, so its own
                                // reload block sees the earlier login state. RiDh and IMdb are
                                // therefore called explicitly after it.
                                TitleData("欢迎您：" + Common.strTitle, name);
                            }
                            else
                            {
                                TitleData("欢迎您：" + name, name);
                            }
                            
                            RiDh(false);
                            IMdb();
                            if (isdb)
                            {
                                c1DockingTab1.SelectedIndex = 2;
                            }
                            res = 1;
                            DialogResult = DialogResult.OK;
                            Common.islogin = true;
                        }
                        else
                        {
                            return 2;
                        }
                    }
                }
                else
                {
                    res = 2;
                }
            }
            catch (Exception)
            {
                res = 0;
            }
            return res;
        }    

        /// <summary>
        /// Returns the first non-null SerialNumber reported by WMI class Win32_PhysicalMedia. With
        /// no instances the result is "", with only null serials it is null, and on any exception
        /// it is "unknow". TileData compares this value with harddiskid.
        /// </summary>
        private string m_mthGetHardDiskID()
        {
            try
            {
                string strSerNum = "";
                ManagementClass objClass;
                ManagementObjectCollection objCol;

                objClass = new ManagementClass("Win32_PhysicalMedia");
                objCol = objClass.GetInstances();
                foreach (ManagementObject objHardDisk in objCol)
                {
                    strSerNum = (string)objHardDisk.Properties["SerialNumber"].Value;
                    if (strSerNum != null)
                    {
                        return strSerNum;
                    }
                }

                objCol = null;

                return strSerNum;
            }

            catch
            {
                return "unknow";
            }

        }

        /// <summary>
        /// Rebuilds the to-do list from the getMyTask JSON. Each entry becomes a 330 x 35 panel
        /// hosting a Ucdbsx, stacked 35 px apart, so the third sits at y = 70. Missing keys leave
        /// that field's default text, and any exception leaves the entries added so far.
        /// </summary>
        private void IMdb()
        {//代办信息列表
            int top = 0;
            pl_db.Controls.Clear();
            try
            {
                string ni = WebServiceHelper.GetHtmlinfo(Common.domain + "/extend/userWAction!getMyTask.action?userId=" + Common.name);
                List<Hashtable> lbb = JsonConvert.DeserializeObject<List<Hashtable>>(ni);
                isdb = false;
                for (int i = 0; i < lbb.Count; i++)
                {
                    Panel pl = new Panel();
                    pl.Width = 330;
                    pl.Height = 35;
                    pl.Location = new Point(0, top);
                    Ucdbsx uc = new Ucdbsx();
                    if (lbb[i].ContainsKey("NAME_"))
                    {
                        uc.linkTitle.Text = lbb[i]["NAME_"].ToString();
                    }
                    if (lbb[i].ContainsKey("START_USER_NAME_"))
                    {
                        uc.lblname.Text = lbb[i]["START_USER_NAME_"].ToString();
                    }
                    if (lbb[i].ContainsKey("CREATE_TIME_"))
                    {
                        uc.lbltime.Text = lbb[i]["CREATE_TIME_"].ToString();
                    }
                    if (lbb[i].ContainsKey("url"))
                    {
                        string uris = lbb[i]["url"].ToString().Replace("\\u003d", "=");
                        uris = uris.Replace("&amp;", "&");
                        uc.url = Common.domain + "/" + uris;
                    }
                    pl.Controls.Add(uc);
                    uc.Dock = DockStyle.Fill;
                    pl_db.Controls.Add(pl);
                    top += 35;
                    isdb = true;
                }
            }
            catch { }
        }

        /// <summary>
        /// 应用程序列表信息
        /// </summary>
        /// <param name="blqk">是否需要重新拼接</param>
        private void RiDh(bool blqk)
        {
            try
            {
                // A reload (blqk true) resets the folder row tracker and empties the grid before
                // new nodes are added.
                if (blqk)
                {
                    //如果重新登录重置
                    row = 0;
                    if (c1FlexGrid1.Rows.Count > 0)
                    {
                        for (int i = c1FlexGrid1.Rows.Fixed; i < c1FlexGrid1.Rows.Count; i++)
                        {
                            c1FlexGrid1.Rows.Remove(i);
                        }
                        for (int i = 0; i < c1FlexGrid1.Rows.Count; i++)
                        {
                            c1FlexGrid1.Rows.Remove(i);
                        }
                        for (int i = 0; i < c1FlexGrid1.Rows.Count; i++)
                        {
                            c1FlexGrid1.Rows.Remove(i);
                        }
                        for (int i = 0; i < c1FlexGrid1.Rows.Count; i++)
                        {
                            c1FlexGrid1.Rows.Remove(i);
                        }
                        for (int i = 0; i < c1FlexGrid1.Rows.Count; i++)
                        {
                            c1FlexGrid1.Rows.Remove(i);
                        }
                        for (int i = 0; i < c1FlexGrid1.Rows.Count; i++)
                        {
                            c1FlexGrid1.Rows.Remove(i);
                        }
                        for (int i = 0; i < c1FlexGrid1.Rows.Count; i++)
                        {
                            c1FlexGrid1.Rows.Remove(i);
                        }
                        for (int i = 0; i < c1FlexGrid1.Rows.Count; i++)
                        {
                            c1FlexGrid1.Rows.Remove(i);
                        }
                        for (int i = 0; i < c1FlexGrid1.Rows.Count; i++)
                        {
                            c1FlexGrid1.Rows.Remove(i);
                        }
                        for (int i = 0; i < c1FlexGrid1.Rows.Count; i++)
                        {
                            c1FlexGrid1.Rows.Remove(i);
                        }
                    }
                }
                // Four icon settings used by the tree handlers: dhico for collapsed folders,
                // dhico1 for expanded folders and new children, dhico2 for link leaves, dhico3 for
                // the clicked leaf. A value that names an existing file under the startup folder
                // becomes its full path. An empty setting stays "", and the handlers then use
                // imageList1 images 2 to 5.
                Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, "select nr from cost_app_style where code='dhico'", out dhico);
                if (File.Exists(Application.StartupPath + dhico))
                {
                    dhico = Application.StartupPath + dhico;
                }
                Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, "select nr from cost_app_style where code='dhico1'", out dhico1);
                if (File.Exists(Application.StartupPath + dhico1))
                {
                    dhico1 = Application.StartupPath + dhico1;
                }
                Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, "select nr from cost_app_style where code='dhico2'", out dhico2);
                if (File.Exists(Application.StartupPath + dhico2))
                {
                    dhico2 = Application.StartupPath + dhico2;
                }
                Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, "select nr from cost_app_style where code='dhico3'", out dhico3);
                if (File.Exists(Application.StartupPath + dhico3))
                {
                    dhico3 = Application.StartupPath + dhico3;
                }
                try
                {
                    c1FlexGrid1.Tree.LineStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    string ss = WebServiceHelper.GetHtmlinfo(Common.domain + "/extend/userWAction!appIndexInfo.action?userId=" + Common.name);
                    List<Hashtable> lb = JsonConvert.DeserializeObject<List<Hashtable>>(ss);
                    int z = 0;
                    // The category combo is refilled only while cboname1 is empty, which is the
                    // case at first load and after logout; a category change sets cboname1 so the
                    // combo keeps its selection.
                    if (cboname1 == "")
                    {
                        arcount = new string[lb.Count];
                        c1Combo1.ClearItems();
                        for (int i = 0; i < lb.Count; i++)
                        {
                            if (lb[i].ContainsKey("children") && lb[i].ContainsKey("categoryName"))
                            {
                                c1Combo1.AddItem(lb[i]["categoryName"].ToString());
                                arcount[i] = lb[i]["categoryName"].ToString();
                            }
                        }
                        c1Combo1.SelectedIndex = 0;
                        // The single column fills the combo width minus 20 px, and headers are
                        // hidden.
                        c1Combo1.ColumnWidth = c1Combo1.Width - _palX;
                        c1Combo1.ColumnHeaders = false;
                    }
                    for (int i = 0; i < 1; i++)
                    {//第一层
                        // Builds level-0 nodes from the children of the selected category
                        // lb[cboIndex].
                        if (lb[cboIndex].ContainsKey("children"))
                        {
                            JArray jb = (JArray)JsonConvert.DeserializeObject(lb[cboIndex]["children"].ToString());
                            for (int o = 0; o < jb.Count; o++)//第二层
                            {
                                JObject jo = (JObject)JsonConvert.DeserializeObject(jb[o].ToString());
                                string url = "";
                                if (jo.GetValue("url") != null)
                                {
                                    url = jo.GetValue("url").ToString();
                                }
                                Node nl = null;
                                string nly = "";
                                if (jo.GetValue("appName") != null && jo.GetValue("appName").ToString() != "-")
                                {
                                    // A named child becomes a level-0 node whose key is
                                    // node|belongUid|1. A three-part key marks it for lazy child
                                    // loading in c1FlexGrid1_MouseClick.
                                    nl = c1FlexGrid1.Rows.AddNode(z);
                                    nly = jo.GetValue("appName").ToString();
                                    nl.Data = nly;
                                    if (dhico != "")
                                    {
                                        c1FlexGrid1.SetCellImage(nl.Row.Index, 0, Image.FromFile(dhico));
                                    }
                                    else
                                    {
                                        c1FlexGrid1.SetCellImage(nl.Row.Index, 0, imageList1.Images[2]);
                                    }
                                    nl.Key = jo.GetValue("node") + "|" + jo.GetValue("belongUid") + "|" + (z + 1).ToString();
                                    (c1FlexGrid1.Cols[c1FlexGrid1.Col]).AllowEditing = false;
                                }
                                // Without a url, a level-1 placeholder child with Data "1" and a
                                // two-part key makes the node expandable; c1FlexGrid1_MouseClick
                                // removes it (the row after the parent) before adding the real
                                // children. With a url, the key becomes the full URL, a one-part
                                // key that double-click opens.
                                if (url == "")
                                {
                                    Node nk = c1FlexGrid1.Rows.AddNode(z + 1);
                                    nk.Data = (z + 1).ToString();
                                    nk.Key = jo.GetValue("node") + "|" + jo.GetValue("belongUid");
                                }
                                else if (nl != null)
                                {
                                    nl.Key = (Common.domain + url);
                                    if (dhico2 != "")
                                    {
                                        c1FlexGrid1.SetCellImage(nl.Row.Index, 0, Image.FromFile(dhico2));
                                    }
                                    else
                                    {
                                        c1FlexGrid1.SetCellImage(nl.Row.Index, 0, imageList1.Images[4]);
                                    }
                                }
                            }
                        }
                    }
                    //默认折叠
                    for (int ei = c1FlexGrid1.Rows.Fixed; ei < c1FlexGrid1.Rows.Count; ei++)
                    {
                        c1FlexGrid1.Rows[ei].Node.Collapsed = true;
                    }
                }
                catch { }
            }
            catch { }
        }
        /// <summary>
        /// 加载配置信息
        /// </summary>
        public void LoadData()
        {
            try
            {
                Style();
                CD(toolBar2);
                panel3.BackColor = Color.Transparent;
                bjImge();
                panel1.Visible = false;
                TileData();
                //桌面样式,居中
                panel3.Location = new Point(this.Width / 2 - panel3.Width / 2, 3);
                toolBar2.Dock = DockStyle.Fill;
                panel3.Visible = true;
                //检查是否需要更新
                if(Common.isUrl && File.Exists(Application.StartupPath + "\\update.exe"))
                {
                string verUpdate = LoadUpdateItems();
                if (verUpdate.Length > 0)
                {
                    // The notice goes to the bottom-right of this form's screen, 30 px above its
                    // bottom edge. Its version text is the part before "(", so "1.2.3(x)" gives
                    // "1.2.3".
                    Rectangle ls = Screen.GetBounds(this);//如果多个显示器就不行
                    push.sjbbh = verUpdate.Split('(')[0];
                    push.Location = new Point(ls.Width - push.Width, ls.Height - push.Height - 30);
                    push.ShowInTaskbar = false;
                    push.TopMost = true;
                    push.Show();
                }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Lays out one tile per Cost_app_set row matching this disk id, plus type 4 rows when
        /// online and type 0 rows always. It returns at once while Common.isload is true. DowList
        /// and GgData run first so the type 4 rows are fresh. Tiles are added to pictureBox1 left
        /// to right and wrap before the right-hand panel.
        /// </summary>
        public void TileData()
        {
            if (Common.isload)
            {
                return;
            }
            DowList();
            GgData();
            DataTable dt = null;
            string its = " ";
            if (Common.isUrl)
            {
                its = " or type=4 ";
            }
            // Quotes in the disk id are doubled so the literal stays intact, and a null id is
            // matched as "".
            Common.m_lngGetDataBySQL(Common.bytMainFormDBIndex, "select id,appid,mc,ico,path,sgexe,type,bz,sortid,outday,harddiskid,openType from Cost_app_set where harddiskid = '" + (Common.m_strHDid ?? "").Replace("'", "''") + "' " + its + " or type=0 order by sortid", out dt); //获取应用程序列表的数据集
            int iu = 5;//左右位置
            int i1 = 13;//上下位置
            Rectangle ls = Screen.GetBounds(this);//如果多个显示器就不行
            
            alllbl = new Label[dt.Rows.Count];
            allpl = new PictureBox[dt.Rows.Count];
            picttile = new PictureBox[dt.Rows.Count];
            dtys = dt;
            pictureBox1.Controls.Clear();
            int width = c1SplitterPanel2.Width;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                try
                {
                    PictureBox panel = new PictureBox();
                    PictureBox pic = new PictureBox();
                    Label lbltile = new Label();
                    // Each tile is (_W + 49) x (_H + 42) with the icon at x = 25. With 64 x 64
                    // icons the tile is 113 x 106 and the label sits at y = 53 + 32 - 16 - 2 = 67,
                    // below the icon.
                    panel.Size = new Size(_W + 49, 42 + _H);
                    pic.Size = new Size(_W, _H); 
                    lbltile.Size = new Size(48 + _W - 3, 37);
                    pic.Location = new Point(25, 0);
                    lbltile.Location = new Point(3, (42 + _H) / 2 + _H / 2 - _palY - 2);
                    panel.BackColor = Color.Transparent;
                    pic.BackColor = Color.Transparent;
                    panel.BackColor = Color.Transparent;
                    panel.Controls.Add(pic);
                    panel.Controls.Add(lbltile);
                    panel.Location = new Point(iu, i1);
                    panel.MouseClick += new MouseEventHandler(pltile_MouseClick);
                    lbltile.MouseClick += new MouseEventHandler(pltile_MouseClick);
                    pic.MouseClick += new MouseEventHandler(pltile_MouseClick);
                    panel.MouseMove += new MouseEventHandler(pltile_MouseMove);
                    lbltile.MouseMove += new MouseEventHandler(pltile_MouseMove);
                    pic.MouseMove += new MouseEventHandler(pltile_MouseMove);
                    panel.DoubleClick += new EventHandler(pltile_DoubleClick);
                    lbltile.DoubleClick += new EventHandler(pltile_DoubleClick);
                    pic.DoubleClick += new EventHandler(pltile_DoubleClick);
                    // The next tile is _W + 58 px further right. It wraps to x = 5 and a row 19 +
                    // 42 + _H lower when x passes screen width minus right-panel width minus (42 +
                    // _W). With 64 px icons, a 1280 screen and a 358 panel, the limit is 816, so
                    // tiles start at 5, 127 up to 737: seven per row.
                    iu = iu + _W + 49 + 9;
                    if (iu > ls.Width - width - (42 + _W))
                    {
                        iu = 5;
                        i1 = i1 + 19 + 42 + _H;
                    }
                    lbltile.Text = dt.Rows[i]["mc"].ToString();
                    lbltile.AutoSize = false;
                    lbltile.ForeColor = Color.White;
                    lbltile.TextAlign = ContentAlignment.MiddleCenter;
                    // The same index in all three Tags lets the mouse handlers find the row in
                    // dtys and the entries in the arrays.
                    panel.Tag = i;
                    lbltile.Tag = i;
                    pic.Tag = i;
                    alllbl[i] = lbltile;
                    allpl[i] = panel;
                    picttile[i] = pic;
                    pictureBox1.Controls.Add(panel);
                    pic.SizeMode = PictureBoxSizeMode.StretchImage;
                    // Type 4 icons are downloaded from the ico URL. Offline, the tile stays in
                    // place without an image.
                    if (dtys.Rows[i]["type"].ToString() == "4")
                    {
                        if (!Common.isUrl)
                        {
                            continue;
                        }
                        pic.Image = Image.FromStream(new MemoryStream(new WebClient().DownloadData(dt.Rows[i]["ico"].ToString())));
                    }
                    if (dt.Rows[i]["type"].ToString() == "0")
                    {
                        pic.Image = Image.FromFile(Application.StartupPath + "/ico/" + dt.Rows[i]["ico"].ToString());
                        continue;
                    }
                    //判断ico文件是否存在
                    if (File.Exists(Application.StartupPath + dt.Rows[i]["ico"].ToString()))
                    {
                        int slash = dt.Rows[i]["ico"].ToString().LastIndexOf('/');
                        int dot = dt.Rows[i]["ico"].ToString().LastIndexOf('.');
                        string jc = dt.Rows[i]["ico"].ToString().Substring(slash + 1, dot - slash - 1);
                        string gp = dt.Rows[i]["ico"].ToString().Replace(jc, dt.Rows[i]["mc"].ToString());
                        slash = gp.LastIndexOf('/');
                        string jl = gp.Substring(slash, gp.Length - slash);
                        jl = Application.StartupPath + "\\temp" + jl;
                        File.Copy(Application.StartupPath + dt.Rows[i]["ico"].ToString(), jl, true);
                        pic.Image = Image.FromFile(Application.StartupPath + dt.Rows[i]["ico"].ToString());
                    }
                    else if (Directory.Exists(Application.StartupPath + "\\" + dt.Rows[i]["appid"].ToString()))
                    {
                        pic.Image = Image.FromFile(Application.StartupPath + "/default.jpg");
                    }
                    else
                    {
                        continue;
                    }
                }
                catch { }
            }
            // Set even when some tiles failed, because each tile's exception is swallowed above;
            // callers clear it to force a rebuild.
            Common.isload = true;
        }

        /// <summary>
        /// Replaces every type 4 row with the type 4 entries of Common.dowData that carry an appid.
        /// Each insert reads max(sortid) + 1, so the rows keep server order after the existing
        /// tiles. Image and description URLs are prefixed with the domain, and entries whose
        /// openType is not an integer are skipped.
        /// </summary>
        private void GgData()
        {//公告
            Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex,"delete from cost_app_set where type=4");
            List<Hashtable> lb = JsonConvert.DeserializeObject<List<Hashtable>>(Common.dowData);
            if (lb != null)
            {
                for (int i = 0; i < lb.Count; i++)
                {
                    if (lb[i].ContainsKey("type") && lb[i]["type"].ToString() == "4" && lb[i].ContainsKey("appid"))
                    {
                        string imgUrl = "", appId = "", path = "", des = "", openType = "", appName = "", ser = "0";
                        Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, "select ifnull(max(sortid),0)+1 from cost_app_set", out ser);
                        if (lb[i].ContainsKey("dpath"))
                        {
                            path = lb[i]["dpath"].ToString();
                        }
                        appId = lb[i]["appid"].ToString();
                        if (lb[i].ContainsKey("imgUrl"))
                        {
                            imgUrl = Common.domain + "/" + lb[i]["imgUrl"].ToString();
                        }
                        if (lb[i].ContainsKey("desUrl"))
                        {
                            des = Common.domain + "/" + lb[i]["desUrl"].ToString();
                        }
                        if (lb[i].ContainsKey("openType"))
                        {
                            openType = lb[i]["openType"].ToString();
                        }
                        if (lb[i].ContainsKey("appName"))
                        {
                            appName = lb[i]["appName"].ToString();
                        }
                        int openTypeValue;
                        if (!int.TryParse(openType, out openTypeValue))
                        {
                            continue;
                        }
                        string sql = "insert into cost_app_set (appid,ico,path,sortid,type,openType,mc) values('" + appId.Replace("'", "''") + "','" + imgUrl.Replace("'", "''") + "','" + path.Replace("'", "''") + "'," + ser + ",4," + openTypeValue.ToString() + ",'" + appName.Replace("'", "''") + "')";
                        Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex,sql);
                    }
                }
            }
        }
        private void pltile_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
        }
        /// <summary>
        /// Calls the getAppInfo web service with the encoded password and stores the download list,
        /// base URL, day count and temP in Common. It returns true when the reply parses to an
        /// object and false on any exception.
        /// </summary>
        private bool DowList()
        {
            bool blpass = false;
            string pass = Common.pwd;
            object[] objParams = new object[1];//参数
            objParams.SetValue(MD5JJm.Des3.EncodeECB(pass), 0);
            try
            {
                string ws = WebServiceHelper.InvokeWebService(Common.domain + "/services/UserWService", "", "getAppInfo", objParams).ToString();
                Hashtable hb = JsonConvert.DeserializeObject<Hashtable>(ws);
                if (hb != null)//成立后组数组，并获取值
                {
                    if (hb.ContainsKey("children"))
                    {
                        List<Hashtable> lbw = JsonConvert.DeserializeObject<List<Hashtable>>(hb["children"].ToString());
                        for (int i = 0; i < lbw.Count; i++)
                        {
                            if (lbw[i].ContainsKey("data"))
                            {
                                // The loop overwrites dowData, so when several children carry data
                                // the last one wins.
                                Common.dowData = lbw[i]["data"].ToString();//下载列表中的key与数据
                            }
                        }
                    }
                    if (hb.ContainsKey("baseUrl"))
                    {
                        Common.dowUrl = hb["baseUrl"].ToString();//下载Url
                    }
                    //跟新使用天数
                    if (hb.ContainsKey("dateNum"))
                    {
                        // A dateNum that is not an integer sets m_intDay to 0.
                        Int32.TryParse(hb["dateNum"].ToString(), out Common.m_intDay);
                    }
                    if (hb.ContainsKey("temP"))
                    {
                        Common.temP = hb["temP"].ToString();
                    }
                    blpass = true;
                }
                else
                {
                    blpass = false;
                }
            }
            catch (Exception)
            {
                blpass = false;
            }
            return blpass;
        }
        /// <summary>
        /// Moves the hover highlight between tiles. The tile index comes from the sender's Tag; a
        /// move within the same tile returns early, otherwise the old tile's background is cleared
        /// and the new one gets the zmmove image. If that image cannot be loaded, for example when
        /// zmmove is empty and the path names the startup folder, imageList2 image 0 is used.
        /// </summary>
        private void pltile_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            Label ui = null;
            ui = alllbl[lbltag];
            ui.BackColor = Color.Transparent;
            int lbltags = 0;
            if (sender.GetType().Name == "Panel")
            {
                lbltags = Convert.ToInt16((sender as Panel).Tag);
            }
            if (sender.GetType().Name == "Label")
            {
                lbltags = Convert.ToInt16((sender as Label).Tag);
            }
            if (sender.GetType().Name == "PictureBox")
            {
                lbltags = Convert.ToInt16((sender as PictureBox).Tag);
            }
            if (lbltag == lbltags)
            {
                return;
            }
            ui = alllbl[lbltags];
            PictureBox pl = allpl[lbltag];
            pl.BackgroundImage = null;
            lbltag = lbltags;
            PictureBox pb = allpl[lbltags];
            try
            {
                pb.BackgroundImage = Image.FromFile(Application.StartupPath + zmmove);
                pb.BackgroundImageLayout = ImageLayout.Stretch;
            }
            catch
            {
                pb.BackgroundImage = imageList2.Images[0];
                pb.BackgroundImageLayout = ImageLayout.Stretch;
            }
        }
        /// <summary>
        /// Launches the double-clicked tile according to its type. Types 4 and 0 with an http path
        /// open in frmCost_AppIE when openType is 1, or through Common.start otherwise, and return.
        /// Type 3 uses sgexe only when that file exists. Any other non-empty path is launched
        /// below.
        /// </summary>
        private void pltile_DoubleClick(object sender, System.EventArgs e)
        {
            int lbltags = 0;
            if (sender.GetType().Name == "Panel")
            {
                lbltags = Convert.ToInt16((sender as Panel).Tag);
            }
            if (sender.GetType().Name == "Label")
            {
                lbltags = Convert.ToInt16((sender as Label).Tag);
            }
            if (sender.GetType().Name == "PictureBox")
            {
                lbltags = Convert.ToInt16((sender as PictureBox).Tag);
            }
            Label lbce = alllbl[lbltags];
            string filepath = "";
            switch (dtys.Rows[lbltags]["type"].ToString())
            {
                case "4":
                case "0":
                    filepath = dtys.Rows[lbltags]["path"].ToString();
                    if (dtys.Rows[lbltags]["path"].ToString() != "" && dtys.Rows[lbltags]["path"].ToString().StartsWith("http"))
                    {
                        try
                        {
                            if (dtys.Rows[lbltags]["openType"].ToString() == "1")
                            {
                                new frmCost_AppIE()
                                {
                                    BackColor = Common.pixelColor,
                                    url = dtys.Rows[lbltags]["path"].ToString(),
                                    ShowInTaskbar=false,
                                    TopMost = true
                                }.Show(this);
                            }
                            else
                            {
                                Common.start(dtys.Rows[lbltags]["path"].ToString(), dtys.Rows[lbltags]["openType"].ToString());
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                        return;
                    }
                    break;
                case "2":
                    filepath = dtys.Rows[lbltags]["path"].ToString();
                    break;
                case "3":
                    if (File.Exists(dtys.Rows[lbltags]["sgexe"].ToString()))
                    {
                        filepath = dtys.Rows[lbltags]["sgexe"].ToString();
                    }
                    break;
                case "1":
                    filepath = dtys.Rows[lbltags]["path"].ToString();
                    break;
                default:
                    break;
            }
            try
            {
                if (filepath != "")
                {
                    // Paths starting with http are handed to the shell, which opens them with the
                    // default handler.
                    if (filepath.StartsWith("http"))
                    {
                        System.Diagnostics.Process.Start(filepath);
                    }
                    else
                    {
                        // Online and logged in, the check web service is asked about this appid.
                        // pass "1" stores the begin, end and out dates with pass=1, and any other
                        // answer shows the server message and stores the pass value. Either way
                        // the launch below goes ahead, and exceptions from the check are ignored.
                        if (Common.isUrl && Common.name != "" && Common.islogin)
                        {//走公司授权
                            try
                            {
                                object[] objParams = new object[2];//参数
                                objParams.SetValue(Common.name, 0);
                                objParams.SetValue(dtys.Rows[lbltags]["appid"].ToString(), 1);
                                string wsad = WebServiceHelper.InvokeWebService(Common.domain + "/services/UserWService", "", "check", objParams).ToString();
                                JObject obtj = (JObject)JsonConvert.DeserializeObject(wsad);
                                if (obtj.GetValue("pass") != null && (obtj.GetValue("pass")).ToString().ToLower() == "1")//可以打开
                                {
                                    IEnumerator<KeyValuePair<string, JToken>> ir= obtj.GetEnumerator();
                                    string aa="";
                                    string bb="";
                                    string cc="";
                                    while (ir.MoveNext())
                                    {
                                        if (ir.Current.Key == "beginDate")
                                        {
                                            var aaTemp = ir.Current;
                                            aa = (aaTemp.Value).ToString();
                                        }

                                        if (ir.Current.Key == "endDate")
                                        {
                                            var bbTemp = ir.Current;
                                            bb = (bbTemp.Value).ToString();
                                        }

                                        if (ir.Current.Key == "outDate")
                                        {
                                            var ccTemp = ir.Current;
                                            cc = (ccTemp.Value).ToString();
                                        }
                                    }
                                    string od = "update cost_app_set set pass=1, clickday='" + DateTime.Now.ToString("yyyy-MM-dd") + "', startday='" + aa.Replace("'", "''") + "',endday='" + bb.Replace("'", "''") + "',outday='" + cc.Replace("'", "''") + "',isweb=" + (Common.isUrl ? 1 : 0) + " where id=" + (dtys.Rows[lbltags]["id"]).ToString();
                                    Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex, od);
                                }
                                else
                                {
                                    if (obtj.GetValue("msg") != null)
                                    {
                                        MessageBox.Show((obtj.GetValue("msg")).ToString(), "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    }
                                    Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex, "update cost_app_set set pass='" + (obtj.GetValue("pass")).ToString().ToLower().Replace("'", "''") + "', clickday='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',isweb=" + (Common.isUrl ? 1 : 0) + " where id=" + (dtys.Rows[lbltags]["id"]).ToString());
                                }
                            }
                            catch
                            {
                            }
                        }
                        // A trailing " -q" or " -g" is split off as the argument: path
                        // "\app\run.exe -q" starts startup folder + "\app\run.exe" with argument
                        // "-q".
                        if (filepath.EndsWith("-q") || filepath.EndsWith("-g"))
                        {
                            string alm = "";
                            if (filepath.EndsWith("-q"))
                            {
                                alm = filepath.Substring(filepath.IndexOf("-q"));
                            }
                            else if (filepath.EndsWith("-g"))
                            {
                                alm = filepath.Substring(filepath.IndexOf("-g"));
                            }
                            System.Diagnostics.Process.Start(Application.StartupPath + filepath.Replace(" -q", "").Replace(" -g", ""), alm);
                        }
                        else
                        {
                            int lastindex = dtys.Rows[lbltags]["path"].ToString().LastIndexOf('/');
                            int ss = dtys.Rows[lbltags]["path"].ToString().LastIndexOf('.');
                            string rsu = dtys.Rows[lbltags]["path"].ToString().Substring(lastindex + 1, dtys.Rows[lbltags]["path"].ToString().Length - lastindex - 1);
                            // Other paths are relative to the startup folder, and a missing file
                            // produces the not-installed message.
                            if (File.Exists(Application.StartupPath + filepath))
                            {
                                System.Diagnostics.Process.Start(Application.StartupPath + filepath);
                            }
                            else
                            {
                                MessageBox.Show("提示!你没有安装相关程序!", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Depth-first search for files named dowexe and dowico that records their paths in pathexe
        /// and pathico. Once both flags are true, the next file examined returns from that call.
        /// The flags are only set here, so a search that starts with both already true records
        /// nothing.
        /// </summary>
        private void RecursionShow(DirectoryInfo objDirectory, string dowexe,string dowico)
        {
            string path = objDirectory.FullName;
            DirectoryInfo[] dirs = objDirectory.GetDirectories();
            FileInfo[] fils = objDirectory.GetFiles();
            foreach (FileInfo file in fils)
            {
                if (!blexe || !blico)
                {
                    if (file.Name == dowexe)
                    {
                        pathexe = path + "/" + file.Name;
                        blexe = true;
                    }
                    if (file.Name == dowico)
                    {
                        pathico = path + "/" + file.Name;
                        blico = true;
                    }
                }
                else
                {
                    return;
                }
            }
            foreach (DirectoryInfo dr in dirs)
            {
                RecursionShow(dr,dowexe,dowico);
            }
        }
        #region   下载新版本文件
        /// <summary>
        /// 下载新版本文件
        /// </summary>
        /// <param name="URL">文件路径</param>
        /// <param name="filename">临时存储文件在客户端的位置</param>
        /// <returns>成功／不成功</returns>
        public bool DownloadFile(string URL, string filename)
        {
            bool Flag = false;
            try
            {
                System.Net.HttpWebRequest Myrq = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(URL);
                Myrq.Proxy = null;
                System.Net.HttpWebResponse myrp = (System.Net.HttpWebResponse)Myrq.GetResponse();
                System.IO.Stream st = myrp.GetResponseStream();
                System.IO.Stream so = new System.IO.FileStream(filename, System.IO.FileMode.Create);

                long totalDownloadedByte = 0;
                byte[] by = new byte[1024];
                int osize = st.Read(by, 0, by.Length);
                while (osize > 0)
                {
                    totalDownloadedByte = osize + totalDownloadedByte;
                    Application.DoEvents();
                    so.Write(by, 0, osize);
                    osize = st.Read(by, 0, by.Length);

                }
                Flag = true;
                so.Close();
                st.Close();
            }
            catch
            {
                Flag = false;
            }
            return Flag;
        }
        #endregion

        /// <summary>
        /// Alternates between 0 and 1 so timer3_Tick switches the tray icon on every tick.
        /// </summary>
        int blinkStep = 0;
        //图标切换
        private Icon ico1;
        private Icon ico2;
        #region 返回服务器的版本信息
        /// <summary>
        /// 返回服务器的版本信息
        /// </summary>
        /// <returns></returns>
        private string LoadUpdateItems()
        {
            sysXML.AppPath = Application.StartupPath;
            sysXML.Read();

            if (NorlaLin.Update.GetUpdateList(ref UpdateWebClient, sysXML.ScriptURLPrim + "/LiveUpdate.xml"))
            {
                if (File.Exists(sysXML.AppPath + @"\LiveUpdate.xml"))
                {
                    sysXML.ReadUpXML(@"LiveUpdate.xml");
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return "";
            }

            //检查应用程序是否存在
            string newPush = "";
            for (int i = 0; i < sysXML.AppUdateList.Count; i++)
            {
                string strLocalFile = sysXML.AppPath + @"\" + sysXML.AppUdateList[i].LocolPath;
                if (File.Exists(strLocalFile))
                {

                    System.Diagnostics.FileVersionInfo AppCtrl = System.Diagnostics.FileVersionInfo.GetVersionInfo(strLocalFile);
                    if (AppCtrl.FileVersion == null)
                    {
                        // A file without version information is treated as 0.0.0.1.
                        sysXML.AppUdateList[i].OldVersion = "0.0.0.1";
                    }
                    else
                    {
                        sysXML.AppUdateList[i].OldVersion = VersionModify(AppCtrl.FileVersion);
                    }

                    if (CheckVersion(sysXML.AppUdateList[i].Version, sysXML.AppUdateList[i].OldVersion))
                    {
                        newPush = sysXML.AppUdateList[i].Version;
                    }
                }
                else
                {//应用程序不存在
                    sysXML.AppUdateList[i].OldVersion = "0.0.0.0";
                }
            }
            return newPush;
        }

        //验证版本
        private bool CheckVersion(string strV1, string strV2)
        {
            bool r = false;
            string stra = strV1.Split('(')[0];
            string[] strs1 = stra.Split('.');
            string strb = strV2.Split('(')[0];
            string[] strs2 = strb.Split('.');
            for (int i = 0; i < strs1.Length; i++)
            {
                int iV1 = int.Parse(strs1[i].Trim());
                int iV2 = int.Parse(strs2[i].Trim());
                if (iV1 > iV2)
                {
                    r = true;
                    break;
                }
                if (iV1 < iV2)
                {
                    break;
                }
            }
            return r;
        }
        #endregion
        /// <summary>
        /// 将以','分割的Version信息修改成以'.'分割的信息
        /// </summary>
        /// <param name="strVersion"></param>
        /// <returns></returns>
        private string VersionModify(string strVersion)
        {
            string result = "";
            if (strVersion.IndexOf(',') >= 0)
            {
                string[] strs = strVersion.Split(',');
                for (int i = 0; i < strs.Length; i++)
                {
                    result += strs[i].Trim() + ".";
                }
                result = result.Trim('.');
            }
            else
            {
                result = strVersion;
            }
            return result;
        }
        /// <summary>
        /// Adds a 40 x 40 thumbnail for each .jpg, .bmp, .ico or .gif file in bj, 50 px apart. The
        /// extension test is case-sensitive. Tag keeps the full path for loading and Text the file
        /// name stored in BJTP. Five images give left = 260, so panel2 is 260 px wide and panel1
        /// 280 px.
        /// </summary>
        private void bjImge()
        {
            DirectoryInfo di = new DirectoryInfo(Application.StartupPath + "\\bj\\");
            FileInfo[] f = di.GetFiles();
            int left = 10;
            for (int i = 0; i < f.Length; i++)
            {
                if (f[i].Extension == ".jpg" || f[i].Extension == ".bmp" || f[i].Extension == ".ico" || f[i].Extension == ".gif")
                {
                    int lastindex = f[i].Name.LastIndexOf('.');
                    string text = f[i].Name.Substring(0, lastindex);
                    PictureBox pk = new PictureBox();
                    pk.BackgroundImage = Image.FromFile(Application.StartupPath + "/bj/" + f[i].Name);
                    pk.Text = f[i].Name;
                    pk.Click += new EventHandler(cms_Click);
                    pk.Tag = Application.StartupPath + "/bj/" + f[i].Name;
                    pk.Width = 40;
                    pk.Height = 40;
                    pk.Location = new Point(left, 0);
                    pk.BackgroundImageLayout = ImageLayout.Zoom;
                    panel2.Controls.Add(pk);
                    left += 50;
                }
            }
            panel1.Width = left + _palX;
            panel2.Width = left;
        }
        /// <summary>
        /// Applies the clicked thumbnail as background and skin colour, and saves its file name to
        /// BJTP, which Style reads back with the bj prefix. It then toggles the palette panel:
        /// hidden if it was shown, otherwise shown near the top-right.
        /// </summary>
        private void cms_Click(object sender, System.EventArgs e)
        {
            PictureBox thumb = (PictureBox)sender;
            pictureBox1.Image = Image.FromFile(thumb.Tag.ToString());
            pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            Common.pixelImage = Image.FromFile(thumb.Tag.ToString());
            Bitmap bm = new Bitmap(thumb.Tag.ToString());
            Color cl = bm.GetPixel(100, 100);
            // The sampled bitmap is disposed at once; the displayed images are separate loads of
            // the same file.
            bm.Dispose();
            SkinColor(cl);
            if (bltagys)
            {//如果下载窗体运行，修改对于参数
                ucd.panel1.Image = Image.FromFile(thumb.Tag.ToString());
                ucd.panel1.SizeMode = PictureBoxSizeMode.StretchImage;
                ucd.c1DockingTab1.BackColor = cl;
            }
            Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex, "update cost_app_style set nr='" + thumb.Text.Replace("'", "''") + "' where code='BJTP'");
            if (panel1.Visible)
            {
                panel1.Visible = false;
                panel3.BackColor = Color.Transparent;
                return;
            }
            // x = form width - panel width + 100, so the panel starts 100 px past the point that
            // would right-align it.
            panel1.Location = new Point(this.Width - panel1.Width + _palX * 5, 26);
            panel1.Visible = true;
        }
        /// <summary>
        /// Single place where the skin colour is applied. Common.pixelColor also carries it to
        /// other windows, such as the frmCost_AppIE pages opened from tiles.
        /// </summary>
        private void SkinColor(Color cl)
        {//桌面各处换成皮肤颜色
            c1SplitterPanel3.BackColor = cl;
            this.BackColor = cl;
            loginColor = cl;
            c1DockingTab1.BackColor = cl;
            c1DockingTab1.TabAreaBackColor = cl;
            c1SplitContainer2.BackColor = cl;
            c1FlexGrid1.Styles.EmptyArea.BackColor = cl;
            Common.pixelColor = cl;
        }
        /// <summary>
        /// Renders the palette into an off-screen bitmap through panel1_Paint and samples the
        /// top-left pixel of the chosen swatch, which is its outer colour. Index 13 samples (332,
        /// 16), the outer colour (229, 108, 25) of the fourteenth swatch. The bitmap only needs to
        /// reach that swatch; drawing beyond it is clipped. The background image is then cleared.
        /// </summary>
        private void UpdateColorPalette(int newIndex)
        {
            _currentIndex = newIndex;
            panel1.Invalidate();
            Bitmap bm = new Bitmap(_palX + 24 * (newIndex + 1), _palY + 24);
            Graphics gp = Graphics.FromImage(bm);
            panel1_Paint(panel1, new PaintEventArgs(gp, new Rectangle(0, 0, bm.Width, bm.Height)));
            gp.Dispose();
            Color cl = bm.GetPixel(_palX + 24 * newIndex, _palY);
            pictureBox1.Image = null;
            Common.pixelImage = null;
            SkinColor(cl);
            if (bltagys)
            {//如果下载窗体运行，修改对于参数
                ucd.panel1.Image = null;
                ucd.c1DockingTab1.BackColor = cl;
            }
        }
        /// <summary>
        /// Draws 25 swatches from x = 20 at a 24 px pitch, so the strip ends at x = 620, the limit
        /// used by panel1_MouseClick. Each swatch is a 24 x 24 outer square at y = 16 with a 10 x
        /// 10 inner square at (x + 7, 23).
        /// </summary>
        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            int x = _palX;
            Graphics gp = e.Graphics;
            DrawRect(gp, ref x, Color.FromArgb(37, 37, 37), Color.FromArgb(244, 179, 0));
            DrawRect(gp, ref x, Color.FromArgb(37, 37, 37), Color.FromArgb(120, 186, 0));
            DrawRect(gp, ref x, Color.FromArgb(37, 37, 37), Color.FromArgb(38, 115, 236));
            DrawRect(gp, ref x, Color.FromArgb(37, 37, 37), Color.FromArgb(174, 17, 61));

            DrawRect(gp, ref x, Color.FromArgb(46, 23, 0), Color.FromArgb(99, 47, 0));
            DrawRect(gp, ref x, Color.FromArgb(78, 0, 0), Color.FromArgb(176, 30, 0));
            DrawRect(gp, ref x, Color.FromArgb(78, 0, 56), Color.FromArgb(193, 0, 79));
            DrawRect(gp, ref x, Color.FromArgb(45, 0, 78), Color.FromArgb(114, 0, 172));
            DrawRect(gp, ref x, Color.FromArgb(31, 0, 104), Color.FromArgb(70, 23, 180));
            DrawRect(gp, ref x, Color.FromArgb(0, 30, 78), Color.FromArgb(0, 106, 193));
            DrawRect(gp, ref x, Color.FromArgb(0, 77, 96), Color.FromArgb(0, 130, 135));
            DrawRect(gp, ref x, Color.FromArgb(0, 74, 0), Color.FromArgb(25, 153, 0));
            DrawRect(gp, ref x, Color.FromArgb(21, 153, 42), Color.FromArgb(0, 193, 63));

            DrawRect(gp, ref x, Color.FromArgb(229, 108, 25), Color.FromArgb(255, 152, 29));
            DrawRect(gp, ref x, Color.FromArgb(184, 27, 27), Color.FromArgb(255, 46, 18));
            DrawRect(gp, ref x, Color.FromArgb(184, 27, 108), Color.FromArgb(255, 29, 119));
            DrawRect(gp, ref x, Color.FromArgb(105, 27, 184), Color.FromArgb(170, 64, 255));
            DrawRect(gp, ref x, Color.FromArgb(27, 88, 184), Color.FromArgb(31, 174, 255));
            DrawRect(gp, ref x, Color.FromArgb(86, 156, 227), Color.FromArgb(86, 197, 255));
            DrawRect(gp, ref x, Color.FromArgb(0, 170, 170), Color.FromArgb(0, 216, 204));
            DrawRect(gp, ref x, Color.FromArgb(131, 186, 31), Color.FromArgb(145, 209, 0));
            DrawRect(gp, ref x, Color.FromArgb(211, 157, 9), Color.FromArgb(225, 183, 0));
            DrawRect(gp, ref x, Color.FromArgb(224, 100, 183), Color.FromArgb(255, 118, 188));
            DrawRect(gp, ref x, Color.FromArgb(105, 105, 105), Color.FromArgb(0, 164, 164));
            DrawRect(gp, ref x, Color.FromArgb(105, 105, 105), Color.FromArgb(255, 125, 35));

            SolidBrush ShadowBrush = new SolidBrush(Color.FromArgb(35, 37, 34));
            // Arrows are 12 px wide, so the 6 px offset centres them over the 24 px swatch. The
            // top arrow spans y 4 to 13 and the bottom one y 42 to 51.
            int arrowX = _currentIndex * 24 + _palX + 6;
            int arrowY = 4;
            System.Drawing.Drawing2D.GraphicsPath arrowPath = new System.Drawing.Drawing2D.GraphicsPath();
            arrowPath.AddLines(new Point[] { new Point(arrowX, arrowY), new Point(arrowX + 12, arrowY), new Point(arrowX + 12, arrowY + 3), new Point(arrowX + 6, arrowY + 9), new Point(arrowX + 6, arrowY + 9), new Point(arrowX, arrowY + 3) });
            arrowPath.CloseFigure();
            gp.FillPath(ShadowBrush, arrowPath);
            arrowPath.Dispose();
            arrowY += 47;
            arrowPath = new System.Drawing.Drawing2D.GraphicsPath();
            arrowPath.AddLines(new Point[] { new Point(arrowX, arrowY), new Point(arrowX + 12, arrowY), new Point(arrowX + 12, arrowY - 3), new Point(arrowX + 6, arrowY - 9), new Point(arrowX + 6, arrowY - 9), new Point(arrowX, arrowY - 3) });
            arrowPath.CloseFigure();
            gp.FillPath(ShadowBrush, arrowPath);
            arrowPath.Dispose();
            ShadowBrush.Dispose();
        }
        /// <summary>
        /// Draws one swatch and advances the shared x by 24 through ref, so the order of calls
        /// decides each swatch's index.
        /// </summary>
        private void DrawRect(Graphics g, ref int x, Color c1, Color c2)
        {
            SolidBrush sb1 = new SolidBrush(c1);
            SolidBrush sb2 = new SolidBrush(c2);
            g.FillRectangle(sb1, x, _palY, 24, 24);
            g.FillRectangle(sb2, x + 7, 23, 10, 10);
            x = x + 24;
            sb1.Dispose();
            sb2.Dispose();
        }
        /// <summary>
        /// Only left clicks inside the strip (x 20 to 619, y 16 to 39) count. The index is (x - 20)
        /// / 24, so x = 100 gives 3. A new index is saved as Color and clears BJTP in one SQL
        /// batch, so Style later applies the colour instead of an image.
        /// </summary>
        private void panel1_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && e.X >= _palX && e.Y >= _palY && e.X < 620 && e.Y < 40)
            {
                int newIndex = (e.X - _palX) / 24;
                if (newIndex != _currentIndex)
                {
                    this.BackgroundImage = null;
                    panel1.Visible = false;
                    Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex, "update cost_app_style set nr=" + newIndex + " where code='Color';update cost_app_style set nr='' where code='BJTP'");
                    UpdateColorPalette(newIndex);
                    panel3.BackColor = Color.Transparent;
                }
            }
        }

        /// <summary>
        /// Sets this form's own isUrl field; the rest of the class reads Common.isUrl.
        /// </summary>
        private void Ping(string URL)
        {
            if (Common.IsConnected())
            {
                isUrl = true;
            }
            else
            {
                isUrl = false;
            }
        }
        /// <summary>
        /// Keeps the toolbar strip centred at the top whenever the client area changes.
        /// </summary>
        private void frmCost_Apps_ClientSizeChanged(object sender, EventArgs e)
        {
            panel3.Location = new Point(this.Width / 2 - panel3.Width / 2, 3);
            toolBar2.Dock = DockStyle.Fill;
        }
        private void frmCost_Apps_Activated(object sender, EventArgs e)
        {
            panel3.Location = new Point(this.Width / 2 - panel3.Width / 2, 3);
            toolBar2.Dock = DockStyle.Fill;
        }
        /// <summary>
        /// Acts on the first mouse move after a press in the title bar, not on release. While no
        /// user is logged in, a press on the title text opens the Login dialog; while logged in, a
        /// press on the logout text asks to log out. Each state is reset to Normal first, so one
        /// press opens one dialog.
        /// </summary>
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            //在标签菜单范围移动，正常显示
            if (TitleBarMenuRect.Contains(e.Location) && _BarMenuState != EMouseState.Down)
            {
                TitleBarMenuState = EMouseState.Move;
                _BarMenuState = EMouseState.Normal;
                _Cancellation = EMouseState.Normal;
            }
            if (e.X >= 100 && e.X <= 100 + titleWidth && _BarMenuState == EMouseState.Down && titleName == "登录")
            {
                //通过Title 文本区域
                    _BarMenuState = EMouseState.Normal;
                    Login Loginfrm = new Login();
                    Loginfrm.ReturnTitle += new ReturnsTitle(TitleData);
                    Loginfrm.start += new Start(Start);
                    Loginfrm.Icon = Icon;
                    Loginfrm.ShowInTaskbar = false;
                    Loginfrm.color = loginColor;
                    Loginfrm.isUrl = Common.isUrl;
                    DialogResult dlgrRes = Loginfrm.ShowDialog();
                    // After a successful login the current toolbar page is reloaded, except exit
                    // and pf, which would prompt to quit or open the palette.
                    if (dlgrRes == DialogResult.OK && toolBar2.SelectedItem.Tag.ToString() != "exit" && toolBar2.SelectedItem.Tag.ToString() != "pf")
                    {
                        toolBar2_SelectedIndexChanged(toolBar2, null);
                    }
            }
            else if (e.X >= Width - 250 && e.X <= Width - 250 + titleWidth + 50 && _Cancellation == EMouseState.Down && titleName != "登录")
            {
                    _Cancellation = EMouseState.Normal;
                    string strMsg = MessageBox.Show("是否注销【" + lockid + "】用户？", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question).ToString();
                    if (strMsg == "Yes")
                    {
                        Common.dowData = "";
                        Common.islogin = false;
                        // Logout blanks the chat and purchase pages and resets the tree trackers.
                        // TitleData with an empty account skips its reload, so RiDh and IMdb run
                        // here for the logged-out state, and clearing cboname1 makes the next RiDh
                        // refill the category combo.
                        webBrowser2.Url = new Uri("about:Tabs");
                        webBrowser3.Url = new Uri("about:Tabs");
                        row = 0;
                        row1 = 0;
                        isrow = true;
                        isrow1 = true;
                        Common.name = "";
                        TitleData("登录", "");
                        RiDh(true);
                        IMdb();
                        cboname1 = "";
                    }
            }
        }
        /// <summary>
        /// Records which title-bar area was pressed. The logout press area is Width - 250 to Width
        /// - 200, inside the wider range OnMouseMove tests, so both ranges must hold.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (TitleBarMenuRect.Contains(e.Location))
            {
                TitleBarMenuState = EMouseState.Down;
            }
            if (e.X >= 100 && e.X <= 100 + titleWidth)
            {
                TitleBarMenuState = EMouseState.Down;
                _BarMenuState = EMouseState.Down;
            }
            else if (e.X >= Width - 250 && e.X <= Width - 250 + 50)
            {
                _Cancellation = EMouseState.Down;
            }
        }
        /// <summary>
        /// Draws the title text at x = 100 and the logout text "注销" at Width - 250, the same
        /// positions OnMouseDown and OnMouseMove test.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Font font = new Font("Verdana", 9);
            g.DrawString(titleName, font, Brushes.White, 100, 4);
            g.DrawRectangle(Pens.Transparent, 0, 0, titleWidth, 10);//10最大高度如果不控制会延长标题栏
            //注销按钮
            g.DrawString("注销", font, Brushes.White, Width - 250, 4);
            g.DrawRectangle(Pens.Transparent, 0, 0, titleWidth, 10);//10最大高度如果不控制会延长标题栏
            font.Dispose();
            base.OnPaint(e);
        }
        /// <summary>
        /// Login dialog callback and logout path. It stores the title and account, and shrinking
        /// the form height by one pixel makes it lay out and redraw the title. A non-empty account
        /// resets the page flags so chat and purchase reload, and, when already logged in, reloads
        /// downloads, tile rows, tree and to-do list in that order.
        /// </summary>
        private void TitleData(string title, string sh)
        {
            titleName = title;
            lockid = sh;
            Height = Height - 1;
            if (sh != "")
            {
                row = 0;
                isrow = true;
                islock = true;
                islock0 = true;
                if (Common.islogin)
                {
                    DowList();
                    GgData();
                    RiDh(true);
                    IMdb();
                    if (isdb)
                    {
                        tab.SelectedIndex = 0;
                        c1DockingTab1.SelectedIndex = 2;
                        blxx = false;
                    }
                }
            }
        }
        /// <summary>
        /// Returns false after activating an MDI child whose title equals windowName, and true when
        /// none matches.
        /// </summary>
        private bool HaveOpened(string windowName)
        {
            foreach (System.Windows.Forms.Form childform in this.MdiChildren)
            {
                if (windowName == childform.Text)
                {
                    childform.Activate();
                    return false;
                }
            }
            return true;
        }
        private void notifyIcon1_DoubleClick(object sender, EventArgs e)
        {
            // Switching TopMost on and back off brings the window in front of others without
            // leaving it always on top.
            this.TopMost = true;
            this.Show();
            this.WindowState = FormWindowState.Normal;
            this.TopMost = false;
        }


        private void frmCost_Apps_SizeChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Logs in through the login web service using the saved USER and PWD rows. Rows are
        /// matched by code, so their order does not matter. A reply whose first entry has success
        /// sets the title and stores the download list and base URL.
        /// </summary>
        private void UserLogin()
        {//系统登录
            string logint = "";
            Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, "select nr from cost_app_style where code = 'locked'", out logint);
            if (logint == "否")
            {
                Common.m_blnBaned = false;
            }
            else
            {
                Common.m_blnBaned = true;
            }
            if (Common.isUrl && Common.m_blnBaned)
            {
                DataTable dt = null;
                Common.m_lngGetDataBySQL(Common.bytMainFormDBIndex, "select code,nr from cost_app_style where  code in('USER','PWD') and nr<>'' order by sortid", out dt);
                if (dt.Rows.Count > 0)
                {
                    string a = "";
                    string pwd = "";
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (dt.Rows[i][0].ToString() == "USER")
                        {
                            a = dt.Rows[i][1].ToString();
                        }
                        if (dt.Rows[i][0].ToString() == "PWD")
                        {
                            pwd = dt.Rows[i][1].ToString();
                        }
                    }
                    object[] objParams = new object[2];//参数
                    objParams.SetValue(MD5JJm.Des3.EncodeECB(a), 0);
                    objParams.SetValue(MD5JJm.Des3.EncodeECB(pwd), 1);
                    string ws = WebServiceHelper.InvokeWebService(Common.domain + "/services/UserWService", "", "login", objParams).ToString();
                    List<Hashtable> lb = JsonConvert.DeserializeObject<List<Hashtable>>(ws);
                    if (lb.Count > 0)
                    {
                        if (lb[0].ContainsKey("success"))
                        {

                            TitleData("欢迎您：" + a, a);//标题名
                            if (lb[0].ContainsKey("data"))
                            {//成立后组数组，并获取值
                                Common.dowData = lb[0]["data"].ToString();//下载列表中的key与数据
                            }
                            if (lb[0].ContainsKey("baseUrl"))
                            {
                                Common.dowUrl = lb[0]["baseUrl"].ToString();//下载Url
                            }
                        }
                    }
                }
            }
        }

        private void c1SplitterPanel3_Click(object sender, EventArgs e)
        {

        }

        private void panel3_Paint(object sender, PaintEventArgs e)
        {

        }
        private void frmCost_Apps_Shown(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Alternates the tray icon every 300 ms: ico2 when blinkStep is 0, then ico1, then ico2
        /// again.
        /// </summary>
        private void timer3_Tick(object sender, System.EventArgs e)
        {
            if (blinkStep < 1)
            {
                notifyIcon1.Icon = ico2;
                blinkStep++;
                return;
            }
            notifyIcon1.Icon = ico1;
            blinkStep = 0;
        }
        /// <summary>
        /// Any click stops the blinking. A left click restores a minimized window at the
        /// bottom-left of the primary working area. A right click attaches the settings/exit menu.
        /// A left click after new messages reloads the to-do list and shows it.
        /// </summary>
        private void notifyIcon1_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                if (timer3.Enabled)
                {//消除气泡信息
                    timer3.Enabled = false;
                    notifyIcon1.Icon = ico1;
                }
                if (e.Button == MouseButtons.Left && WindowState == System.Windows.Forms.FormWindowState.Minimized
                     && WindowState == System.Windows.Forms.FormWindowState.Minimized)
                {

                    WindowState = System.Windows.Forms.FormWindowState.Normal;
                    this.Show();
                    this.Visible = true;
                    this.ShowInTaskbar = false;
                    this.Left = 0;
                    this.Top = Screen.PrimaryScreen.WorkingArea.Height - this.Height;
                }
                if (e.Button == MouseButtons.Right)
                {
                    notifyIcon1.ContextMenuStrip = contextMenuStrip1;
                }
                if (e.Button == MouseButtons.Left && blxx)
                {
                    IMdb();
                    c1DockingTab1.SelectedIndex = 2;
                    tab.SelectedIndex = 0;
                    blxx = false;
                    WindowState = System.Windows.Forms.FormWindowState.Normal;
                    this.Show();
                    this.Visible = true;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Startup order: ping the server, read the disk id that TileData filters on, set up the
        /// browsers, apply autostart from KjOpen ("是" is yes), hide the form, log in when Iszc is
        /// "1", then build the desktop. At autostart the form hides again through BeginInvoke;
        /// otherwise it is shown maximized and the login dialog is queued.
        /// </summary>
        private void frmCost_Apps_Load(object sender, EventArgs e)
        {
            try
            {
                Common.Ping(Common.domain);//下载平台地方（自带网络状况判断）
                Common.m_strHDid = m_mthGetHardDiskID();//本机ID
                webBrowser2.IsWebBrowserContextMenuEnabled = true;
                webBrowser1.ScriptErrorsSuppressed = true;
                webBrowser2.ScriptErrorsSuppressed = true;
                webBrowser3.ScriptErrorsSuppressed = true;
                webBrowser3.ScrollBarsEnabled = false;
                this.DoubleBuffered = true; 
                string kjOpen = "";
                Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, "select nr from cost_app_style where code in('KjOpen')", out kjOpen);
                if (kjOpen == "是")
                {
                    Common.SetAutoRun("", true);
                }
                else
                {
                    Common.SetAutoRun("", false);
                }
                this.Hide();
                this.Visible = false;
                Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, "select nr from cost_app_style where code = 'Iszc'", out strIszc);
                if (strIszc == "1")
                {
                    res = login();
                }
                this.LoadData();
                if (Common.isAuto == 1)
                {//开机启动时显示在标题栏最左边
                    Location = new Point(0, 0);
                }

                if (Common.isAuto == 1)
                {
                    //隐藏桌面
                    this.BeginInvoke(new System.Threading.ThreadStart(delay));
                }
                else
                {
                    ShowInTaskbar = true;
                    WindowState = FormWindowState.Maximized;
                    Show();
                    Visible = true;
                    if (strIszc == "1")
                    {
                        this.BeginInvoke(new System.Threading.ThreadStart(showLogin));
                    }
                    else
                    {
                        showZc();
                        this.BeginInvoke(new System.Threading.ThreadStart(showLogin));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Shows the registration page modally only when a register URL is configured, then sets
        /// res to 2 so showLogin opens the dialog. Without a URL res keeps its earlier value, 0 by
        /// default, and showLogin shows no dialog.
        /// </summary>
        private void showZc()
        {
            frmZc zc = new frmZc();
            string rurl = "";
            Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, "select nr from cost_app_style where code = 'register'", out rurl);
            if (rurl.Length > 0)
            {
                zc.webBrowser1.Url = new Uri(rurl);
                zc.ShowInTaskbar = false;
                zc.ShowDialog();
                Common.isAuto = 0;
                res = 2;
            }
        }
        /// <summary>
        /// Starts polling, then opens the Login dialog only when res is 2. On OK it reloads the
        /// current toolbar page, the tree and the to-do list, and switches to the to-do tab when
        /// entries exist.
        /// </summary>
        private void showLogin()
        {
            try
            {
                task.Start();
                if (res == 2)
                {
                    Login Loginfrm = new Login();
                    Loginfrm.ReturnTitle += new ReturnsTitle(TitleData);
                    Loginfrm.start += new Start(Start);
                    Loginfrm.loadData += new LoadData(LoadData);
                    Loginfrm.Icon = Icon;
                    Loginfrm.ShowInTaskbar = false;
                    Loginfrm.color = loginColor;
                    Loginfrm.isUrl = Common.isUrl;
                    DialogResult dlgrRes = Loginfrm.ShowDialog();
                    if (dlgrRes == DialogResult.OK)
                    {
                        toolBar2_SelectedIndexChanged(toolBar2, null);
                        //登录成功后
                        RiDh(true);
                        IMdb();
                        if (isdb)
                        {
                            c1DockingTab1.SelectedIndex = 2;
                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Forces a full collection and runs pending finalizers before asking Windows to trim the
        /// working set; on non-NT platforms only the collection runs. timer1 calls it every 2
        /// seconds.
        /// </summary>
        public static void ClearMemory()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();

            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                SetProcessWorkingSetSize(System.Diagnostics.Process.GetCurrentProcess().Handle, -1, -1);
            }
        }
        /// <summary>
        /// 返回任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void task_Tick(object sender, System.EventArgs e)
        {
            try
            {
                if (!Common.isDown)
                {
                    return;
                }
                if (Common.isUrl && Common.islogin)
                {
                    string surl = Common.msgAddress + Common.name;
                    HttpWebRequest webreq = (HttpWebRequest)WebRequest.Create(surl);
                    webreq.Proxy = null;
                    HttpWebResponse webres = (HttpWebResponse)webreq.GetResponse();
                    string webSource = "";
                    Stream s = webres.GetResponseStream();
                    StreamReader reader = new StreamReader(s);
                    webSource = reader.ReadToEnd();
                    webres.Close();
                    task.Interval = int.Parse(this.taskTime) * 1000;//设置时间
                    if (webSource.Trim() != "[]" && webSource.Trim() != "")
                    {
                        //图标切换
                        if (ico1 == null)
                        {
                            string path = Application.StartupPath + "\\ico\\";
                            // Only Ms.ico is checked before both Ms.ico and Ms1.ico are loaded as
                            // the normal and alternate tray icons.
                            if (File.Exists(path + "Ms.ico"))
                            {
                                ico1 = new Icon(path + "Ms.ico");//正常图标
                                ico2 = new Icon(path + "Ms1.ico");
                            }
                        }
                        blxx = true;
                        timer3.Start();
                        Common.Message = webSource;
                        PlaySound("up.wav", 0, 1);
                        if (!iset)
                        {
                            task.Interval = int.Parse(this.taskTime) * 1000;//恢复轮询时间
                        }
                    }
                }
            }
            catch
            {
                // A failed request also sets the full interval, so polling does not keep the 1 ms
                // interval set by Start.
                task.Interval = int.Parse(this.taskTime) * 1000;//设置时间
            }
        }
        /// <summary>
        /// Same logout-then-exit as the toolbar exit item, without a confirmation; a failed logout
        /// still exits.
        /// </summary>
        private void EXit_Click(object sender, EventArgs e)
        {
            try
            {
                Common.CloseClike(Common.domain + "/loginAction!logout.action?sessionId=" + Common.sessionId + "&userUid=" + Common.userUid + "&loginType=1");
            }
            catch
            {

            }
            Environment.Exit(0);
        }

        private void set_Click(object sender, EventArgs e)
        {
            frmSet fs = new frmSet();
            fs.ShowInTaskbar = false;
            fs.ShowDialog();
        }
        /// <summary>
        /// Attaches Window_Error to the loaded page's script window so script errors are handled
        /// there.
        /// </summary>
        private void wbGoogleMap_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (webBrowser1.Document != null)
            {
                //当网页的脚本出现错误时调用
                this.webBrowser1.Document.Window.Error += new HtmlElementErrorEventHandler(Window_Error);
            }
        }
        private void Window_Error(object sender, HtmlElementErrorEventArgs e)
        {
            // Marking the error handled suppresses the browser's script error dialog.
            e.Handled = true;
        }

        private void c1FlexGrid1_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                if (c1FlexGrid1.Row >= 0 && c1FlexGrid1.Rows[c1FlexGrid1.Row].Node.Key != null && (c1FlexGrid1.Rows[c1FlexGrid1.Row].Node.Key).ToString() != "")
                {
                    string[] al = (c1FlexGrid1.Rows[c1FlexGrid1.Row].Node.Key).ToString().Split('|');

                    if (al.Length == 1)
                    {
                        string Key = al[0].ToString().Replace(@"\u003d", "=");
                        Key = Key.Replace(@"&amp;", "&");
                        Common.start(Key,"4");
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Toggles the clicked row and then sets its icon. A one-part key is a leaf: it gets the
        /// selected-leaf icon, and the previously selected leaf in row1 goes back to the link icon.
        /// Clicking leaf row 5 after leaf row 2 marks 5 and restores 2. Other rows get the
        /// collapsed or expanded folder icon for their new state.
        /// </summary>
        private void c1FlexGrid1_Click(object sender, EventArgs e)
        {
            try
            {
                if (c1FlexGrid1.Row >= 0)
                {
                    if (c1FlexGrid1.Rows[c1FlexGrid1.Row].Node.Collapsed)
                    {
                        c1FlexGrid1.Rows[c1FlexGrid1.Row].Node.Collapsed = false;
                    }
                    else
                    {
                        c1FlexGrid1.Rows[c1FlexGrid1.Row].Node.Collapsed = true;
                    }
                    if (c1FlexGrid1.Rows[c1FlexGrid1.Row].Node.Key != null)//判断有数据登录状态为空的时候节点为空
                    {
                        if ((c1FlexGrid1.Rows[c1FlexGrid1.Row].Node.Key).ToString() != "")
                        {
                            string[] al = (c1FlexGrid1.Rows[c1FlexGrid1.Row].Node.Key).ToString().Split('|');
                            if (al.Length == 1)
                            {
                                //指向谁更换图片
                                if (!isrow1 && row1 != c1FlexGrid1.Row)
                                {
                                    if (dhico3 != "")
                                    {
                                        c1FlexGrid1.SetCellImage(c1FlexGrid1.Row, 0, Image.FromFile(dhico3));
                                    }
                                    else
                                    {
                                        c1FlexGrid1.SetCellImage(c1FlexGrid1.Row, 0, imageList1.Images[5]);
                                    }
                                    if (dhico2 != "")
                                    {
                                        c1FlexGrid1.SetCellImage(row1, 0, Image.FromFile(dhico2));
                                    }
                                    else
                                    {
                                        c1FlexGrid1.SetCellImage(row1, 0, imageList1.Images[4]);
                                    }
                                }
                                else
                                {
                                    if (dhico3 != "")
                                    {
                                        c1FlexGrid1.SetCellImage(c1FlexGrid1.Row, 0, Image.FromFile(dhico3));
                                    }
                                    else
                                    {
                                        c1FlexGrid1.SetCellImage(c1FlexGrid1.Row, 0, imageList1.Images[5]);
                                    }
                                }
                                isrow1 = false;
                                row1 = c1FlexGrid1.Row;
                            }
                            else
                            {
                                if (c1FlexGrid1.Rows[c1FlexGrid1.Row].Node.Collapsed)
                                {
                                    if (dhico != "")
                                    {
                                        c1FlexGrid1.SetCellImage(c1FlexGrid1.Row, 0, Image.FromFile(dhico));
                                    }
                                    else
                                    {
                                        c1FlexGrid1.SetCellImage(c1FlexGrid1.Row, 0, imageList1.Images[2]);
                                    }
                                }
                                else
                                {
                                    if (dhico1 != "")
                                    {
                                        c1FlexGrid1.SetCellImage(c1FlexGrid1.Row, 0, Image.FromFile(dhico1));
                                    }
                                    else
                                    {
                                        c1FlexGrid1.SetCellImage(c1FlexGrid1.Row, 0, imageList1.Images[3]);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (c1FlexGrid1.Rows[c1FlexGrid1.Row].Node.Collapsed)
                            {
                                if (dhico != "")
                                {
                                    c1FlexGrid1.SetCellImage(c1FlexGrid1.Row, 0, Image.FromFile(dhico));
                                }
                                else
                                {
                                    c1FlexGrid1.SetCellImage(c1FlexGrid1.Row, 0, imageList1.Images[2]);
                                }
                            }
                            else
                            {
                                if (dhico1 != "")
                                {
                                    c1FlexGrid1.SetCellImage(c1FlexGrid1.Row, 0, Image.FromFile(dhico1));
                                }
                                else
                                {
                                    c1FlexGrid1.SetCellImage(c1FlexGrid1.Row, 0, imageList1.Images[3]);
                                }
                            }
                            // Folders whose children were already loaded have an empty key, and
                            // only these update the folder trackers row and isrow.
                            isrow = false;
                            row = c1FlexGrid1.Row;
                        }
                    }
                    else
                    {
                        if (c1FlexGrid1.Rows[c1FlexGrid1.Row].Node.Collapsed)
                        {
                            if (dhico != "")
                            {
                                c1FlexGrid1.SetCellImage(c1FlexGrid1.Row, 0, Image.FromFile(dhico));
                            }
                            else
                            {
                                c1FlexGrid1.SetCellImage(c1FlexGrid1.Row, 0, imageList1.Images[2]);
                            }
                        }
                        else
                        {
                            if (dhico1 != "")
                            {
                                c1FlexGrid1.SetCellImage(c1FlexGrid1.Row, 0, Image.FromFile(dhico1));
                            }
                            else
                            {
                                c1FlexGrid1.SetCellImage(c1FlexGrid1.Row, 0, imageList1.Images[3]);
                            }
                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Loads a folder's children on first click. A three-part key node|belongUid|n means not
        /// loaded yet: childTree is fetched, the key is cleared so it loads only once, and the
        /// placeholder row after the folder is removed. Up to three levels are added, with leaf
        /// keys built as domain + "/admin/" + url.
        /// </summary>
        private void c1FlexGrid1_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (c1FlexGrid1.Rows.Count > 0)
                {
                    if (c1FlexGrid1.Rows[c1FlexGrid1.Row].Node != null && c1FlexGrid1.Rows[c1FlexGrid1.Row].Node.Data != null && c1FlexGrid1.Rows[c1FlexGrid1.Row].Node.Data.ToString() != "" && c1FlexGrid1.Rows[c1FlexGrid1.Row].Node.Key != null && (c1FlexGrid1.Rows[c1FlexGrid1.Row].Node.Key).ToString() != "")
                    {
                        string[] al = (c1FlexGrid1.Rows[c1FlexGrid1.Row].Node.Key).ToString().Split('|');
                        if (al.Length > 2)
                        {
                            string childTreeUrl = Common.domain + "/extend/userWAction!childTree.action?userId=" + Common.name + "&node=" + al[0] + "&belongUid=" + al[1];
                            string webSources = WebServiceHelper.GetHtmlinfo(childTreeUrl);
                            List<Hashtable> lbs = JsonConvert.DeserializeObject<List<Hashtable>>(webSources);
                            c1FlexGrid1.Rows[c1FlexGrid1.Row].Node.Key = "";
                            c1FlexGrid1.Rows.Remove(c1FlexGrid1.Row + 1);
                            int x = 0;
                            for (int i = 0; i < lbs.Count; i++)
                            {
                                if (lbs[i]["appName"].ToString() != "-")
                                {
                                    Node n3 = c1FlexGrid1.Rows[c1FlexGrid1.Row].Node.AddNode(NodeTypeEnum.LastChild, "");
                                    n3.Data = lbs[i]["appName"];
                                    if (dhico1 != "")
                                    {
                                        c1FlexGrid1.SetCellImage(n3.Row.Index, 0, Image.FromFile(dhico1));
                                    }
                                    else
                                    {
                                        c1FlexGrid1.SetCellImage(n3.Row.Index, 0, imageList1.Images[3]);
                                    }
                                    if (lbs[i]["url"].ToString() == "")
                                    {
                                        if (lbs[i].ContainsKey("children"))
                                        {
                                            List<Hashtable> ddd = JsonConvert.DeserializeObject<List<Hashtable>>(lbs[i]["children"].ToString());
                                            int als = x;
                                            for (int k = 0; k < ddd.Count; k++)
                                            {
                                                if (ddd[k]["appName"].ToString() != "-")
                                                {
                                                    // Finds the grid row of the child just added,
                                                    // counting the grandchildren inserted before it: for
                                                    // the second child after the first got two
                                                    // grandchildren, x = 2, so the row is Row + 1 + 1 +
                                                    // 2 = Row + 4.
                                                    Node n4 = c1FlexGrid1.Rows[c1FlexGrid1.Row + i + 1 + als].Node.AddNode(NodeTypeEnum.LastChild, "");
                                                    n4.Data = ddd[k]["appName"];
                                                    if (dhico1 != "")
                                                    {
                                                        c1FlexGrid1.SetCellImage(n4.Row.Index, 0, Image.FromFile(dhico1));
                                                    }
                                                    else
                                                    {
                                                        c1FlexGrid1.SetCellImage(n4.Row.Index, 0, imageList1.Images[3]);
                                                    }
                                                    x++;
                                                    if (ddd[k]["url"].ToString() == "")
                                                    {
                                                        if (ddd[k].ContainsKey("children"))
                                                        {
                                                            List<Hashtable> bbb = JsonConvert.DeserializeObject<List<Hashtable>>(ddd[k]["children"].ToString());
                                                            int bblength = x;
                                                            for (int bb = 0; bb < bbb.Count; bb++)
                                                            {
                                                                if (bbb[bb]["appName"].ToString() != "-")
                                                                {
                                                                    Node n5 = c1FlexGrid1.Rows[c1FlexGrid1.Row + i + 1 + bblength].Node.AddNode(NodeTypeEnum.LastChild, "");
                                                                    n5.Data = bbb[bb]["appName"];
                                                                    if (bbb[bb]["url"].ToString() != "")
                                                                    {
                                                                        if (dhico2 != "")
                                                                        {
                                                                            c1FlexGrid1.SetCellImage(n5.Row.Index, 0, Image.FromFile(dhico2));
                                                                        }
                                                                        else
                                                                        {
                                                                            c1FlexGrid1.SetCellImage(n5.Row.Index, 0, imageList1.Images[4]);
                                                                        }
                                                                        n5.Key = (Common.domain + "/admin/" + bbb[bb]["url"].ToString());
                                                                    }
                                                                    x++;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (dhico2 != "")
                                                        {
                                                            c1FlexGrid1.SetCellImage(n4.Row.Index, 0, Image.FromFile(dhico2));
                                                        }
                                                        else
                                                        {
                                                            c1FlexGrid1.SetCellImage(n4.Row.Index, 0, imageList1.Images[4]);
                                                        }
                                                        n4.Key = (Common.domain + "/admin/" + ddd[k]["url"].ToString());
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (dhico2 != "")
                                        {
                                            c1FlexGrid1.SetCellImage(n3.Row.Index, 0, Image.FromFile(dhico2));
                                        }
                                        else
                                        {
                                            c1FlexGrid1.SetCellImage(n3.Row.Index, 0, imageList1.Images[4]);
                                        }
                                        n3.Key = (Common.domain + "/admin/" + lbs[i]["url"].ToString());
                                    }
                                    (c1FlexGrid1.Cols[c1FlexGrid1.Col]).AllowEditing = false;
                                }
                            }
                        }
                    }
                    // A non-empty key after a left or right click attaches the Open menu; a null
                    // key removes it.
                    if (c1FlexGrid1.Row >= 0)//防止无数据出现异常
                    {
                        if (c1FlexGrid1.Rows[c1FlexGrid1.Row].Node.Key != null)
                        {
                            if ((c1FlexGrid1.Rows[c1FlexGrid1.Row].Node.Key).ToString() != "" && (e.Button == MouseButtons.Right || e.Button == MouseButtons.Left))
                            {
                                c1FlexGrid1.ContextMenuStrip = contextMenuStrip2;
                            }
                        }
                        else
                        {
                            c1FlexGrid1.ContextMenuStrip = null;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Maps the combo text back to its category index through arcount and rebuilds the tree
        /// when both index and text differ from the last load. Setting cboname1 first stops RiDh
        /// from refilling the combo and losing the selection.
        /// </summary>
        private void c1Combo1_TextChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < arcount.Length; i++)
            {
                if (arcount[i] != null && arcount[i].ToString() == c1Combo1.Text.ToString() && cboIndex != i && cboname != c1Combo1.Text)
                {
                    cboIndex = i;
                    cboname1 = c1Combo1.Text;
                    RiDh(true);
                    cboname = c1Combo1.Text;
                }
            }
        }

        private void 打开ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Open acts on the current grid row exactly like a double-click.
            c1FlexGrid1_DoubleClick(sender, e);
        }

        private void panel2_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// Opening the to-do tab stops the tray blinking, restores the normal icon and reloads the
        /// list when new messages arrived.
        /// </summary>
        private void c1DockingTab1_Click(object sender, EventArgs e)
        {
            if ((sender as C1.Win.C1Command.C1DockingTab).Text == "我的待办")
            {//消消除右下角信息提示
                timer3.Enabled = false;
                notifyIcon1.Icon = ico1;//恢复正常图标
                if (blxx)
                {
                    IMdb();
                    blxx = false;
                }
            }
        }

        private void timer1_Tick_1(object sender, EventArgs e)
        {
            // Runs on timer1, enabled with a 2000 ms interval, so memory is trimmed every 2
            // seconds while the form exists.
            ClearMemory();
        }
    }
}
