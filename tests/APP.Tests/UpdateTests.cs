/*
 * Tests the update check that frmCost_Apps runs when shown, together with its helpers for version
 * comparison, reading the update list and fetching it. Prepare resets the environment, removes any
 * saved LiveUpdate.xml and updater, copies in the stub update.exe if asked, and rewrites
 * Update.ris to point at the given address. The form is then shown under Ui.WithDialogs, which
 * returns the dialogs that appeared, and pumped long enough for the check to finish. CleanUp
 * disposes the prompt window and the form, and restores the shipped Update.ris, since every test
 * here changes files beside the program. Private helpers are called by name through Ui.Call or
 * reflection, and sysXML's static state is cleared after use.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using NorlaLin;
using Xunit;

namespace APP.Tests
{
    public class UpdateTests
    {
        /// <summary>
        /// These paths sit beside the program under test and are shared by every test, so each test
        /// must put them back.
        /// </summary>
        private static readonly string Ris = Path.Combine(TestEnv.Dir, "Update.ris");
        private static readonly string UpdateExe = Path.Combine(TestEnv.Dir, "update.exe");
        private static readonly string UpXml = Path.Combine(TestEnv.Dir, "LiveUpdate.xml");

        /// <summary>准备更新检查：update.exe 替代程序放不放到程序旁，Update.ris 的更新地址指向 url</summary>
        private static void Prepare(bool updater, string url)
        {
            TestEnv.Reset();
            File.Delete(UpXml);
            File.Delete(UpdateExe);
            if (updater)
            {
                File.Copy(Path.Combine(TestEnv.Repo, "stubs", "update", "update.exe"), UpdateExe);
            }
            // Only the address that appears in the shipped Update.ris is replaced; if that text is
            // missing, the file is written unchanged.
            File.WriteAllText(Ris, File.ReadAllText(Path.Combine(TestEnv.Repo, "src", "runtime", "Update.ris"))
                .Replace("http://127.0.0.1:18080/update", url));
        }

        private static void CleanUp(frmCost_Apps form)
        {
            // The update prompt is a separate form held in a field, so it is disposed on its own
            // to leave no window open.
            Ui.Field<FormSj>(form, "push").Dispose();
            form.Dispose();
            File.Delete(UpdateExe);
            File.Delete(UpXml);
            // The overwrite flag restores the shipped Update.ris over the one that Prepare
            // rewrote.
            File.Copy(Path.Combine(TestEnv.Repo, "src", "runtime", "Update.ris"), Ris, true);
        }

        private static int UpdateRequests()
        {
            // The count runs under the log's lock so it does not race with entries being added.
            lock (TestEnv.PortalLog)
            {
                return TestEnv.PortalLog.Count(l => l != null && l.Contains("/update/LiveUpdate.xml"));
            }
        }

        /// <summary>服务器上的版本比本地 APP.exe 新时，右下角显示升级提示，点“升级”启动 update.exe</summary>
        [Fact]
        public void Newer_version_on_server_shows_FormSj_at_bottom_right_and_upgrade_starts_updater()
        {
            Prepare(true, TestEnv.Portal + "/update");
            var form = new frmCost_Apps();
            Ui.WithDialogs(() => { form.Show(); Ui.Pump(1500); });
            try
            {
                FormSj push = Ui.Field<FormSj>(form, "push");
                Assert.True(push.Visible);
                Assert.Contains("发现新版本：1.0.1.0", Ui.AllTexts(push));
                var screen = Screen.GetBounds(form);
                // The expected position is the bottom-right of the form's screen, 30 pixels above
                // the bottom edge; for example, a 1920×1080 screen and a 300×150 prompt give
                // (1620, 900).
                Assert.Equal(new System.Drawing.Point(screen.Width - push.Width, screen.Height - push.Height - 30), push.Location);
                Ui.Field<Button>(push, "btnSj").PerformClick();
                var sw = Stopwatch.StartNew();
                // The loop polls every 50 ms for up to 5 seconds until the stub updater has
                // recorded its start.
                while (!TestEnv.Calls().Any(c => c.StartsWith("update.exe")) && sw.ElapsedMilliseconds < 5000)
                {
                    Ui.Pump(50);
                }
                Assert.Contains(TestEnv.Calls(), c => c.StartsWith("update.exe"));
                Assert.False(push.Visible);
            }
            finally
            {
                CleanUp(form);
            }
        }

        /// <summary>没有更新、没有 update.exe、更新服务器不通：都不弹窗也不报错（只有登录框）</summary>
        [Theory]
        [InlineData("same version")]
        [InlineData("no update.exe")]
        [InlineData("server down")]
        public void No_window_and_no_error_without_a_newer_version(string kind)
        {
            // The port one above the portal's is either served by the local listener below or left
            // with nothing listening for the server-down case.
            int port = TestEnv.Port + 1;
            // For same version, the updater is present and the list comes from the local listener.
            // For no update.exe, there is no updater and the address is the portal's. For server
            // down, the updater is present and the address points at an unused port.
            Prepare(kind != "no update.exe", kind == "no update.exe" ? TestEnv.Portal + "/update" : "http://127.0.0.1:" + port + "/up");
            var server = new HttpListener();
            int served = 0;
            if (kind == "same version")
            {
                string version = FileVersionInfo.GetVersionInfo(Path.Combine(TestEnv.Dir, "APP.exe")).FileVersion;
                // The served list gives APP.exe exactly the local file version, so there is
                // nothing newer to offer.
                byte[] xml = Encoding.UTF8.GetBytes("<Application Company=\"c\" Upurl=\"u\" Date=\"d\"><File Desc=\"d\" Name=\"APP.exe\" RemotePath=\"APP.exe\""
                    + " LocolPath=\"APP.exe\" Version=\"" + version + "\" Size=\"1\" /><Run RunFile=\"APP.exe\" /></Application>");
                server.Prefixes.Add("http://127.0.0.1:" + port + "/");
                server.Start();
                // The background thread answers every request with the same list until
                // server.Close makes GetContext throw; that exception ends the loop and is
                // swallowed.
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            HttpListenerContext c = server.GetContext();
                            // Interlocked is used because served is read later on the test thread.
                            Interlocked.Increment(ref served);
                            c.Response.OutputStream.Write(xml, 0, xml.Length);
                            c.Response.Close();
                        }
                    }
                    catch
                    {
                    }
                }) { IsBackground = true }.Start();
            }
            // The portal's count of update requests is taken first; an unchanged count in the no
            // update.exe case shows the list was never fetched without an updater.
            int before = UpdateRequests();
            var form = new frmCost_Apps();
            var seen = Ui.WithDialogs(() => { form.Show(); Ui.Pump(1500); });
            try
            {
                Assert.False(Ui.Field<FormSj>(form, "push").Visible);
                // Only the login dialog may appear, so no error box was raised.
                Assert.Single(seen);
                Assert.Contains("用户名", seen[0]);
                // Only the same-version case reaches the listener, and only there is the fetched
                // list saved to LiveUpdate.xml.
                Assert.Equal(kind == "same version" ? 1 : 0, served);
                Assert.Equal(kind == "same version", File.Exists(UpXml));
                Assert.Equal(before, UpdateRequests());
            }
            finally
            {
                server.Close();
                CleanUp(form);
            }
        }

        /// <summary>版本比较：逐段按数字比较，“(”后的说明不计</summary>
        [Theory]
        [InlineData("1.0.1.0", "1.0.0.0", true)]
        [InlineData("1.0.0.0", "1.0.0.0", false)]
        [InlineData("1.0.0.9", "1.0.1.0", false)]
        [InlineData("1.10.0.0", "1.9.0.0", true)]
        [InlineData("2.0.0.0(正式版)", "1.9.9.9", true)]
        [InlineData("1.0.0.0", "1.0.0.0(旧)", false)]
        public void CheckVersion_compares_each_part_as_number(string server, string local, bool newer)
        {
            var form = new frmCost_Apps();
            try
            {
                Assert.Equal(newer, Ui.Call(form, "CheckVersion", server, local));
            }
            finally
            {
                form.Dispose();
            }
        }

        /// <summary>文件版本“1, 2, 3, 4”改成“1.2.3.4”，已是点分的不变</summary>
        [Theory]
        [InlineData("1, 2, 3, 4", "1.2.3.4")]
        [InlineData("1.0.0.0", "1.0.0.0")]
        public void VersionModify_turns_commas_into_dots(string fileVersion, string expected)
        {
            var form = new frmCost_Apps();
            try
            {
                Assert.Equal(expected, Ui.Call(form, "VersionModify", fileVersion));
            }
            finally
            {
                form.Dispose();
            }
        }

        /// <summary>ReadUpXML：读公司、升级路径、日期、文件列表（没有本地路径时用远程路径，大小去掉千分位）与完成后运行的文件；
        /// 再读一次时列表是这次读到的（每次检查更新都会读，旧的项不能留下）</summary>
        [Fact]
        public void ReadUpXML_reads_application_files_and_run_file()
        {
            string file = Path.Combine(TestEnv.Dir, "temp", "ReadUp.xml");
            File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"utf-8\"?><Application Company=\" 公司 \" Upurl=\"http://u/up\" Date=\"2024-05-10\">"
                + "<File Desc=\"主程序\" Name=\"APP.exe\" RemotePath=\"APP.exe\" LocolPath=\"\" Version=\"1.0.1.0\" Size=\"1,024\" />"
                + "<File Desc=\"库\" Name=\"a.dll\" RemotePath=\"lib/a.dll\" LocolPath=\"a.dll\" Version=\"2.0.0.0\" Size=\"7\" />"
                + "<Run RunFile=\"APP.exe\" /></Application>");
            // sysXML keeps static state, so the list is cleared in finally to avoid leaking
            // entries into other tests.
            sysXML.AppPath = TestEnv.Dir;
            try
            {
                sysXML.ReadUpXML(file);
                // The file is read twice so that appended entries would show up as four items
                // instead of the expected two.
                sysXML.ReadUpXML(file);
                Assert.Equal(new[] { "公司", "http://u/up", "2024-05-10", "APP.exe" }, new[] { sysXML.Company, sysXML.Strupurl, sysXML.Strupdate, sysXML.RunFile });
                // The first file has an empty LocolPath, so its RemotePath is used, and Size
                // "1,024" becomes 1024; the company " 公司 " is trimmed.
                Assert.Equal(new[] { "APP.exe|APP.exe|1.0.1.0|1024", "lib/a.dll|a.dll|2.0.0.0|7" },
                    sysXML.AppUdateList.Select(u => u.RemotePath + "|" + u.LocolPath + "|" + u.Version + "|" + u.Size));
            }
            finally
            {
                sysXML.AppUdateList.Clear();
                File.Delete(file);
            }
        }

        /// <summary>GetUpdateList：取到更新列表时存为 LiveUpdate.xml；服务器不通、找不到、返回的不是 XML 时返回 false、不留文件。
        /// 每次都释放连接：连取三次结果不变（不释放时，同一主机的两个连接占满后第三次超时）</summary>
        [Theory]
        [InlineData("/update/LiveUpdate.xml", true)]
        [InlineData("closed port", false)]
        [InlineData("/update/none.xml", false)]
        [InlineData("/extend/userWAction!getMyTask.action?userId=zhangsan", false)]
        public void GetUpdateList_saves_the_list_or_fails_quietly_and_frees_the_connection(string where, bool ok)
        {
            TestEnv.Reset();
            File.Delete(UpXml);
            sysXML.AppPath = TestEnv.Dir;
            string url = where == "closed port" ? "http://127.0.0.1:" + (TestEnv.Port + 1) + "/up/LiveUpdate.xml" : TestEnv.Portal + where;
            // The internal Update type is looked up in the application assembly, and the overload
            // taking a WebClient by reference plus an address is selected.
            var get = typeof(frmCost_Apps).Assembly.GetType("NorlaLin.Update").GetMethod("GetUpdateList", new[] { typeof(WebClient).MakeByRefType(), typeof(string) });
            for (int i = 0; i < 3; i++)
            {
                // A null WebClient is passed by reference, and three calls in a row must give the
                // same result.
                Assert.Equal(ok, get.Invoke(null, new object[] { null, url }));
            }
            // The list file is left behind only when the fetch succeeded.
            Assert.Equal(ok, File.Exists(UpXml));
            File.Delete(UpXml);
        }
    }
}
