/*
 * xUnit tests cover the download center: the UCdownload list built from the portal JSON in
 * Common.dowData, and UCList rows whose single button downloads, installs, upgrades or deletes.
 * They also cover version comparison, group expansion, archive extraction in Common.UnZip and the
 * compatibility registry value. Most tests host a UCdownload in a plain form through Host, get its
 * rows with Rows, and click buttons while Ui.Messages gathers the message boxes. Results are
 * checked through files under TestEnv.Dir, cost_app_set rows read with TestEnv.Sql and programs
 * recorded by TestEnv.Calls. Clean removes an app's software folder and icon so each install
 * starts from nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using NorlaLin;
using Xunit;

namespace APP.Tests
{
    /// <summary>下载中心（UCdownload 列表、UCList 下载/安装/删除/升级、Common.UnZip）</summary>
    public class DownloadTests
    {
        /// <summary>未登录时点“下载中心”只出提示；登录后列表来自门户，下载 A100 解压安装、写磁贴行，桌面双击磁贴启动它，再删除</summary>
        [Fact]
        public void Download_center_installs_app_whose_tile_starts_it_then_deletes_it()
        {
            TestEnv.Reset();
            Clean("A100");
            var form = new frmCost_Apps();
            // No dialog handler is given, so the startup login is not completed and the download
            // center first shows only tooltips.
            Ui.WithDialogs(() => { form.Show(); Ui.Pump(1500); });   // 启动时的登录框：取消
            try
            {
                Desk.ClickItem(form, "down");
                // ucd stays null while signed out; TipText reads both tooltip texts from the
                // visible tooltip window.
                Assert.Null(Ui.Field<UCdownload>(form, "ucd"));
                Assert.Equal("请先登录", TipText(form, "c1SuperTooltip1"));
                Assert.Equal("点击此处登录", TipText(form, "c1SuperTooltip2"));

                // 点标题“登录”，在登录框里登录；导航条仍停在“下载中心”，登录后打开下载页
                var at = new MouseEventArgs(MouseButtons.Left, 1, 105, 8, 0);
                Ui.Call(form, "OnMouseDown", at);
                // The login dialog opens on the move that follows the press at (105, 8), so the
                // dialog handler is attached to the move call.
                Ui.WithDialogs(() => Ui.Call(form, "OnMouseMove", at), f => Sign.Fill(f, "zhangsan", "zs123456"));
                var ucd = Ui.Field<UCdownload>(form, "ucd");
                Assert.NotNull(ucd);
                var rows = Rows(ucd);
                Assert.Equal(new[] { "造价计算", "材料询价", "定额计价套件", "华东地区定额库", "图纸查看器" }, rows.Select(r => r.label1.Text));
                // Rows keep the portal order; the fourth row's panel starts hidden while the
                // others are visible.
                Assert.Equal(new[] { true, true, true, false, true }, rows.Select(r => r.Parent.Visible));
                Assert.Equal("版本：V2.1.0.0", rows[0].label3.Text);
                Assert.NotNull(rows[0].pictureBox1.BackgroundImage);

                UCList a100 = rows[0];
                var shown = new List<string>();
                // label2's text is captured on every change, because the progress passes through
                // '100%' before the row settles.
                a100.label2.TextChanged += (s, e) => shown.Add(a100.label2.Text);
                // A successful install shows no message box. Afterwards the button reads delete,
                // the zip is gone, and the tile row carries this machine's disk id.
                var seen = Ui.Messages(() => Ui.Click(a100.button1, new Point(5, 5)));
                Assert.Empty(seen);
                Assert.Contains("100%", shown);
                Assert.Equal("删除", a100.button1.Text);
                Assert.True(File.Exists(TestEnv.Dir + "/software/A100/A100.exe"));
                Assert.True(File.Exists(TestEnv.Dir + "/ico/A100.png"));
                Assert.False(File.Exists(TestEnv.Dir + "/software/A100.zip"));
                Assert.Equal("造价计算|/ico/A100.png|/software/A100/A100.exe|exe|2.1.0.0|" + Common.m_strHDid,
                    TestEnv.Sql("select mc||'|'||ico||'|'||path||'|'||sgexe||'|'||ver||'|'||harddiskid from cost_app_set where appid='A100'"));

                // 回到桌面：新磁贴出现，双击它（授权检查被拒只出提示）后启动安装的程序
                Desk.ClickItem(form, "desktop");
                var tiles = Ui.Field<DataTable>(form, "dtys");
                // The tile's index in dtys is also its index in allpl, so the new tile is found by
                // appid and not by a fixed position.
                int tile = tiles.Rows.Cast<DataRow>().ToList().FindIndex(r => r["appid"].ToString() == "A100");
                Assert.True(tile >= 0);
                // Dialogs such as the licence refusal are dismissed. The launch is then confirmed
                // through the recorded calls, and all calls are printed if it fails.
                Ui.WithDialogs(() => Ui.Click(Ui.Field<PictureBox[]>(form, "allpl")[tile], new Point(10, 10), clicks: 2));
                Assert.True(Ui.Until(() => TestEnv.Calls().Any(c => c.StartsWith("A100.exe")), 5000), string.Join("\n", TestEnv.Calls()));

                Desk.ClickItem(form, "down");
                // The deletion confirmation is the only message seen. The row is removed and the
                // button goes back to download.
                seen = Ui.Messages(() => Ui.Click(a100.button1, new Point(5, 5)));
                Assert.Equal(new[] { "是否要删除程序？" }, seen);
                Assert.Equal("下载", a100.button1.Text);
                Assert.Equal("0", TestEnv.Sql("select count(*) from cost_app_set where appid='A100'"));
            }
            finally
            {
                form.Dispose();
            }
        }

        /// <summary>门户版本与本地版本逐段比较，第一段不同者决定；“(”后忽略；本地缺的段算 0；相同或非数字时为 false</summary>
        [Theory]
        [InlineData("4.5.23.1024", "4.5.9.2000", true)]
        [InlineData("2.1.0.0(beta)", "2.0.9.9", true)]
        [InlineData("2.0.0.0", "2.1.0.0", false)]
        [InlineData("2.1.0.0", "2.1.0.0", false)]
        [InlineData("2.1.0.1", "2.1.0", true)]
        [InlineData("1.x", "1.0", false)]
        public void CheckVersion_is_true_only_for_a_newer_portal_version(string portal, string local, bool newer)
        {
            using (var ucd = new UCdownload())
            {
                Assert.Equal(newer, (bool)Ui.Call(ucd, "CheckVersion", portal, local));
            }
        }

        /// <summary>组头图标的 tag 为“下标|类型|appid|+”并显示展开图；点它子项显示、按 60 像素重排、图换成收起图，再点收回（组在前面或在第 5 位都一样）</summary>
        [Theory]
        [InlineData(0)]
        [InlineData(4)]
        public void Group_header_click_shows_and_hides_its_sub_items(int before)
        {
            TestEnv.Reset();
            // Creates 'before' plain items, then group G9 with two type-5 sub-items, then Z9. The
            // head therefore sits at index 'before', and its sub-rows at before+1 and before+2.
            var items = Enumerable.Range(0, before).Select(i => Item("P" + i, "1")).ToList();
            items.Add(Item("G9", "1"));
            items.Add(Item("G9-1", "5"));
            items.Add(Item("G9-2", "5"));
            items.Add(Item("Z9", "1"));
            using (var host = Host("[" + string.Join(",", items) + "]"))
            {
                var ucd = (UCdownload)host.Controls[0];
                var pics = Ui.Field<PictureBox[]>(ucd, "allpic");
                var rows = Ui.Field<Panel[]>(ucd, "allpl");
                PictureBox head = pics[before];
                // The head's tag has the form index|type|appid|+, while sub-item rows are tagged
                // type|appid.
                Assert.Equal(before + "|1|G9|+", head.Tag);
                Assert.True(SameImage(head.BackgroundImage, "ico/xzz.png"));
                Assert.Equal("5|G9-1", rows[before + 1].Tag);

                Ui.Click(head, new Point(5, 5));
                Assert.Equal(before + "|1|G9|-", head.Tag);
                Assert.True(SameImage(head.BackgroundImage, "ico/xzj.png"));
                // Once expanded, all before+4 rows are stacked in 60-pixel steps; with before=4
                // the tops run 0, 60, …, 420.
                Assert.Equal(Enumerable.Range(0, before + 4).Select(i => i * 60), rows.Select(r => r.Top));
                Assert.All(rows, r => Assert.True(r.Visible));

                Ui.Click(head, new Point(5, 5));
                Assert.Equal(before + "|1|G9|+", head.Tag);
                Assert.False(rows[before + 1].Visible || rows[before + 2].Visible);
                // Once collapsed, Z9 follows the head directly; with before=4 its top is 5*60 =
                // 300.
                Assert.Equal((before + 1) * 60, rows[before + 3].Top);
            }
        }

        /// <summary>UnZip 解出包内的文件与子目录，跳过解出后落在目标目录之外的项（含 ../ 的名字）</summary>
        [Fact]
        public void UnZip_extracts_into_the_folder_and_skips_entries_outside_it()
        {
            string work = Path.Combine(TestEnv.Dir, "temp", "unzip-test");
            // The work folder is deleted first so that files left by an earlier run cannot affect
            // the existence checks.
            if (Directory.Exists(work))
            {
                Directory.Delete(work, true);
            }
            Directory.CreateDirectory(work);
            string zip = Path.Combine(work, "p.zip");
            using (var z = new ZipOutputStream(File.Create(zip)))
            {
                // The entries are a root file, a directory entry ending in '/', a file inside it,
                // and two names that resolve outside out/: one directly and one through
                // lib/../../.
                foreach (string name in new[] { "Mainsoft.ini", "lib/", "lib/a.dat", "../escaped.txt", "lib/../../escaped2.txt" })
                {
                    z.PutNextEntry(new ZipEntry(name));
                    if (!name.EndsWith("/"))
                    {
                        // Each file holds 'x=' plus its own name, so the extracted text identifies
                        // which entry produced it.
                        byte[] b = System.Text.Encoding.UTF8.GetBytes("x=" + name);
                        z.Write(b, 0, b.Length);
                    }
                }
            }
            var prog = new ProgressBar();
            var label = new Label();
            Assert.True(Common.UnZip(zip, Path.Combine(work, "out"), "", prog, label));
            Assert.Equal("x=Mainsoft.ini", File.ReadAllText(Path.Combine(work, "out", "Mainsoft.ini")));
            Assert.Equal("x=lib/a.dat", File.ReadAllText(Path.Combine(work, "out", "lib", "a.dat")));
            // Both escaping names would resolve to work/, one level above out/, so their absence
            // is checked there.
            Assert.False(File.Exists(Path.Combine(work, "escaped.txt")));
            Assert.False(File.Exists(Path.Combine(work, "escaped2.txt")));
            Directory.Delete(work, true);
        }

        /// <summary>type 4 项不成行：每个都先删掉已有的 type 4 行再插入自己（只留最后一个），openType 非整数写 null，其后的行下标不留空</summary>
        [Fact]
        public void Skin_items_replace_the_type_4_row_and_leave_no_row_slot()
        {
            TestEnv.Reset();
            // An existing type-4 row is inserted first to show that the type-4 items replace it.
            Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex, "insert into cost_app_set (appid,mc,type,sortid) values('OLD4','旧公告',4,9)");
            // S1 and S2 are type 4 with openType 4 and x. They sit between A1 and B1, so the test
            // shows B1 still takes row index 1.
            string data = "[" + Item("A1", "1") + "," + Item("S1", "4", "\"openType\":\"4\",") + "," + Item("B1", "1") + "," + Item("S2", "4", "\"openType\":\"x\",") + "]";
            using (var host = Host(data))
            {
                var ucd = (UCdownload)host.Controls[0];
                // Only A1 and B1 become rows, tagged 0|1|A1 and 1|1|B1, even though B1 is the
                // third item.
                Assert.Equal(new[] { "0|1|A1", "1|1|B1" }, Ui.Field<PictureBox[]>(ucd, "allpic").Select(p => p.Tag.ToString()));
                Assert.Equal(2, Ui.Field<Panel[]>(ucd, "allpl").Length);
            }
            // Only S2 remains of type 4; its non-integer openType is stored as null, which ifnull
            // turns into an empty field.
            Assert.Equal("S2|S2 名称|11|", TestEnv.Sql("select group_concat(appid||'|'||mc||'|'||sortid||'|'||ifnull(openType,'')) from cost_app_set where type=4"));
        }

        /// <summary>门户版本更新时按钮为“升级”；升级重新下载解压，行的 ver 换成新版本，path 仍指向程序，磁贴照样能启动</summary>
        [Fact]
        public void Upgrade_replaces_files_and_version_and_keeps_the_path()
        {
            TestEnv.Reset();
            Clean("A100");
            Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex, "insert into cost_app_set (appid,mc,ico,path,sgexe,type,sortid,ver,pass,isweb,harddiskid) values('A100','造价计算','/ico/A100.png','/software/A100/A100.exe','exe','1',9,'2.0.0.0','0','1','" + Common.m_strHDid + "')");
            using (var host = Host("[" + Item("A100", "1", "\"appName\":\"造价计算\",\"dpath\":\"" + TestEnv.Portal + "/download/A100.zip\",", "2.1.0.0") + "]"))
            {
                UCList lst = Rows((UCdownload)host.Controls[0])[0];
                Assert.Equal("升级", lst.button1.Text);
                Assert.Empty(Ui.Messages(() => Ui.Click(lst.button1, new Point(5, 5))));
                Assert.Equal("删除", lst.button1.Text);
            }
            Assert.True(File.Exists(TestEnv.Dir + "/software/A100/A100.exe"));
            // ver takes the new version while path still points at A100.exe.
            Assert.Equal("2.1.0.0|/software/A100/A100.exe", TestEnv.Sql("select ver||'|'||path from cost_app_set where appid='A100'"));
        }

        /// <summary>第三方软件（type 3）下载到 temp/ 后直接运行，记一行 type 5，按钮变“删除”</summary>
        [Fact]
        public void Third_party_item_downloads_to_temp_and_runs()
        {
            TestEnv.Reset();
            // File.Delete does nothing when the file is absent, so the existence check below
            // reflects this run only.
            File.Delete(TestEnv.Dir + "/temp/T400.exe");
            using (var host = Host("[" + Item("T400", "3", "\"dpath\":\"" + TestEnv.Portal + "/download/T400.exe\",") + "]"))
            {
                UCList lst = Rows((UCdownload)host.Controls[0])[0];
                // fileType is .exe, which matches the extension of dpath and not the JSON fileType
                // of zip.
                Assert.Equal(".exe", lst.fileType);
                Assert.Empty(Ui.Messages(() => Ui.Click(lst.button1, new Point(5, 5))));
                Assert.Equal("删除", lst.button1.Text);
            }
            Assert.True(File.Exists(TestEnv.Dir + "/temp/T400.exe"));
            Assert.True(Ui.Until(() => TestEnv.Calls().Any(c => c.StartsWith("T400.exe")), 5000));
            // The stored row has type 5 and the item's default version 5.0.
            Assert.Equal("5|5.0", TestEnv.Sql("select type||'|'||ver from cost_app_set where appid='T400'"));
        }

        /// <summary>下载失败（门户不可达）：出代码里的提示，按钮回到可点的“下载”，进度条隐藏，不写行</summary>
        [Theory]
        [InlineData("1", ".zip", "下载失败，请联系管理员？")]
        [InlineData("3", ".exe", "下载不成功，请检查网络是否断开！")]
        public void Failed_download_shows_message_and_restores_button(string type, string ext, string message)
        {
            TestEnv.Reset();
            // Port 1 on the loopback address makes the download fail. Zip items and exe items
            // report different messages.
            using (var host = Host("[" + Item("F1", type, "\"dpath\":\"http://127.0.0.1:1/download/F1" + ext + "\",") + "]"))
            {
                UCList lst = Rows((UCdownload)host.Controls[0])[0];
                Assert.Equal(new[] { message }, Ui.Messages(() => Ui.Click(lst.button1, new Point(5, 5))));
                Assert.Equal("下载", lst.button1.Text);
                Assert.True(lst.button1.Enabled);
                Assert.False(lst.progressBar1.Visible);
            }
            Assert.Equal("0", TestEnv.Sql("select count(*) from cost_app_set where appid='F1'"));
        }

        /// <summary>子项（type 5）更新时主程序目录里的文件被占用：提示失败，下载的文件留着、不记行、按钮可再点；放开后再点就复制进去并记行</summary>
        [Fact]
        public void Sub_item_update_with_a_locked_file_keeps_the_download_and_can_be_retried()
        {
            TestEnv.Reset();
            Clean("G300");
            Clean("G300-1");
            Directory.CreateDirectory(TestEnv.Dir + "/software/G300");
            string target = TestEnv.Dir + "/software/G300/G300-1.dat";
            // An old copy is placed in the main program folder G300 for the update to overwrite.
            File.WriteAllText(target, "old");
            using (var host = Host("[" + Item("G300-1", "5", "\"dpath\":\"" + TestEnv.Portal + "/download/G300-1.zip\",") + "]"))
            {
                UCList lst = Rows((UCdownload)host.Controls[0])[0];
                // FileShare.None holds the target open exclusively during the first click, so
                // copying into it fails.
                using (new FileStream(target, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    Assert.Equal(new[] { "更新失败，请关闭正在运行的程序后重试！" }, Ui.Messages(() => Ui.Click(lst.button1, new Point(5, 5))));
                }
                Assert.True(lst.button1.Enabled);
                // The downloaded file is kept under software/G300-1 for a retry.
                Assert.True(File.Exists(TestEnv.Dir + "/software/G300-1/G300-1.dat"));
                Assert.Equal("0", TestEnv.Sql("select count(*) from cost_app_set where appid='G300-1'"));

                // With the lock released, the second click copies the file into G300, records the
                // row and removes software/G300-1.
                Assert.Empty(Ui.Messages(() => Ui.Click(lst.button1, new Point(5, 5))));
                Assert.Equal("删除", lst.button1.Text);
            }
            // The replaced content comes from the downloaded package.
            Assert.StartsWith("华东地区定额库", File.ReadAllText(target));
            Assert.False(Directory.Exists(TestEnv.Dir + "/software/G300-1"));
            Assert.Equal("1", TestEnv.Sql("select count(*) from cost_app_set where appid='G300-1'"));
            Clean("G300");
        }

        /// <summary>第三方软件是压缩包时解压到 temp/appid/，运行其中的 appid.exe</summary>
        [Fact]
        public void Third_party_archive_is_unpacked_and_the_exe_inside_runs()
        {
            TestEnv.Reset();
            // temp/A100 is removed first so that the program that runs is the one extracted in
            // this run.
            if (Directory.Exists(TestEnv.Dir + "/temp/A100"))
            {
                Directory.Delete(TestEnv.Dir + "/temp/A100", true);
            }
            using (var host = Host("[" + Item("A100", "3", "\"dpath\":\"" + TestEnv.Portal + "/download/A100.zip\",") + "]"))
            {
                UCList lst = Rows((UCdownload)host.Controls[0])[0];
                Assert.Empty(Ui.Messages(() => Ui.Click(lst.button1, new Point(5, 5))));
                Assert.Equal("删除", lst.button1.Text);
            }
            Assert.True(Ui.Until(() => TestEnv.Calls().Any(c => c.StartsWith("A100.exe")), 5000), string.Join("\n", TestEnv.Calls()));
            Directory.Delete(TestEnv.Dir + "/temp/A100", true);
        }

        /// <summary>安装中出错（type 5 的 appid 里没有“-”）：报出错误，按钮回到可点的“下载”</summary>
        [Fact]
        public void Error_during_install_is_reported_and_restores_button()
        {
            TestEnv.Reset();
            // X5 is type 5 but has no '-' in its appid, so installing it raises exactly one
            // reported error.
            using (var host = Host("[" + Item("X5", "5") + "]"))
            {
                UCList lst = Rows((UCdownload)host.Controls[0])[0];
                Assert.Single(Ui.Messages(() => Ui.Click(lst.button1, new Point(5, 5))));
                Assert.Equal("下载", lst.button1.Text);
                Assert.True(lst.button1.Enabled);
            }
        }

        /// <summary>兼容性写入（Mainsoft.ini 的 ext=WINXPSP2）：值名是程序的完整路径，值是 WINXPSP2</summary>
        [Fact]
        public void SetCMPT_names_the_program_path_and_sets_the_XP_layer()
        {
            // The value name is the program's full path, built here from TestEnv.Dir. Any old
            // value is removed first; with false as its second argument, DeleteValue does not
            // throw when the value is missing.
            string layers = @"Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers", exe = TestEnv.Dir + "/software/A9/A9.exe";
            using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(layers))
            {
                key.DeleteValue(exe, false);
            }
            using (var lst = new UCList())
            {
                // Given the exe name and appid, the value is expected under the path
                // software/appid/exe.
                lst.SetCMPT("A9.exe", "A9");
            }
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(layers))
            {
                Assert.Equal("WINXPSP2", key.GetValue(exe));
            }
        }

        // ---- helpers ----

        private static string Item(string appid, string type, string extra = "", string version = "5.0")
        {
            // Builds one download item as JSON text. extra must end with a comma, because it is
            // inserted before feeType; version defaults to 5.0.
            return "{\"appid\":\"" + appid + "\",\"appName\":\"" + appid + " 名称\",\"type\":\"" + type + "\"," + extra
                + "\"feeType\":\"1\",\"version\":\"" + version + "\",\"size\":\"0.5M\",\"docCreated\":\"2024-01-01 10:00:00\",\"fileType\":\"zip\",\"note\":\"n\"}";
        }

        /// <summary>像 frmCost_Apps 那样把 UCdownload 放进窗口显示（Load 时读 xzz/xzj 并建列表）</summary>
        private static Form Host(string data)
        {
            // dowData is set before the control is created and shown, so Load builds the list from
            // it.
            Common.dowData = data;
            var host = new Form { Width = 1280, Height = 700 };
            var images = new ImageList();
            // Two blank 16x16 images fill the image list.
            images.Images.Add(new Bitmap(16, 16));
            images.Images.Add(new Bitmap(16, 16));
            host.Controls.Add(new UCdownload { imagelist = images, Dock = DockStyle.Fill, WidthC = 1280 });
            host.Show();
            // The 200 ms pump lets Load run and create the rows.
            Ui.Pump(200);
            return host;
        }


        private static List<UCList> Rows(UCdownload ucd)
        {
            // Each row panel is expected to hold exactly one UCList; Single throws otherwise.
            return Ui.Field<Panel[]>(ucd, "allpl").Select(p => p.Controls.OfType<UCList>().Single()).ToList();
        }



        /// <summary>C1SuperTooltip 正显示的文字（它用 WinForms ToolTip 显示）</summary>
        private static string TipText(Form form, string name)
        {
            // Reads the private tip field of the C1SuperTooltip, then ToolTip's private
            // tooltip_window. Returns the window text when it is visible and null otherwise.
            ToolTip tip = Ui.Field<ToolTip>(Ui.Field<object>(form, name), "tip");
            var window = (Control)typeof(ToolTip).GetField("tooltip_window", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tip);
            return window.Visible ? window.Text : null;
        }

        private static bool SameImage(Image image, string file)
        {
            using (var a = new Bitmap(image))
            using (var b = new Bitmap(Path.Combine(TestEnv.Dir, file)))
            {
                // Compares the sizes, then every pixel, walking i as x = i % width and y = i /
                // width; with width 16, i = 17 is pixel (1, 1).
                return a.Size == b.Size && Enumerable.Range(0, a.Width * a.Height).All(i => a.GetPixel(i % a.Width, i / a.Width) == b.GetPixel(i % a.Width, i / a.Width));
            }
        }

        private static void Clean(string appid)
        {
            if (Directory.Exists(TestEnv.Dir + "/software/" + appid))
            {
                Directory.Delete(TestEnv.Dir + "/software/" + appid, true);
            }
            // File.Delete ignores a missing file, so Clean works whether or not the app was
            // installed.
            File.Delete(TestEnv.Dir + "/ico/" + appid + ".png");
        }

    }
}
