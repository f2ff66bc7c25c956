/*
 * Drives the login window and the main form through the sign-in, automatic sign-in, logout and
 * exit flows against the test portal. Private controls and methods are reached through Ui.Field
 * and Ui.Call, and dialogs are captured or answered through Ui.WithDialogs and Ui.Messages. Common
 * keeps session state such as islogin, sessionId, name and dowData in statics, so every test
 * begins with TestEnv.Reset. Sign stores a saved account in cost_app_style, fills the login dialog
 * and clicks the title bar. The exit test logs in and exits inside a separate csharp process, then
 * checks the portal's request log for the logout.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Net;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using NorlaLin;
using Xunit;

namespace APP.Tests
{
    /// <summary>登录、自动登录、注销与退出</summary>
    public class LoginTests
    {
        /// <summary>启动后弹出的登录框里用门户用户登录：标题、下载列表、公告磁贴、应用树与待办都来自门户</summary>
        [Fact]
        public void Start_dialog_signs_in_and_loads_title_notices_tree_and_tasks()
        {
            TestEnv.Reset();
            var form = new frmCost_Apps();
            try
            {
                var pl_db = Ui.Field<Panel>(form, "pl_db");
                Ui.WithDialogs(() => { form.Show(); Ui.Until(() => pl_db.Controls.Count > 0, 10000); }, f => Sign.Fill(f, "zhangsan", "zs123456"));
                Assert.Equal("欢迎您：张三   示例建设集团   华东分公司   造价部", Ui.Field<string>(form, "titleName"));
                Assert.True(Common.islogin);
                Assert.Contains("\"appid\":\"N500\"", Common.dowData);
                // The notice tile is stored in the local Cost_app_set table as type 4.
                Assert.Equal("集团公告", TestEnv.Sql("select mc from Cost_app_set where type=4 and appid='N500'"));
                Assert.Equal(new[] { "办公应用", "业务应用" }, Ui.Field<string[]>(form, "arcount"));
                var grid = Ui.Field<C1FlexGrid>(form, "c1FlexGrid1");
                // Only rows below the fixed header rows are read; appending "" turns a null node
                // value into an empty string.
                Assert.Equal(new[] { "行政办公", "1", "我的邮件" }, Enumerable.Range(grid.Rows.Fixed, grid.Rows.Count - grid.Rows.Fixed).Select(r => grid.Rows[r].Node.Data + ""));
                var rows = pl_db.Controls.Cast<Control>().Select(p => (Ucdbsx)p.Controls[0]).ToList();
                Assert.Equal(new[] { "材料价格审核|李四|2024-05-06 09:30:00", "项目结算确认|王五|2024-05-07 14:05:00" }, rows.Select(u => u.linkTitle.Text + "|" + u.lblname.Text + "|" + u.lbltime.Text));
                Assert.Equal(TestEnv.Portal + "/admin/task.jsp?id=3", rows[0].url);
                // After sign-in, the third tab is selected.
                Assert.Equal(2, Ui.Field<C1.Win.C1Command.C1DockingTab>(form, "c1DockingTab1").SelectedIndex);
            }
            finally
            {
                form.Dispose();
            }
        }

        /// <summary>登录框：空框、离线、密码错误都只给出提示，不登录，框也不关</summary>
        [Theory]
        [InlineData("", "zs123456", true, "请输入用户名和密码")]
        [InlineData("zhangsan", "", true, "请输入用户名和密码")]
        [InlineData("zhangsan", "zs123456", false, "网络连接失败")]
        [InlineData("zhangsan", "wrong", true, "用户名或密码错误")]
        public void Login_dialog_refuses_with_a_message(string user, string pwd, bool online, string message)
        {
            TestEnv.Reset();
            // isUrl false makes the dialog act as offline.
            var login = new Login { isUrl = online };
            string title = null;
            login.ReturnTitle += (t, id) => title = t;
            try
            {
                login.Show();
                Ui.Field<TextBox>(login, "txtUser").Text = user;
                Ui.Field<TextBox>(login, "txtPwd").Text = pwd;
                // This counts portal requests for this exact user and password pair, so it shows
                // whether the dialog contacted the portal.
                Func<int> asked = () => TestEnv.PortalLog.ToList().Count(l => l != null && l.Contains("loginAction!login.action?userId=" + user + "&pwd=" + pwd + "&"));
                int before = asked();
                var seen = Ui.Messages(() => Ui.Field<Button>(login, "btnOK").PerformClick());
                Assert.Contains(seen, s => s.Contains(message));
                Assert.False(Common.islogin);
                Assert.Null(title);
                Assert.True(login.Visible);
                // Only the wrong-password case reaches the portal; empty fields and offline mode
                // are refused before any request.
                Assert.Equal(message == "用户名或密码错误", Ui.Until(() => asked() > before, 500));
            }
            finally
            {
                login.Dispose();
            }
        }

        /// <summary>Common.LoginLoad：标题由姓名、公司、与公司不同的分公司和部门拼成；门户拒绝（HTTP 错误）时返回 false，不改会话</summary>
        [Theory]
        [InlineData("zhangsan", "zs123456", true, "张三   示例建设集团   华东分公司   造价部", "u1001", 30)]
        [InlineData("lisi", "ls123456", true, "李四   示例建设集团   财务部", "u1002", 12)]
        [InlineData("zhangsan", "wrong", false, "", "", 15)]
        public void LoginLoad_builds_title_and_session_or_returns_false(string user, string pwd, bool ok, string title, string uid, int days)
        {
            TestEnv.Reset();
            Common.userUid = "";
            // These are preset so the refused case can show that userUid stays "" and m_intDay
            // stays 15.
            Common.m_intDay = 15;
            Assert.Equal(ok, Common.LoginLoad(Common.domain + "/loginAction!login.action?userId=" + user + "&pwd=" + pwd + "&loginType=1"));
            Assert.Equal(title, Common.strTitle);
            Assert.Equal(uid, Common.userUid);
            Assert.Equal(days, Common.m_intDay);
            // After Reset, the refused case still expects an empty sessionId.
            Assert.Equal(ok, Common.sessionId.Length > 0);
        }

        /// <summary>保存了账号（locked 不是“否”）时启动直接登录，不弹登录框</summary>
        [Fact]
        public void Start_with_saved_account_signs_in_without_dialog()
        {
            TestEnv.Reset();
            // "是" in the locked row turns automatic sign-in on.
            Sign.Save("是", "lisi", "ls123456");
            var form = new frmCost_Apps();
            try
            {
                // No login dialog should appear, which means no captured text mentions the user
                // name.
                var seen = Ui.WithDialogs(() => { form.Show(); Ui.Pump(500); });
                Assert.DoesNotContain(seen, s => s.Contains("用户名"));
                Assert.Equal("欢迎您：李四   示例建设集团   财务部", Ui.Field<string>(form, "titleName"));
                Assert.True(Common.islogin);
                Assert.Equal("ls123456", Common.pwd);
                Assert.Equal("报销单审批", ((Ucdbsx)Ui.Field<Panel>(form, "pl_db").Controls[0].Controls[0]).linkTitle.Text);
                Assert.Equal(2, Ui.Field<C1.Win.C1Command.C1DockingTab>(form, "c1DockingTab1").SelectedIndex);
            }
            finally
            {
                form.Dispose();
            }
        }

        /// <summary>frmCost_Apps.login()：自动登录关闭、没存账号、门户拒绝时都返回 2（随后弹登录框），不登录</summary>
        [Theory]
        [InlineData("否", "zhangsan", "zs123456")]
        [InlineData("是", "", "")]
        [InlineData("是", "zhangsan", "wrong")]
        public void Auto_login_falls_back_to_dialog(string locked, string user, string pwd)
        {
            TestEnv.Reset();
            Sign.Save(locked, user, pwd);
            var form = new frmCost_Apps();
            try
            {
                // login is private, so it is called by reflection; 2 is the result that leads to
                // the dialog.
                Assert.Equal(2, Ui.Call(form, "login"));
                Assert.False(Common.islogin);
                Assert.Equal("登录", Ui.Field<string>(form, "titleName"));
            }
            finally
            {
                form.Dispose();
            }
        }

        /// <summary>点标题栏“注销”并答“是”：会话清空、标题回到“登录”、树与待办清空，再点标题弹出登录框；答“否”则什么都不变</summary>
        [Theory]
        [InlineData("Yes", true)]
        [InlineData("No", false)]
        public void Logout_from_title_clears_session(string answer, bool loggedOut)
        {
            TestEnv.Reset();
            Sign.Save("是", "zhangsan", "zs123456");
            var form = new frmCost_Apps();
            try
            {
                Ui.WithDialogs(() => { form.Show(); Ui.Pump(300); });
                // Width - 240 hits the logout area of the title bar, and the confirmation is
                // answered with the given button.
                var seen = Ui.Messages(() => Sign.TitleClick(form, form.Width - 240), answer);
                Assert.Equal(new[] { "是否注销【zhangsan】用户？" }, seen);
                Assert.Equal(loggedOut, Ui.Field<string>(form, "titleName") == "登录");
                Assert.Equal(!loggedOut, Common.islogin);
                Assert.Equal(loggedOut ? "" : "zhangsan", Common.name);
                Assert.Equal(loggedOut, Common.dowData == "");
                Assert.Equal(loggedOut ? 0 : 2, Ui.Field<Panel>(form, "pl_db").Controls.Count);
                var grid = Ui.Field<C1FlexGrid>(form, "c1FlexGrid1");
                Assert.Equal(loggedOut, grid.Rows.Count == grid.Rows.Fixed);
                // x = 110 hits the title text, which opens the login dialog only when signed out.
                seen = Ui.WithDialogs(() => Sign.TitleClick(form, 110));
                Assert.Equal(loggedOut, seen.Any(s => s.Contains("用户名")));
            }
            finally
            {
                form.Dispose();
            }
        }

        /// <summary>托盘“退出”在另一个进程里登录后执行：向门户注销本会话并结束进程，门户上的会话随之消失</summary>
        [Fact]
        public void Exit_posts_logout_and_ends_the_process()
        {
            TestEnv.Reset();
            string script = Path.Combine(Path.GetTempPath(), "norlalin-exit-" + TestEnv.Port + ".cs");
            // The script exits with 2 if login fails and with 3 if EXit_Click returns, so exit
            // code 0 means EXit_Click ended the process itself. The form is created without
            // running its constructor.
            File.WriteAllText(script, "using System.Reflection; using NorlaLin;\n"
                + "Common.domain = \"" + TestEnv.Portal + "\";\n"
                + "if (!Common.LoginLoad(Common.domain + \"/loginAction!login.action?userId=zhangsan&pwd=zs123456&loginType=1\")) { Environment.Exit(2); }\n"
                + "Console.WriteLine(\"session=\" + Common.sessionId);\n"
                + "object form = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(frmCost_Apps));\n"
                + "typeof(frmCost_Apps).GetMethod(\"EXit_Click\", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });\n"
                + "Environment.Exit(3);\n");
            var psi = new ProcessStartInfo("csharp", "-r:\"" + Path.Combine(TestEnv.Dir, "APP.exe") + "\" \"" + script + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardInput = true,
                WorkingDirectory = TestEnv.Dir
            };
            // MONO_PATH lets the child process find APP.exe's dependencies in TestEnv.Dir.
            psi.EnvironmentVariables["MONO_PATH"] = TestEnv.Dir;
            using (var child = Process.Start(psi))
            {
                // Stdin is closed so the csharp shell does not wait for input.
                child.StandardInput.Close();
                // Stdout is read to the end before waiting, so a full pipe cannot block the child.
                string output = child.StandardOutput.ReadToEnd();
                Assert.True(child.WaitForExit(30000));
                Assert.Equal(0, child.ExitCode);
                // Substring(8) skips the "session=" prefix.
                string session = output.Split('\n').First(l => l.StartsWith("session=")).Substring(8).Trim();
                string logout = "/loginAction!logout.action?sessionId=" + session + "&userUid=u1001&loginType=1";
                Assert.True(Ui.Until(() => TestEnv.PortalLog.ToList().Contains("POST " + logout + " 200"), 3000));
                // Sending the same logout again gets a 404 because the portal no longer has the
                // session.
                var ex = Assert.Throws<WebException>(() => Common.CloseClike(TestEnv.Portal + logout));
                Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)ex.Response).StatusCode);
            }
        }
    }

    /// <summary>登录测试的小工具</summary>
    internal static class Sign
    {
        /// <summary>像登录框的“自动登录”那样存下账号</summary>
        public static void Save(string locked, string user, string pwd)
        {
            // The saved account is stored in three cost_app_style rows: locked, USER and PWD.
            Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex, "update cost_app_style set nr='" + locked + "' where code='locked'");
            Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex, "update cost_app_style set nr='" + user + "' where code='USER'");
            Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex, "update cost_app_style set nr='" + pwd + "' where code='PWD'");
        }


        /// <summary>在登录框里填上账号并点“登录”</summary>
        public static bool Fill(Form f, string user, string pwd)
        {
            if (!(f is Login))
            {
                return false;
            }
            Ui.Field<TextBox>(f, "txtUser").Text = user;
            Ui.Field<TextBox>(f, "txtPwd").Text = pwd;
            // The click is queued on the dialog's message loop, so it runs after Fill returns
            // instead of inside the dialog callback.
            f.BeginInvoke((Action)(() => Ui.Field<Button>(f, "btnOK").PerformClick()));
            return true;
        }

        /// <summary>在标题栏 x 处按下、松开后移动鼠标（程序在移动时响应）</summary>
        public static void TitleClick(Form form, int x)
        {
            // The press and release are followed by a move with no button held; the pump then lets
            // the form handle it.
            Ui.Call(form, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, 10, 0));
            Ui.Call(form, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, 10, 0));
            Ui.Call(form, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, x + 2, 11, 0));
            Ui.Pump(100);
        }

    }
}
