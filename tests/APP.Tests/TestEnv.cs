using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NorlaLin;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace APP.Tests
{
    /// <summary>
    /// 测试环境：程序目录（= Application.StartupPath）、门户替代服务、每个测试前还原的数据库、浏览器/外壳替代程序的调用记录。
    /// </summary>
    public static class TestEnv
    {
        /// <summary>
        /// Dir has no trailing separator, so paths are built by appending a backslash and a name.
        /// </summary>
        public static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
        /// <summary>
        /// Repo is four levels above Dir, where the stubs and src/runtime folders are found.
        /// </summary>
        public static readonly string Repo = Path.GetFullPath(Path.Combine(Dir, "..", "..", "..", ".."));
        /// <summary>
        /// Port defaults to 18080; any other value of NORLALIN_TEST_PORT also makes Reset rewrite
        /// the stored addresses.
        /// </summary>
        public static readonly int Port = int.Parse(Environment.GetEnvironmentVariable("NORLALIN_TEST_PORT") ?? "18080");
        public static string Portal { get { return "http://127.0.0.1:" + Port; } }
        public static string CallsFile { get { return Environment.GetEnvironmentVariable("STUB_CALLS") ?? "/tmp/stub_calls.log"; } }
        /// <summary>
        /// There is one portal process per test run, reused while it is still running.
        /// </summary>
        private static Process portal;

        /// <summary>门户替代服务（按需启动一次，测试进程结束时停止）</summary>
        public static void EnsurePortal()
        {
            if (portal != null && !portal.HasExited)
            {
                return;
            }
            string exe = Path.Combine(Repo, "stubs", "Portal", "bin", "Debug", "net48", "Portal.exe");
            portal = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + Port) { UseShellExecute = false, RedirectStandardOutput = true });
            portal.OutputDataReceived += (s, e) => { lock (PortalLog) { PortalLog.Add(e.Data); } };
            portal.BeginOutputReadLine();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { portal.Kill(); } catch { } };
            // Waits up to about 10 s (100 tries × 100 ms). Any HTTP answer, even an error status,
            // means it is listening; only failures without a response retry.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    new WebClient().DownloadString(Portal + "/extend/msgAction!getMsg.action?userId=x");
                    return;
                }
                catch (WebException ex) when (ex.Response != null)
                {
                    return;
                }
                catch
                {
                    Thread.Sleep(100);
                }
            }
            throw new Exception("portal stand-in did not start");
        }

        /// <summary>
        /// Output lines are appended under a lock on the reader thread. A null line can appear when
        /// the stream ends, which is why readers check for null.
        /// </summary>
        public static readonly List<string> PortalLog = new List<string>();

        /// <summary>还原数据库与 Common 的全局状态，门户地址指向本机的替代服务</summary>
        public static void Reset(bool online = true)
        {
            // Passing online = false skips starting the portal.
            if (online)
            {
                EnsurePortal();
            }
            // Copies the pristine database over the working copy so every test starts from the
            // same rows.
            File.Copy(Path.Combine(Repo, "src", "runtime", "SYVENIX", "Cost_Apps.crap"), Path.Combine(Dir, "SYVENIX", "Cost_Apps.crap"), true);
            Common.strDBPath[Common.bytMainFormDBIndex] = Dir + @"\SYVENIX\Cost_Apps.crap";
            if (Port != 18080)
            {
                Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex, "update cost_app_style set nr=replace(nr,'127.0.0.1:18080','127.0.0.1:" + Port + "'), bz=replace(bz,'127.0.0.1:18080','127.0.0.1:" + Port + "')");
            }
            // Clears the login, download and session values left by the previous test.
            Common.name = Common.pwd = Common.dowData = Common.dowUrl = Common.sessionId = Common.strTitle = Common.temP = "";
            Common.islogin = false;
            Common.isload = false;
            Common.isAuto = 0;
            Common.Ping("");
            Common.domain = Portal;
            Common.msgAddress = Portal + "/extend/msgAction!getMsg.action?userId=";
            // Empties the call log so Calls() returns only this test's calls.
            File.WriteAllText(CallsFile, "");
        }

        /// <summary>浏览器、cmd、WinRAR 替代程序记下的调用</summary>
        public static string[] Calls()
        {
            // A missing file reads as no calls.
            return File.Exists(CallsFile) ? File.ReadAllLines(CallsFile) : new string[0];
        }

        /// <summary>一行 SQL 的第一格</summary>
        public static string Sql(string sql)
        {
            string v;
            Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, sql, out v);
            return v;
        }
    }

    /// <summary>界面操作：模拟点击、处理弹出的模态窗口、读私有成员</summary>
    public static class Ui
    {
        /// <summary>
        /// 执行 action；其间每出现一个模态窗口（消息框、登录框等），先交给 handler（返回 true 表示已处理），
        /// 否则记下它的文字后关闭。返回所有见到的模态窗口的文字。
        /// </summary>
        public static List<string> WithDialogs(Action action, Func<Form, bool> handler = null, string answer = "Yes")
        {
            var seen = new List<string>();
            var handled = new HashSet<Form>();
            // A Windows Forms timer ticks on the UI thread, so it keeps firing inside the nested
            // message loop of any modal dialog that action opens.
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // The list is a snapshot because answering a form may close it and change
                // OpenForms.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Each visible modal form is handled once; the handled set keeps later ticks
                    // from pressing its buttons again.
                    if (!f.Modal || handled.Contains(f) || !f.Visible)
                    {
                        continue;
                    }
                    handled.Add(f);
                    // An entry is the caption followed by every non-empty control text, joined by
                    // "|", for example "Title|label|OK".
                    seen.Add(f.Text + "|" + string.Join("|", AllTexts(f)));
                    if (handler != null && handler(f))
                    {
                        continue;
                    }
                    // A button is chosen in this order: one whose DialogResult name equals answer
                    // or whose text contains it, then the form's CancelButton, then the first
                    // button found. With the default "Yes", a Yes button wins.
                    Button b = Controls<Button>(f).FirstOrDefault(x => x.DialogResult.ToString() == answer || x.Text.Contains(answer)) ?? (f.CancelButton as Button) ?? Controls<Button>(f).FirstOrDefault();
                    if (b != null)
                    {
                        b.PerformClick();
                    }
                    else
                    {
                        // A form without any button is closed instead.
                        f.Close();
                    }
                }
            };
            timer.Start();
            try
            {
                action();
                // The extra 300 ms of pumping lets late dialogs and timers run before the timer
                // stops.
                Pump(300);
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return seen;
        }

        /// <summary>
        /// Walks the controls depth-first, yielding a parent's text before its children's.
        /// </summary>
        public static IEnumerable<string> AllTexts(Control c)
        {
            foreach (Control x in c.Controls)
            {
                if (!string.IsNullOrEmpty(x.Text))
                {
                    yield return x.Text;
                }
                foreach (string t in AllTexts(x))
                {
                    yield return t;
                }
            }
        }

        /// <summary>
        /// Finds every control of type T at any depth, including ones nested in containers.
        /// </summary>
        public static IEnumerable<T> Controls<T>(Control c) where T : Control
        {
            foreach (Control x in c.Controls)
            {
                if (x is T)
                {
                    yield return (T)x;
                }
                foreach (T t in Controls<T>(x))
                {
                    yield return t;
                }
            }
        }

        /// <summary>执行 action，按 answer 回答其间的模态框，返回消息框的正文（Mono 的消息框把正文存在 msgbox_text）或其他窗口的标题</summary>
        public static List<string> Messages(Action action, string answer = "Yes")
        {
            var texts = new List<string>();
            WithDialogs(action, f =>
            {
                // Only the platform's message box has msgbox_text; other forms fall back to their
                // caption. Returning false still lets WithDialogs answer them.
                FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                texts.Add(text != null ? (string)text.GetValue(f) : f.Text);
                return false;
            }, answer);
            return texts;
        }

        /// <summary>处理消息直到条件成立或超过 ms 毫秒</summary>
        public static bool Until(Func<bool> condition, int ms)
        {
            var sw = Stopwatch.StartNew();
            // The condition is checked before each 20 ms pump, so a true result returns at once.
            // The time limit is checked only after a false result.
            while (!condition())
            {
                if (sw.ElapsedMilliseconds > ms)
                {
                    return false;
                }
                Pump(20);
            }
            return true;
        }

        /// <summary>处理消息约 ms 毫秒</summary>
        public static void Pump(int ms)
        {
            var sw = Stopwatch.StartNew();
            // Runs at least once even for ms = 0, sleeping in 10 ms steps, so the real time can
            // slightly exceed ms.
            do
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            while (sw.ElapsedMilliseconds < ms);
        }

        /// <summary>像用户一样在控件的 p 点按下、松开鼠标（clicks = 2 为双击）</summary>
        public static void Click(Control c, Point p, MouseButtons button = MouseButtons.Left, int clicks = 1)
        {
            var e = new MouseEventArgs(button, 1, p.X, p.Y, 0);
            // Each click raises mouse-down, mouse-up, click and mouse-click. Two clicks add the
            // double-click events after both, followed by 50 ms of pumping.
            for (int i = 0; i < clicks; i++)
            {
                Call(c, "OnMouseDown", e);
                Call(c, "OnMouseUp", e);
                Call(c, "OnClick", e);
                Call(c, "OnMouseClick", e);
            }
            if (clicks == 2)
            {
                Call(c, "OnDoubleClick", e);
                Call(c, "OnMouseDoubleClick", e);
            }
            Pump(50);
        }

        public static T Field<T>(object o, string name)
        {
            // The field is looked up on the runtime type. A name that is not found makes GetField
            // return null, so the call throws NullReferenceException.
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).GetValue(o);
        }

        public static object Call(object o, string name, params object[] args)
        {
            // Walks up the base types so that protected methods declared on Control, such as
            // OnClick, are found. A method matches by name, argument count and each non-null
            // argument fitting its parameter type.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length
                        && x.GetParameters().Select((p, i) => args[i] == null || p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok));
                if (m != null)
                {
                    try
                    {
                        return m.Invoke(o, args);
                    }
                    catch (TargetInvocationException ex)
                    {
                        // Rethrows the invoked method's own exception so that assertions report it
                        // instead of the reflection wrapper.
                        throw ex.InnerException;
                    }
                }
            }
            throw new MissingMethodException(o.GetType().Name, name);
        }
    }
}
