using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using C1.Win.C1Command;
using C1.Win.C1FlexGrid;
using NorlaLin;
using Paway.Helper;
using Xunit;

namespace APP.Tests
{
    /// <summary>待办与消息</summary>
    public class TasksTests
    {
        private static frmCost_Apps SignedIn(string user, string pwd)
        {
            TestEnv.Reset();
            // An empty pwd makes the first Sign.Save argument "否", so the form starts without
            // signing in. Common.Message is cleared because the tick tests read it afterwards.
            Sign.Save(pwd == "" ? "否" : "是", user, pwd);
            Common.Message = "";
            var form = new frmCost_Apps();
            Ui.WithDialogs(() => { form.Show(); Ui.Pump(300); });
            return form;
        }

        /// <summary>待办行点标题经单点登录跳转打开；有新消息时托盘图标闪烁，点托盘图标回到“我的待办”</summary>
        [Fact]
        public void Task_row_opens_and_new_message_blinks_tray_until_clicked()
        {
            var form = SignedIn("zhangsan", "zs123456");
            try
            {
                // The first to-do row sits two control levels down inside the pl_db panel.
                var row = (Ucdbsx)Ui.Field<Panel>(form, "pl_db").Controls[0].Controls[0];
                Ui.Call(row.linkTitle, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(row.linkTitle.Links[0]));
                Assert.True(Ui.Until(() => TestEnv.Calls().Contains("Firefox.EXE location " + TestEnv.Portal + "/admin/task.jsp?id=3"), 10000));
                Assert.StartsWith("Firefox.EXE " + TestEnv.Portal + "/extend/ssoAction!jump.action?clientkey=" + Common.sessionId + "&clientuin=u1001&companyId=c01&ul=", TestEnv.Calls()[0]);

                var tasks = Ui.Field<C1DockingTab>(form, "c1DockingTab1");
                var tab = Ui.Field<C1DockingTab>(form, "tab");
                // Other tabs are selected first so that the tray click can be seen switching back
                // to tab 2 of c1DockingTab1 and tab 0 of tab.
                tasks.SelectedIndex = 0;
                tab.SelectedIndex = 1;
                Ui.Call(form, "task_Tick", null, EventArgs.Empty);
                Assert.True(form.timer3.Enabled);
                Assert.Contains("结算提醒", Common.Message);
                // Blinking means timer3 swaps the tray icon between ico2 and ico1, so the test
                // waits for each in turn.
                Assert.True(Ui.Until(() => form.notifyIcon1.Icon == Ui.Field<Icon>(form, "ico2"), 2000));
                Assert.True(Ui.Until(() => form.notifyIcon1.Icon == Ui.Field<Icon>(form, "ico1"), 2000));

                // A left click on the tray stops timer3 and returns to "my to-dos".
                Ui.Call(form, "notifyIcon1_MouseClick", form.notifyIcon1, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                Assert.False(form.timer3.Enabled);
                Assert.Equal(2, tasks.SelectedIndex);
                Assert.Equal(0, tab.SelectedIndex);
            }
            finally
            {
                form.Dispose();
            }
        }

        /// <summary>task_Tick：已登录才轮询消息地址；门户答“[]”时不闪烁</summary>
        [Theory]
        [InlineData("lisi", "ls123456", 1)]
        [InlineData("", "", 0)]
        public void Task_tick_polls_only_signed_in_and_stays_quiet_on_empty_answer(string user, string pwd, int polls)
        {
            var form = SignedIn(user, pwd);
            try
            {
                // Portal log lines for the message address are counted before and after a single
                // tick, so polls made while the form loaded are not counted.
                Func<int> count = () => TestEnv.PortalLog.ToList().Count(l => l != null && l.Contains("msgAction!getMsg.action?userId="));
                int before = count();
                Ui.Call(form, "task_Tick", null, EventArgs.Empty);
                Ui.Pump(300);
                // A signed-in user expects exactly one poll; with empty credentials none is
                // expected.
                Assert.Equal(polls, count() - before);
                Assert.False(form.timer3.Enabled);
                Assert.Equal("", Common.Message);
            }
            finally
            {
                form.Dispose();
            }
        }

        /// <summary>待办磁贴（openType 7）打开 frmWorkDg：表格列出同样的待办，点“查看详情”的文字才打开链接并显示为已访问</summary>
        [Theory]
        [InlineData(5, true)]
        [InlineData(90, false)]
        public void Task_tile_grid_opens_link_text_and_marks_it_visited(int offset, bool opens)
        {
            var form = SignedIn("zhangsan", "zs123456");
            frmWorkDg dg = null;
            try
            {
                // Finds the tile whose label is "待办事项" and double-clicks it at (5, 5) to open
                // frmWorkDg.
                var tile = Ui.Field<PictureBox[]>(form, "picttile")[Ui.Field<Label[]>(form, "alllbl").ToList().FindIndex(l => l.Text == "待办事项")];
                Ui.Click(tile, new Point(5, 5), MouseButtons.Left, 2);
                dg = Application.OpenForms.OfType<frmWorkDg>().Single();
                var grid = Ui.Field<C1FlexGrid>(dg, "c1FlexGrid1");
                // Three rows means the header row plus two to-dos.
                Assert.Equal(3, grid.Rows.Count);
                Assert.Equal("李四|材料价格审核|2024-05-06 09:30:00|查看详情", string.Join("|", Enumerable.Range(1, 4).Select(c => grid[1, c])));
                Assert.IsType<Hyperlink>(grid[2, 4]);

                Rectangle link = grid.GetCellRect(1, 4, false);
                // The pointer is placed offset pixels into the link cell and centred vertically.
                // At 5 px it lands on the "查看详情" text; at 90 px it is past the text, where a click
                // must not open anything.
                var p = new Point(link.Left + offset, link.Top + link.Height / 2);
                Ui.Call(grid, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
                Ui.Click(grid, p);
                Rectangle other = grid.GetCellRect(2, 2, false);
                Ui.Click(grid, new Point(other.Left + 5, other.Top + 5));
                CellStyle style = null;
                // Captures the style the grid paints row 1, column 4 with: OldLink once the link
                // has been visited, NewLink otherwise.
                grid.OwnerDrawCell += (s, e) => { if (e.Row == 1 && e.Col == 4) { style = e.Style; } };
                grid.Refresh();
                Assert.Same(grid.Styles[opens ? "OldLink" : "NewLink"], style);
                // A miss is waited for only 500 ms, while a hit gets 10 s.
                Assert.Equal(opens, Ui.Until(() => TestEnv.Calls().Contains("Firefox.EXE location " + TestEnv.Portal + "/admin/task.jsp?id=3"), opens ? 10000 : 500));
            }
            finally
            {
                if (dg != null)
                {
                    dg.Dispose();
                }
                form.Dispose();
            }
        }

        /// <summary>门户的待办答复为 body 时打开 frmWorkDg，交表格给 check，返回其间消息框的正文</summary>
        private static List<string> WorkGrid(string body, Action<C1FlexGrid> check)
        {
            TestEnv.Reset();
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Common.domain = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var server = new HttpListener();
            server.Prefixes.Add(Common.domain + "/");
            server.Start();
            // Answers exactly one request with body and then ends. Any exception on this
            // background thread is swallowed, for example when finally closes the listener before
            // a request arrives.
            new Thread(() =>
            {
                try
                {
                    HttpListenerContext c = server.GetContext();
                    byte[] b = Encoding.UTF8.GetBytes(body);
                    c.Response.OutputStream.Write(b, 0, b.Length);
                    c.Response.Close();
                }
                catch
                {
                }
            }) { IsBackground = true }.Start();
            var dg = new frmWorkDg();
            try
            {
                // Collects the bodies of message boxes shown while the form loads.
                List<string> seen = Ui.Messages(() => { dg.Show(); Ui.Pump(300); });
                check(Ui.Field<C1FlexGrid>(dg, "c1FlexGrid1"));
                return seen;
            }
            finally
            {
                dg.Dispose();
                server.Close();
            }
        }

        /// <summary>frmWorkDg：记录缺的字段（如链接）留空，不沿用上一条待办的</summary>
        [Fact]
        public void Task_grid_row_keeps_to_its_own_record()
        {
            // The second record has only NAME_, so its other cells and its link must stay empty
            // rather than carry over from the first. The first record's url "a.jsp" is joined onto
            // domain.
            WorkGrid("[{\"NAME_\":\"甲\",\"START_USER_NAME_\":\"乙\",\"CREATE_TIME_\":\"t\",\"url\":\"a.jsp\"},{\"NAME_\":\"丙\"}]", grid =>
            {
                // Columns 1–3 are sender, task name and time, so row 2 reads "|丙|".
                Assert.Equal("|丙|", string.Join("|", Enumerable.Range(1, 3).Select(c => grid[2, c])));
                Assert.Equal(Common.domain + "/a.jsp", Ui.Field<string>(grid[1, 4], "_url"));
                Assert.Equal("", Ui.Field<string>(grid[2, 4], "_url"));
            });
        }

        /// <summary>frmWorkDg：待办读不出（答复为 null）时告诉用户</summary>
        [Fact]
        public void Task_grid_tells_when_the_tasks_cannot_be_read()
        {
            // A body of null leaves only the header row and shows a message starting with
            // "读取待办失败".
            Assert.Contains(WorkGrid("null", grid => Assert.Equal(1, grid.Rows.Count)), m => m.StartsWith("读取待办失败"));
        }
    }
}
