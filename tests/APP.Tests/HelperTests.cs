/*
 * Tests the helper layer against the local test portal, temp folders and the registry. Covered are
 * the update list and file download, settings XML and text encryption, zip and WinRAR extraction,
 * the saved database path, the autorun entry and temp-file cleanup, error logging, and the
 * category and parameter lookups. Each test instance gets its own temp folder. The static sysXML
 * settings and the HKLM keys the tests touch are shared across tests, so Dispose puts them back
 * and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using NorlaLin;
using NorlaLin.PublicTools;
using Xunit;

namespace APP.Tests
{
    /// <summary>更新列表、下载、解压、注册表、清理、日志、XML 设置与加密</summary>
    public class HelperTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets a fresh folder; Dispose
        /// deletes it recursively.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "norlalin-helper-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// UnRAR looks up WinRAR here, and the UnRAR tests write this key themselves.
        /// </summary>
        private const string AppPaths = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\WinRAR.exe";

        public HelperTests()
        {
            TestEnv.Reset();
            Directory.CreateDirectory(dir);
        }

        /// <summary>
        /// sysXML is static, so without this reset a later test would inherit this test's AppPath,
        /// key and update list.
        /// </summary>
        public void Dispose()
        {
            sysXML.AppPath = sysXML.strkey = "";
            sysXML.INIfile = "Update.ris";
            sysXML.AppUdateList.Clear();
            // Passing false makes the delete a no-op when a test never created the key.
            Registry.LocalMachine.DeleteSubKeyTree(AppPaths, false);
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\crcost", false);
            Directory.Delete(dir, true);
        }

        /// <summary>internal 类 Update 的静态方法</summary>
        private static bool GetUpdateList(params object[] args)
        {
            // Update is internal, so it is reached by reflection through an assembly type that is
            // visible here.
            Type t = typeof(Common).Assembly.GetType("NorlaLin.Update");
            // The overload is chosen only by argument count: two arguments pick the HTTP form and
            // four pick the FTP form. If no method matches, First throws.
            return (bool)t.GetMethods().First(m => m.GetParameters().Length == args.Length).Invoke(null, args);
        }

        /// <summary>在 dir 下建 zip，entries 为“名称=内容”</summary>
        private string Zip(string name, params string[] entries)
        {
            string path = Path.Combine(dir, name);
            // Disposing the zip stream writes the archive's directory before the path is returned.
            using (var zip = new ZipOutputStream(File.Create(path)))
            {
                foreach (string e in entries)
                {
                    // An entry without '=' such as "sub/" gets empty content, and its trailing
                    // slash makes it a directory entry. Content is cut at any second '='.
                    string[] kv = e.Split('=');
                    zip.PutNextEntry(new ZipEntry(kv[0]));
                    byte[] b = System.Text.Encoding.UTF8.GetBytes(kv.Length > 1 ? kv[1] : "");
                    zip.Write(b, 0, b.Length);
                }
            }
            return path;
        }

        [Fact]
        public void Update_list_comes_over_http_and_its_file_downloads()
        {
            sysXML.AppPath = dir;
            sysXML.ScriptURLPrim = TestEnv.Portal + "/update";
            // The URL is written by Create, then cleared and read back, so the list URL used below
            // really comes from the saved file.
            sysXML.Create();
            sysXML.ScriptURLPrim = "";
            sysXML.Read();
            // The null first argument goes into the params array, so this is the two-argument HTTP
            // overload.
            Assert.True(GetUpdateList(null, sysXML.ScriptURLPrim + "/LiveUpdate.xml"));
            // ReadUpXML fills AppUdateList from the downloaded file and also sets RunFile and
            // Strupurl, which the next lines use.
            sysXML.ReadUpXML("LiveUpdate.xml");
            UpdateList f = Assert.Single(sysXML.AppUdateList);
            Assert.Equal(new[] { "APP.exe", "1.0.1.0", "APP.exe" }, new[] { f.Name, f.Version, sysXML.RunFile });
            using (var form = new frmCost_Apps())
            {
                Assert.True(form.DownloadFile(sysXML.Strupurl + "/" + f.RemotePath, Path.Combine(dir, f.LocolPath)));
            }
            // The byte count on disk must equal the size declared in the update list.
            Assert.Equal(f.Size, new FileInfo(Path.Combine(dir, f.LocolPath)).Length);
        }

        /// <summary>取不到时只返回 false：HTTP 404、连不上、FTP 被拒、下载失败</summary>
        [Fact]
        public void Update_list_and_download_fail_softly()
        {
            sysXML.AppPath = dir;
            Assert.False(GetUpdateList(null, TestEnv.Portal + "/update/nosuch.xml"));
            // Port 1 on loopback is used so that the connection is refused.
            Assert.False(GetUpdateList(null, "http://127.0.0.1:1/LiveUpdate.xml"));
            // Four arguments select the FTP overload, here with an empty path.
            Assert.False(GetUpdateList(null, "u", "p", "127.0.0.1", ""));
            var form = new frmCost_Apps();
            Assert.False(form.DownloadFile(TestEnv.Portal + "/download/nosuch.zip", Path.Combine(dir, "x.zip")));
            form.Dispose();
            // No failed fetch may leave a partial LiveUpdate.xml in AppPath.
            Assert.False(File.Exists(Path.Combine(dir, "LiveUpdate.xml")));
        }

        /// <summary>Create 写、Read 读回；EncryptText 加密的密码 DecryptText 还原，密钥错时不还原</summary>
        [Fact]
        public void Settings_xml_and_encrypted_text_round_trip()
        {
            sysXML.AppPath = dir;
            // The key is exactly eight characters; shorter keys make EncryptText return null.
            sysXML.strkey = "k1234567";
            sysXML.FTPhost = "ftp.example";
            sysXML.FTPPwd = sysXML.EncryptText("口令 pwd");
            sysXML.Create();
            // Both fields are cleared so that the asserts only pass if Read restores them from the
            // file.
            sysXML.FTPhost = sysXML.FTPPwd = "";
            sysXML.Read();
            Assert.Equal("ftp.example", sysXML.FTPhost);
            Assert.Equal("口令 pwd", sysXML.DecryptText(sysXML.FTPPwd));
            // With a short key, whatever DecryptText gives back must not contain the plaintext.
            sysXML.strkey = "short";
            Assert.DoesNotContain("口令", sysXML.DecryptText(sysXML.FTPPwd));
        }

        /// <summary>密钥不足八位（默认的空密钥）或密文不是 Base64 时，加密、解密返回 null，不把异常消息当结果</summary>
        [Fact]
        public void Encrypt_and_decrypt_give_null_when_they_fail()
        {
            sysXML.strkey = "";
            Assert.Null(sysXML.EncryptText("口令"));
            sysXML.strkey = "k1234567";
            Assert.Null(sysXML.DecryptText("不是密文"));
        }

        /// <summary>UnZip：解出文件与目录并显示进度，跳出目标目录的条目不解；压缩包不存在或损坏时为 false</summary>
        [Fact]
        public void UnZip_extracts_with_progress_and_keeps_inside_the_folder()
        {
            // One character plus 200 GUIDs of 32 hex characters gives 6401 characters, so the
            // entry is large enough to move the progress bar.
            string text = "甲" + string.Concat(Enumerable.Range(0, 200).Select(i => Guid.NewGuid().ToString("N")));
            string zip = Zip("a.zip", "sub/", "sub/a.txt=" + text, "b.txt=乙", "../evil.txt=x");
            // The bar starts hidden, so Visible afterwards proves UnZip showed it.
            var prog = new ProgressBar { Visible = false };
            var label = new Label();
            Assert.True(Common.UnZip(zip, Path.Combine(dir, "out"), "", prog, label));
            Assert.Equal(text, File.ReadAllText(Path.Combine(dir, "out", "sub", "a.txt")));
            Assert.Equal("乙", File.ReadAllText(Path.Combine(dir, "out", "b.txt")));
            Assert.False(File.Exists(Path.Combine(dir, "evil.txt")));
            Assert.True(prog.Visible && prog.Value > 0);
            Assert.EndsWith("%", label.Text);
            // The file starts with the zip local-header signature but has nothing valid after it.
            File.WriteAllText(Path.Combine(dir, "bad.zip"), "PK\u0003\u0004 not a zip");
            Assert.False(Common.UnZip(Path.Combine(dir, "bad.zip"), Path.Combine(dir, "out"), "", prog, label));
            Assert.False(Common.UnZip(Path.Combine(dir, "nosuch.zip"), Path.Combine(dir, "out"), "", prog, label));
        }

        /// <summary>UnZip：没有目录条目的子目录照样建出</summary>
        [Fact]
        public void UnZip_creates_folders_that_have_no_entry_of_their_own()
        {
            // There is only a file entry, so UnZip must create x and x/y itself.
            string zip = Zip("d.zip", "x/y/d.txt=丁");
            Assert.True(Common.UnZip(zip, Path.Combine(dir, "out"), "", new ProgressBar(), new Label()));
            Assert.Equal("丁", File.ReadAllText(Path.Combine(dir, "out", "x", "y", "d.txt")));
        }

        /// <summary>UnRAR 从注册表 App Paths 找 WinRAR 并让它解压；未登记时把异常抛给调用者</summary>
        [Fact]
        public void UnRAR_runs_the_registered_WinRAR()
        {
            // The archive is really a zip; only the name and the registered program matter here.
            string archive = Zip("c.rar", "c.txt=丙");
            // With no App Paths entry, the exception reaches the caller.
            Assert.ThrowsAny<Exception>(() => Common.UnRAR(archive, Path.Combine(dir, "rar"), "c.rar"));
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(AppPaths))
            {
                // The default value holds a quoted path followed by "%1", so UnRAR has to pull out
                // just the executable.
                k.SetValue("", "\"" + Path.Combine(TestEnv.Repo, "stubs", "bin", "WinRAR.exe") + "\" \"%1\"");
            }
            Assert.True(Common.UnRAR(archive, Path.Combine(dir, "rar"), "c.rar"));
            Assert.Equal("丙", File.ReadAllText(Path.Combine(dir, "rar", "c.txt")));
            // The recorded command line is the extract verb, the archive, the target and -y, in
            // that order.
            Assert.Contains("WinRAR.exe x " + archive + " " + Path.Combine(dir, "rar") + " -y", TestEnv.Calls());
        }

        /// <summary>UnRAR：App Paths 的值是不带引号的 WinRAR 路径时也能用；带空格的压缩包与目标目录各自整体交给 WinRAR</summary>
        [Fact]
        public void UnRAR_takes_a_plain_registered_path_and_paths_with_spaces()
        {
            // Both the archive name and the target folder contain spaces, so each must reach
            // WinRAR as one argument.
            string archive = Zip("e f.rar", "e.txt=戊");
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(AppPaths))
            {
                k.SetValue("", Path.Combine(TestEnv.Repo, "stubs", "bin", "WinRAR.exe"));
            }
            Assert.True(Common.UnRAR(archive, Path.Combine(dir, "r a r"), "e f.rar"));
            Assert.Equal("戊", File.ReadAllText(Path.Combine(dir, "r a r", "e.txt")));
        }

        /// <summary>m_mthRegistryOperate：无 crcost 键时建键存 strPath；有键用其 dbpath；键无 dbpath 时提示并用 strPath</summary>
        [Theory]
        [InlineData(null, "/d/new.db")]
        [InlineData("/d/old.db", "/d/old.db")]
        [InlineData("", "/d/new.db")]
        public void RegistryOperate_keeps_the_stored_path(string stored, string expected)
        {
            // A null stored value means no crcost key is created; a using over null is allowed. An
            // empty string creates the key but sets no dbpath.
            using (RegistryKey k = stored == null ? null : Registry.LocalMachine.CreateSubKey(@"SOFTWARE\crcost"))
            {
                if (stored != "")
                {
                    k?.SetValue("dbpath", stored);
                }
            }
            string path = null;
            var seen = DataTests.Dialogs(() => NormalFunction.m_mthRegistryOperate("/d/new.db", out path, null));
            Assert.Equal(expected, path);
            Assert.Equal(stored == "" ? 1 : 0, seen.Count);
            // A missing value is read as "". For null the key is created holding the new path, and
            // for "" the key stays without dbpath.
            Assert.Equal(stored ?? "/d/new.db", Registry.LocalMachine.OpenSubKey(@"SOFTWARE\crcost").GetValue("dbpath") ?? "");
        }

        /// <summary>SetAutoRun 写/删 Run 项 APP.exe（换掉别处的）；CleanTempFiles 交给 cmd.exe</summary>
        [Fact]
        public void SetAutoRun_writes_the_Run_entry_and_CleanTempFiles_calls_cmd()
        {
            const string run = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(run))
            {
                // The existing entry points somewhere else, so SetAutoRun must replace it with the
                // startup folder's copy.
                k.SetValue("APP.exe", @"C:\old\APP.exe auto");
            }
            using (var form = new frmCost_Apps())
            {
                form.SetAutoRun("", true);
                Assert.Equal(Application.StartupPath + "\\APP.exe auto", Registry.LocalMachine.OpenSubKey(run).GetValue("APP.exe"));
                form.SetAutoRun("", false);
                Assert.Null(Registry.LocalMachine.OpenSubKey(run).GetValue("APP.exe"));
            }
            frmCost_Apps.CleanTempFiles();
            const string call = "cmd.exe /c RunDll32.exe InetCpl.cpl,ClearMyTracksByProcess 8";
            // CleanTempFiles returns before the command is recorded, so this polls for up to 100
            // rounds of Ui.Pump(50).
            for (int i = 0; i < 100 && !TestEnv.Calls().Contains(call); i++)
            {
                Ui.Pump(50);
            }
            Assert.Contains(call, TestEnv.Calls());
        }

        /// <summary>LogText 经 log4net 写程序旁的 Logerror.txt：LogError 连内层异常并弹框；LogDetailError 记下后再抛</summary>
        [Fact]
        public void LogError_writes_Logerror_txt_beside_the_exe()
        {
            // The log is checked beside the program in TestEnv.Dir, not in the test folder.
            string file = Path.Combine(TestEnv.Dir, "Logerror.txt");
            // A unique mark lets the asserts find this run's lines in a log that other runs may
            // share.
            string mark = Guid.NewGuid().ToString("N");
            var ex = new InvalidOperationException("外层" + mark, new IOException("内层" + mark));
            var seen = DataTests.Dialogs(() => new LogText().LogError(ex));
            Assert.Contains(seen, s => s.StartsWith("出现错误，已记录在Logerror.txt|外层" + mark) && s.Contains("内层" + mark));
            var again = new InvalidOperationException("再抛" + mark);
            // Assert.Same proves that the same exception instance is rethrown, not wrapped.
            Assert.Same(again, Assert.Throws<InvalidOperationException>(() => new LogText().LogDetailError(again, true)));
            string log = File.ReadAllText(file);
            Assert.Contains("[ERROR] 外层" + mark, log);
            Assert.Contains("内层" + mark, log);
            Assert.Contains("[ERROR] 再抛" + mark, log);
        }

        /// <summary>类别编号与名称互为反查；未知的编号为 ""，未知的名称为 -1</summary>
        [Fact]
        public void LbName_and_LbNum_are_inverse()
        {
            var names = Enumerable.Range(0, 11).Select(Common.getLbName).ToList();
            // Codes 0 to 10 must give 11 distinct, non-empty names.
            Assert.Equal(11, names.Distinct().Count(n => n != ""));
            Assert.Equal(Enumerable.Range(0, 11), names.Select(Common.getLbNum));
            Assert.Equal("", Common.getLbName(11));
            Assert.Equal(-1, Common.getLbNum("其它"));
        }

        /// <summary>参数值：不分大小写、结果小写；末参数取到结尾；没有为 ""；不把 rgf 当 gf</summary>
        [Theory]
        [InlineData(";A=1;B=Xy;", "b", ";", "xy")]
        [InlineData("a=1|b=2", "B", "|", "2")]
        [InlineData("a=1|b=2", "c", "|", "")]
        [InlineData("rgf=100|gf=5", "gf", "|", "5")]
        public void ParamValue_is_read_by_name(string value, string param, string split, string expected)
        {
            Assert.Equal(expected, Common.m_strGetParamValue(value, param, split));
        }
    }
}
