/*
 * Checks settings kept in the cost_app_style table: auto start through the HKLM Run value named
 * APP.exe, the tray settings dialog that saves KjOpen and taskTime, and the register page shown
 * when Iszc is not 1. Each test restores the database with TestEnv.Reset and edits rows through
 * SetStyle. It then opens the main form while Ui.WithDialogs answers modal windows, and clears the
 * Run value in finally so later tests start without it.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using NorlaLin;
using Xunit;

namespace APP.Tests
{
    public class SettingsTests
    {
        private const string RunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";

        /// <summary>
        /// Returns null when either the Run key or the APP.exe value is absent, and tests compare
        /// against null to mean auto start is off.
        /// </summary>
        private static object RunEntry()
        {
            using (RegistryKey reg = Registry.LocalMachine.OpenSubKey(RunKey))
            {
                return reg == null ? null : reg.GetValue("APP.exe");
            }
        }

        /// <summary>
        /// The code and nr values are placed into the statement text as they are, so they must not
        /// contain a single quote.
        /// </summary>
        private static void SetStyle(string code, string nr)
        {
            Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex, "update cost_app_style set nr='" + nr + "' where code='" + code + "'");
        }

        /// <summary>KjOpen=是 时以 auto 启动写入开机启动项，窗体移到左上角、加载后隐藏，双击托盘图标再显示</summary>
        [Fact]
        public void Auto_start_writes_run_entry_hides_after_loading_and_tray_double_click_shows()
        {
            TestEnv.Reset();
            SetStyle("KjOpen", "是");
            // 已注册时 login() 在 auto 启动下先等 15 秒；这里按未注册启动，走同一条隐藏路径而不等待
            SetStyle("Iszc", "0");
            // isAuto = 1 stands for a start with the auto argument. Common is static and shared by
            // all tests, so finally puts it back to 0.
            Common.isAuto = 1;
            var form = new frmCost_Apps();
            var seen = Ui.WithDialogs(() => { form.Show(); Ui.Pump(1500); });
            try
            {
                Assert.Empty(seen);
                // The expected value is the test directory plus \APP.exe auto; with Dir = C:\t it
                // reads C:\t\APP.exe auto.
                Assert.Equal(TestEnv.Dir + @"\APP.exe auto", RunEntry());
                Assert.Equal(new Point(0, 0), form.Location);
                Assert.False(form.Visible);
                NotifyIcon tray = Ui.Field<NotifyIcon>(form, "notifyIcon1");
                // Raises the tray icon's protected OnDoubleClick by reflection, as a user
                // double-click would, which must bring the hidden form back in Normal state.
                Ui.Call(tray, "OnDoubleClick", EventArgs.Empty);
                Ui.Pump(200);
                Assert.True(form.Visible);
                Assert.Equal(FormWindowState.Normal, form.WindowState);
            }
            finally
            {
                form.Dispose();
                Common.isAuto = 0;
                // Removes the Run value so the next test does not inherit auto start.
                Common.SetAutoRun("", false);
            }
        }

        /// <summary>开机启动项：写入时替换指向别的程序的同名项，关闭时删除</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SetAutoRun_replaces_a_foreign_entry_or_removes_it(bool on)
        {
            // Plants a value of the same name that points to another program. SetAutoRun must
            // overwrite it when on and delete it when off. The exe name passed in does not show up
            // in the expected value.
            using (RegistryKey reg = Registry.LocalMachine.CreateSubKey(RunKey))
            {
                reg.SetValue("APP.exe", @"C:\Other\APP.exe auto");
            }
            Common.SetAutoRun("ignored.exe", on);
            Assert.Equal(on ? TestEnv.Dir + @"\APP.exe auto" : null, RunEntry());
        }

        /// <summary>托盘菜单“设置”显示当前设置，保存后下次启动按新的 KjOpen 与 taskTime 运行</summary>
        [Fact]
        public void Tray_settings_shows_current_values_and_next_start_uses_saved_ones()
        {
            TestEnv.Reset();
            var form = new frmCost_Apps();
            Ui.WithDialogs(() => { form.Show(); Ui.Pump(1500); });
            string[] shown = null;
            try
            {
                ContextMenuStrip menu = Ui.Field<ContextMenuStrip>(form, "contextMenuStrip1");
                Assert.Equal(new[] { "设置", "退出" }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text));
                // The handler fills in the dialog only when it is a frmSet. The save click is
                // queued with BeginInvoke so that it runs inside the dialog's own modal loop.
                // Returning true stops WithDialogs from also pressing a button on it.
                var seen = Ui.WithDialogs(() => ((ToolStripMenuItem)menu.Items[0]).PerformClick(), f =>
                {
                    if (!(f is frmSet))
                    {
                        return false;
                    }
                    shown = new[] { Ui.Field<TextBox>(f, "txtDomain").Text, Ui.Field<ComboBox>(f, "cboKjOpen").Text,
                        Ui.Field<NumericUpDown>(f, "numTaskTime").Value.ToString(), Ui.Field<ComboBox>(f, "cboLocked").Text };
                    Ui.Field<ComboBox>(f, "cboKjOpen").SelectedItem = "是";
                    Ui.Field<NumericUpDown>(f, "numTaskTime").Value = 5;
                    f.BeginInvoke((Action)(() => Ui.Field<Button>(f, "btnSave").PerformClick()));
                    return true;
                });
                Assert.Equal(new[] { "127.0.0.1:" + TestEnv.Port, "否", "3", "否" }, shown);
                Assert.Equal(2, seen.Count);
            }
            finally
            {
                form.Dispose();
            }
            Assert.Equal("是", TestEnv.Sql("select nr from cost_app_style where code='KjOpen'"));
            Assert.Equal("5", TestEnv.Sql("select nr from cost_app_style where code='taskTime'"));
            // Saving alone writes no Run value; it appears only when the next form starts with
            // KjOpen set to "是".
            Assert.Null(RunEntry());
            var next = new frmCost_Apps();
            Ui.WithDialogs(() => { next.Show(); Ui.Pump(1500); });
            try
            {
                // The saved 5 is read back by the next form as "300", that is 5 × 60.
                Assert.Equal("300", Ui.Field<string>(next, "taskTime"));
                Assert.Equal(TestEnv.Dir + @"\APP.exe auto", RunEntry());
            }
            finally
            {
                next.Dispose();
                Common.SetAutoRun("", false);
            }
        }

        /// <summary>未注册（Iszc 不是 1）时先显示注册页，关闭后弹出登录框</summary>
        [Fact]
        public void Unregistered_start_shows_register_page_then_login_dialog()
        {
            TestEnv.Reset();
            SetStyle("Iszc", "0");
            var form = new frmCost_Apps();
            // Mono 的 WebBrowser 不加载页面（Url 读回为空），这里看注册窗体本身及其后的登录框
            var shown = new System.Collections.Generic.List<Type>();
            // The handler records each modal form's type and returns false so that WithDialogs
            // still answers it. Closing the register page that way lets the login dialog follow.
            var seen = Ui.WithDialogs(() => { form.Show(); Ui.Pump(1500); }, f => { shown.Add(f.GetType()); return false; });
            try
            {
                Assert.Equal(new[] { typeof(frmZc), typeof(Login) }, shown);
                // The last window seen is identified as the login dialog by its "用户名" text.
                Assert.Contains("用户名", seen.Last());
            }
            finally
            {
                form.Dispose();
            }
        }
    }
}
