/*
 * xUnit tests drive the desktop form frmCost_Apps through the reflection helpers in Ui, covering
 * its tiles, the sign-on launch in Common.start, the skin panel and the pay and chat tabs. Each
 * test opens the form with Desk.Open, which by default calls TestEnv.Reset and can answer the
 * startup login dialog. Each test disposes that form and every other open form in a finally block
 * through Desk.Close. Launched programs are observed by polling TestEnv.Calls through
 * Desk.WaitCalls, and database effects by querying with TestEnv.Sql. Several tests change static
 * state in Common, such as islogin, isUrl and pixelColor, before acting, so the order of steps
 * inside a test matters.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using NorlaLin;
using Xunit;

namespace APP.Tests
{
    /// <summary>桌面磁贴、皮肤、购买与聊天页</summary>
    public class DesktopTests
    {
        /// <summary>磁贴按行布局（含本机程序磁贴的图标），悬停移动高亮，双击按打开方式打开；本机程序先经公司授权（被拒）再找程序</summary>
        [Fact]
        public void Tiles_highlight_on_hover_and_open_by_their_open_type()
        {
            // Signing in here also resets the environment first, so the tiles below come from the
            // reset database.
            var form = Desk.Open(true);
            try
            {
                // picttile holds the tile images and allpl the panels behind them, and index i
                // refers to the same tile in both arrays; the hover checks below rely on that
                // pairing.
                var pics = Ui.Field<PictureBox[]>(form, "picttile");
                var panels = Ui.Field<PictureBox[]>(form, "allpl");
                Assert.Equal(new[] { "公司主页", "办公系统", "待办事项", "造价计算" }, Ui.Field<Label[]>(form, "alllbl").Select(l => l.Text));
                Assert.All(pics, p => Assert.NotNull(p.Image));
                // The icon of the local program tile is expected to have been written under temp/
                // as a PNG named after the tile.
                Assert.True(File.Exists(TestEnv.Dir + "/temp/造价计算.png"));

                // Moving over tile 1 gives its panel a highlight background. Moving on to tile 2
                // must clear tile 1's background and set tile 2's, so the highlight moves instead
                // of piling up.
                Ui.Call(pics[1], "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 5, 5, 0));
                Assert.NotNull(panels[1].BackgroundImage);
                Ui.Call(pics[2], "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 5, 5, 0));
                Assert.Null(panels[1].BackgroundImage);
                Assert.NotNull(panels[2].BackgroundImage);

                // Each double-click opens a tile by its open type. Tile 0 opens in the built-in
                // frmCost_AppIE form, tile 1 through an external browser whose recorded call
                // carries the page address, and tile 2 as a frmWorkDg form.
                Ui.Click(pics[0], new Point(5, 5), clicks: 2);
                Assert.Equal(TestEnv.Portal + "/portal/home.html", Application.OpenForms.OfType<frmCost_AppIE>().Single().url);
                Ui.Click(pics[1], new Point(5, 5), clicks: 2);
                Assert.Contains("Firefox.EXE location " + TestEnv.Portal + "/portal/oa.html", Desk.WaitCalls("Firefox.EXE location"));
                Ui.Click(pics[2], new Point(5, 5), clicks: 2);
                Assert.Single(Application.OpenForms.OfType<frmWorkDg>());

                // Ui.Messages collects the message boxes shown during the click. The licence
                // refusal comes first and the not-installed notice second, because this test
                // places no program at the calc tile's path.
                var seen = Ui.Messages(() => Ui.Click(pics[3], new Point(5, 5), clicks: 2));
                Assert.Equal(new[] { "zhangsan 未获得 calc 的使用许可 / licence not granted", "提示!你没有安装相关程序!" }, seen);
                // The refusal is stored in the row: pass becomes 0 and clickday starts with
                // today's date, even though the launch then fails.
                Assert.Equal("0", TestEnv.Sql("select pass from cost_app_set where appid='calc'"));
                Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd"), TestEnv.Sql("select clickday from cost_app_set where appid='calc'"));
            }
            finally
            {
                // Desk.Close also disposes the browser and work forms opened by the double-clicks
                // above.
                Desk.Close(form);
            }
        }

        /// <summary>Common.start：打开方式 4/5/6 各用其浏览器打开单点登录跳转，目标经 Des3 加密且 '+' 写作 '_'，门户跳回原地址</summary>
        [Theory]
        [InlineData("4", "Firefox.EXE")]
        [InlineData("5", "iexplore.EXE")]
        [InlineData("6", "360se.exe")]
        public void Start_opens_the_sso_jump_with_the_browser_of_the_open_type(string openType, string exe)
        {
            // Start needs a signed-in session. The jump address is checked against
            // Common.sessionId, userUid and companyId as they stand after this login.
            TestEnv.Reset();
            Assert.True(Common.LoginLoad(TestEnv.Portal + "/loginAction!login.action?userId=zhangsan&pwd=zs123456&loginType=1"));
            // Scans up to 100 query variants for one whose Des3 ECB encoding contains '+', so that
            // the '+' to '_' substitution is really exercised; First throws if no variant has one.
            string target = Enumerable.Range(0, 100).Select(i => TestEnv.Portal + "/portal/oa.html?n=" + i).First(t => MD5JJm.Des3.EncodeECB(t).Contains("+"));
            string ul = MD5JJm.Des3.EncodeECB(target).Replace("+", "_");

            // start is expected to launch the browser twice, first with the sign-on jump and then
            // with the plain target. WaitCalls waits for the location call and returns both calls
            // in the order they were recorded.
            Common.start(target, openType);

            var calls = Desk.WaitCalls(exe + " location");
            // Only ul is encoded; clientkey, clientuin and companyId are passed as plain session
            // values.
            Assert.Equal(exe + " " + TestEnv.Portal + "/extend/ssoAction!jump.action?clientkey=" + Common.sessionId + "&clientuin=" + Common.userUid
                + "&companyId=" + Common.companyId + "&ul=" + ul, calls[0]);
            Assert.Equal(exe + " location " + target, calls[1]);
        }

        /// <summary>
        /// 没有对应浏览器的打开方式，或所选浏览器启动不了（回退到系统默认方式），都交给系统默认方式打开；
        /// 本机没有默认方式，磁贴把错误提示给用户，不调用任何浏览器
        /// </summary>
        [Theory]
        [InlineData("2", false)]
        [InlineData("4", true)]
        public void Web_tile_without_a_usable_browser_reports_the_error(string openType, bool browserMissing)
        {
            TestEnv.Reset();
            // The oa tile's open type is changed before the form loads. Type 2 has no browser of
            // its own, while type 4 names a browser executable that the PATH edit below hides.
            Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex, "update cost_app_set set openType=" + openType + " where appid='oa'");
            // reset is false so that the update above survives the opening.
            var form = Desk.Open(true, false);
            string path = Environment.GetEnvironmentVariable("PATH");
            try
            {
                if (browserMissing)
                {
                    // Removes every ':'-separated PATH entry holding that executable, so starting
                    // it fails and the fallback to the default handler is taken.
                    Environment.SetEnvironmentVariable("PATH", string.Join(":", path.Split(':').Where(d => !File.Exists(Path.Combine(d, "Firefox.EXE")))));
                }
                // Exactly one dialog is expected and no program call may be recorded, since this
                // environment offers no default handler either.
                var seen = Ui.WithDialogs(() => Ui.Click(Ui.Field<PictureBox[]>(form, "picttile")[1], new Point(5, 5), clicks: 2));
                Assert.Single(seen);
                Assert.Empty(TestEnv.Calls());
            }
            finally
            {
                // PATH is restored before closing so later tests can find the browser again.
                Environment.SetEnvironmentVariable("PATH", path);
                Desk.Close(form);
            }
        }

        /// <summary>TileData 只取本机硬盘号的程序磁贴、type 0，以及联网时的公告磁贴（type 4，登录后由门户数据写入，图标从网上取）</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Tile_rows_are_this_machines_apps_and_notices_only_when_online(bool online)
        {
            TestEnv.Reset();
            // Adds a tile row bound to another hard-disk id. TileData keeps only this machine's
            // programs, so this row must not show up.
            Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex, "insert into cost_app_set (appid,mc,ico,path,sgexe,type,sortid,harddiskid,openType) values('other','别的电脑','/ico/calc.png','/software/other/other.exe','exe',1,9,'another-disk',1)");
            // Opening without sign-in or reset keeps the inserted row; the login state is then set
            // by hand below.
            var form = Desk.Open(false, false);
            try
            {
                Assert.True(Common.LoginLoad(TestEnv.Portal + "/loginAction!login.action?userId=zhangsan&pwd=zs123456&loginType=1"));
                Common.pwd = "zs123456";
                Common.islogin = true;
                // isUrl is the online switch that decides whether the notice tile is added.
                Common.isUrl = online;
                // TileData runs twice with isload cleared each time, and the expected list still
                // has one notice, so a reload must not duplicate rows.
                for (int i = 0; i < 2; i++)
                {
                    Common.isload = false;
                    form.TileData();
                }

                var rows = Ui.Field<DataTable>(form, "dtys").Rows.Cast<DataRow>().ToList();
                var expected = new[] { "公司主页", "办公系统", "待办事项", "造价计算" }.Concat(online ? new[] { "集团公告" } : new string[0]);
                Assert.Equal(expected, rows.Select(r => r["mc"].ToString()));
                if (online)
                {
                    // Index 4 is the notice tile, whose icon is fetched over the network.
                    Assert.NotNull(Ui.Field<PictureBox[]>(form, "picttile")[4].Image);
                }
                // 取公告图标后连接要还回去，否则同一门户的后续请求全部卡住
                var probe = (HttpWebRequest)WebRequest.Create(TestEnv.Portal + "/extend/userWAction!getMyTask.action?userId=zhangsan");
                // With no proxy, the request goes straight to the portal. The 5-second timeout
                // turns a blocked connection into a failure instead of a hang.
                probe.Proxy = null;
                probe.Timeout = 5000;
                using (var response = probe.GetResponse())
                {
                    Assert.Equal(HttpStatusCode.OK, ((HttpWebResponse)response).StatusCode);
                }
            }
            finally
            {
                Desk.Close(form);
            }
        }

        /// <summary>本机程序磁贴：登录时先问公司授权（总是拒绝：提示并记下 pass），然后照样启动程序，路径末尾的 -q/-g 作为参数</summary>
        [Theory]
        [InlineData(true, "", "calc.exe ")]
        [InlineData(false, "", "calc.exe ")]
        [InlineData(false, " -q", "calc.exe -q")]
        [InlineData(false, " -g", "calc.exe -g")]
        public void Local_app_tile_asks_the_licence_when_signed_in_then_starts_the_program(bool signedIn, string option, string call)
        {
            TestEnv.Reset();
            // A suffix of ' -q' or ' -g' is appended to the stored path. The recorded call then
            // shows it as an argument, e.g. 'calc.exe -q'; without a suffix the call is 'calc.exe
            // ' with a trailing space.
            Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex, "update cost_app_set set path='/software/calc/calc.exe" + option + "' where appid='calc'");
            Directory.CreateDirectory(TestEnv.Dir + "/software/calc");
            // DemoApp.exe is copied in as calc.exe so that a runnable program exists at the stored
            // path.
            File.Copy(Path.Combine(TestEnv.Repo, "stubs", "Portal", "bin", "Debug", "net48", "DemoApp.exe"), TestEnv.Dir + "/software/calc/calc.exe", true);
            var form = Desk.Open(signedIn, false);
            try
            {
                var seen = Ui.Messages(() => Ui.Click(Ui.Field<PictureBox[]>(form, "picttile")[3], new Point(5, 5), clicks: 2));
                Assert.Equal(call, Desk.WaitCalls("calc.exe").Single());
                // Only the signed-in run asks for the licence and gets one refusal, and only that
                // run writes clickday; signed out, clickday stays empty.
                Assert.Equal(signedIn ? 1 : 0, seen.Count(s => s.Contains("licence not granted")));
                Assert.Equal(signedIn, TestEnv.Sql("select clickday from cost_app_set where appid='calc'") != "");
            }
            finally
            {
                Desk.Close(form);
                // Removing the software tree leaves later tests with no program at the calc path
                // again.
                Directory.Delete(TestEnv.Dir + "/software", true);
            }
        }

        /// <summary>皮肤条列出 bj/ 的图片，点一张换背景并存 BJTP，下次启动用它；点调色板存 Color，立即换成该色块的颜色，下次启动也用它</summary>
        [Fact]
        public void Skin_picks_save_the_background_used_at_next_start_and_the_palette_colour()
        {
            var form = Desk.Open(false);
            // The expected back colour is the pixel at (100, 100) of the chosen background image.
            Color green = new Bitmap(TestEnv.Dir + "/bj/绿色.jpg").GetPixel(100, 100);
            try
            {
                // The 'pf' item shows panel1. Inside it, panel2 holds one thumbnail per .jpg in
                // bj/, and each thumbnail's Text is the file name.
                Desk.ClickItem(form, "pf");
                Assert.True(Ui.Field<Panel>(form, "panel1").Visible);
                var thumbs = Ui.Field<Panel>(form, "panel2").Controls.OfType<PictureBox>().ToList();
                Assert.Equal(Directory.GetFiles(TestEnv.Dir + "/bj", "*.jpg").Select(Path.GetFileName).OrderBy(n => n), thumbs.Select(t => t.Text).OrderBy(n => n));
                Ui.Click(thumbs.Single(t => t.Text == "绿色.jpg"), new Point(5, 5));
                Assert.Equal("绿色.jpg", TestEnv.Sql("select nr from cost_app_style where code='BJTP'"));
                Assert.Equal(green, form.BackColor);
            }
            finally
            {
                Desk.Close(form);
            }
            // pixelColor is cleared before reopening, so the check on the next form shows the
            // colour was restored from the saved BJTP setting and not left over in static state.
            Common.pixelColor = Color.Empty;
            form = Desk.Open(false, false);
            try
            {
                Assert.Equal(green, Common.pixelColor);
                Desk.ClickItem(form, "pf");
                var panel1 = Ui.Field<Panel>(form, "panel1");
                // The click lands at (145, 21), which the assertions below tie to swatch 5: Color
                // is saved as 5, BJTP is cleared, _currentIndex becomes 5, the back colour becomes
                // (78, 0, 0) and panel1 closes.
                Ui.Click(panel1, new Point(20 + 24 * 5 + 5, 16 + 5));
                Assert.False(panel1.Visible);
                Assert.Equal("5", TestEnv.Sql("select nr from cost_app_style where code='Color'"));
                Assert.Equal("", TestEnv.Sql("select nr from cost_app_style where code='BJTP'"));
                Assert.Equal(5, Ui.Field<int>(form, "_currentIndex"));
                Assert.Equal(Color.FromArgb(78, 0, 0), form.BackColor);
                // Choosing a colour also removes the background image from pictureBox1.
                Assert.Null(Ui.Field<PictureBox>(form, "pictureBox1").Image);
            }
            finally
            {
                Desk.Close(form);
            }
            // The third opening checks that the saved Color alone now sets both form.BackColor and
            // Common.pixelColor.
            form = Desk.Open(false, false);
            try
            {
                Assert.Equal(Color.FromArgb(78, 0, 0), form.BackColor);
                Assert.Equal(Color.FromArgb(78, 0, 0), Common.pixelColor);
            }
            finally
            {
                Desk.Close(form);
            }
        }

        /// <summary>购买页与聊天页先写入 cookie（Des3 的账号与密码）再打开：聊天页带公司、账号与 temP；Mono 的 WebBrowser 不记网址，看 cookie 与 XZPath</summary>
        [Fact]
        public void Pay_and_chat_tabs_set_cookies_and_open_their_urls()
        {
            var form = Desk.Open(true);
            try
            {
                // Expected cookie string: each Des3 ECB value has '=' replaced by '_', and the
                // values are joined in the order userId, pwd.
                string cookies = "userId=" + MD5JJm.Des3.EncodeECB("zhangsan").Replace("=", "_") + "; pwd=" + MD5JJm.Des3.EncodeECB("zs123456").Replace("=", "_");
                var tab = Ui.Field<C1.Win.C1Command.C1DockingTab>(form, "tab");
                Desk.ClickItem(form, "pay");
                Assert.Equal(3, tab.SelectedIndex);
                // XZPath is asserted with an empty userId value, while the cookies are looked up
                // for the address with the user appended.
                Assert.Equal(TestEnv.Portal + "/pay/index.html?userId=", Ui.Field<string>(form, "XZPath"));
                Assert.Equal(cookies, Desk.Cookies(TestEnv.Portal + "/pay/index.html?userId=zhangsan"));

                Desk.ClickItem(form, "ss");
                Assert.Equal(1, tab.SelectedIndex);
                // The 'ss' item fills Common.temP, which is appended as userPwd to the chat
                // address after the company uid and user name.
                Assert.NotEqual("", Common.temP);
                Assert.Equal(TestEnv.Portal + "/huanxin/index.html?companyUid=cu-8f2a01&userName=zhangsan&userPwd=" + Common.temP, Ui.Field<string>(form, "XZPath"));
                Assert.Equal(cookies, Desk.Cookies(TestEnv.Portal + "/huanxin/index.html"));
            }
            finally
            {
                Desk.Close(form);
            }
        }

        /// <summary>断网时购买页与聊天页不取网址，改显示本地的 startpage/start_title.html</summary>
        [Theory]
        [InlineData("pay", 3)]
        [InlineData("ss", 1)]
        public void Offline_pay_and_chat_tabs_show_the_local_start_page(string tag, int page)
        {
            var form = Desk.Open(true);
            try
            {
                // Going offline after sign-in makes both tabs skip their web address, so XZPath
                // stays empty.
                Common.isUrl = false;
                Desk.ClickItem(form, tag);
                Assert.Equal(page, Ui.Field<C1.Win.C1Command.C1DockingTab>(form, "tab").SelectedIndex);
                Assert.Equal("", Ui.Field<string>(form, "XZPath"));
            }
            finally
            {
                Desk.Close(form);
            }
        }
    }

    /// <summary>本文件与 TreeTests 共用：打开桌面（可经登录框登录）、点导航条、等替代程序的调用</summary>
    internal static class Desk
    {
        /// <summary>
        /// Opens a desktop form and handles the startup login dialog. Sign.Fill runs only when
        /// signIn is true; otherwise the handler returns false and WithDialogs deals with the
        /// dialog. It pumps messages for 1.5 s so loading can finish, then asserts that
        /// Common.islogin equals signIn. Pass reset false to keep database changes made beforehand.
        /// </summary>
        public static frmCost_Apps Open(bool signIn, bool reset = true)
        {
            if (reset)
            {
                TestEnv.Reset();
            }
            var form = new frmCost_Apps();
            Ui.WithDialogs(() => { form.Show(); Ui.Pump(1500); }, f => signIn && Sign.Fill(f, "zhangsan", "zs123456"));
            Assert.Equal(signIn, Common.islogin);
            return form;
        }

        public static void Close(Form form)
        {
            // Works on a copied list, because disposing forms changes Application.OpenForms while
            // it is being walked; the desktop form is disposed last.
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
            {
                f.Dispose();
            }
            form.Dispose();
        }

        /// <summary>像用户一样按下、松开导航条上的一项</summary>
        public static void ClickItem(frmCost_Apps form, string tag)
        {
            var bar = Ui.Field<Paway.Windows.Forms.ToolBar>(form, "toolBar2");
            // LayoutItems runs first so that each item's private Rectangle is computed. Press and
            // release then go to its centre; a 40x30 item at (100, 0), for example, is hit at
            // (120, 15).
            Ui.Call(bar, "LayoutItems");
            var item = bar.Items.First(i => i.Tag.ToString() == tag);
            var rect = (Rectangle)typeof(Paway.Windows.Forms.ToolItem).GetProperty("Rectangle", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(item);
            var e = new MouseEventArgs(MouseButtons.Left, 1, rect.X + rect.Width / 2, rect.Y + rect.Height / 2, 0);
            Ui.Call(bar, "OnMouseDown", e);
            Ui.Call(bar, "OnMouseUp", e);
            // A short pump lets the handlers queued by the click run.
            Ui.Pump(50);
        }

        /// <summary>等替代程序记下以 prefix 开头的一行，返回此前以该程序名开头的各行</summary>
        public static string[] WaitCalls(string prefix)
        {
            // Waits up to 15 s. A timeout does not throw here, so the caller's assertion on the
            // returned calls reports it.
            Ui.Until(() => TestEnv.Calls().Any(c => c.StartsWith(prefix)), 15000);
            // The program name is the first word of the prefix, and every call starting with that
            // name plus a space is returned in recorded order. For prefix 'calc.exe' this matches
            // both 'calc.exe ' and 'calc.exe -q'.
            string exe = prefix.Split(' ')[0];
            return TestEnv.Calls().Where(c => c.StartsWith(exe + " ")).ToArray();
        }


        /// <summary>
        /// Reads the cookies for url through InternetGetCookie into a 2048-character buffer. size
        /// passes the buffer capacity by reference, and a false return gives an empty string.
        /// </summary>
        public static string Cookies(string url)
        {
            var sb = new StringBuilder(2048);
            int size = sb.Capacity;
            return frmCost_Apps.InternetGetCookie(url, null, sb, ref size) ? sb.ToString() : "";
        }
    }
}
