/*
 * Tests the navigation tree on the main form's C1FlexGrid by driving it as a user would: simulated
 * clicks on cells, a selection change in the category combo, and the context-menu item. Rows are
 * found by their node data text, and private controls are reached through Ui.Field. Icons are
 * compared by the colour of their centre pixel against the png files in the ico folder. The portal
 * request log and the calls recorded by the stubbed launcher show what a click caused. Each test
 * opens the form with Desk.Open and closes it in finally, so a failed assertion does not leave a
 * window for the next test.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using NorlaLin;
using Xunit;

namespace APP.Tests
{
    /// <summary>应用导航树</summary>
    public class TreeTests
    {
        /// <summary>分类下拉列出门户的分类，换分类重建树；点目录懒加载三层子项并展开/收起（换图标）；双击或右键“打开”叶子经单点登录用 Firefox 打开</summary>
        [Fact]
        public void Tree_lists_categories_loads_children_and_opens_leaves_through_sso()
        {
            var form = Desk.Open(true);
            try
            {
                var grid = Ui.Field<C1FlexGrid>(form, "c1FlexGrid1");
                // The combo's item list is read from the ComboBox held in the C1Combo's private
                // box field.
                var combo = Ui.Field<ComboBox>(Ui.Field<C1.Win.C1List.C1Combo>(form, "c1Combo1"), "box");
                Assert.Equal(new[] { "办公应用", "业务应用" }, combo.Items.Cast<string>());
                // Before any click, the grid holds only the rows loaded at startup, and no
                // children of the first directory are present.
                Assert.Equal(new[] { "行政办公", "1", "我的邮件" }, Names(grid));

                Click(grid, "行政办公");
                // A single click on a directory must request its child tree from the portal,
                // passing the node and belongUid from the row's key.
                Assert.Contains(TestEnv.PortalLog.ToList(), l => l != null && l.Contains("childTree.action?userId=zhangsan&node=n10&belongUid=b1"));
                // The loaded children are inserted directly below the clicked row and ahead of the
                // next top-level row, three levels deep.
                Assert.Equal(new[] { "行政办公", "通知公告", "人事管理", "请假申请", "考勤", "考勤查询", "我的邮件" }, Names(grid));
                Assert.False(Row(grid, "行政办公").Node.Collapsed);
                // In this sequence an expanded directory shows dh1, an unopened leaf shows dh2, an
                // opened leaf shows dh3, and a collapsed directory shows dh0.
                Assert.Equal(Icon("dh1"), Icon(grid, "行政办公"));
                Assert.Equal(Icon("dh2"), Icon(grid, "考勤查询"));

                // A double-click on a leaf opens it, and WaitCalls waits until the launcher stub
                // has recorded a call with that prefix.
                Click(grid, "通知公告", 2);
                Assert.Contains("Firefox.EXE location " + TestEnv.Portal + "/admin/oa/notice.jsp", Desk.WaitCalls("Firefox.EXE location"));
                Assert.Equal(Icon("dh3"), Icon(grid, "通知公告"));
                // A second single click on the same directory collapses it without reloading.
                Click(grid, "行政办公");
                Assert.True(Row(grid, "行政办公").Node.Collapsed);
                Assert.Equal(Icon("dh0"), Icon(grid, "行政办公"));

                // The calls file is emptied so the next assertion can only match the open done
                // through the context menu, not the earlier double-click.
                File.WriteAllText(TestEnv.CallsFile, "");
                Click(grid, "我的邮件");
                // A single click on a leaf attaches the second context menu to the grid, and its
                // open item works on the selected row.
                Assert.Same(Ui.Field<ContextMenuStrip>(form, "contextMenuStrip2"), grid.ContextMenuStrip);
                Ui.Field<ToolStripMenuItem>(form, "打开ToolStripMenuItem").PerformClick();
                Assert.Contains("Firefox.EXE location " + TestEnv.Portal + "/admin/oa/mail.jsp", Desk.WaitCalls("Firefox.EXE location"));

                combo.SelectedIndex = 1;
                // The pump gives the form time to rebuild the tree for the newly selected
                // category.
                Ui.Pump(100);
                Assert.Equal(new[] { "造价业务", "1" }, Names(grid));
            }
            finally
            {
                Desk.Close(form);
            }
        }

        /// <summary>双击只打开叶子（键是网址）：键里的 \u003d 与 &amp;amp; 还原成 = 与 &amp; 再跳转；目录（键是 node|belongUid）不打开</summary>
        [Theory]
        [InlineData("/admin/cost/projects.jsp?a\\u003d1&amp;b\\u003d2", "/admin/cost/projects.jsp?a=1&b=2")]
        [InlineData("n20|b2", null)]
        public void Double_click_opens_only_leaf_urls_with_entities_restored(string key, string target)
        {
            var form = Desk.Open(true);
            try
            {
                var grid = Ui.Field<C1FlexGrid>(form, "c1FlexGrid1");
                // Keys that start with / get the portal address prepended so they form a full page
                // address; a directory-style key is stored unchanged.
                Row(grid, "我的邮件").Node.Key = key.StartsWith("/") ? TestEnv.Portal + key : key;
                Click(grid, "我的邮件", 2);
                if (target == null)
                {
                    // There is no call to wait for here, so a fixed one-second pump stands in
                    // before checking that nothing was launched.
                    Ui.Pump(1000);
                    Assert.Empty(TestEnv.Calls());
                }
                else
                {
                    Assert.Contains("Firefox.EXE location " + TestEnv.Portal + target, Desk.WaitCalls("Firefox.EXE location"));
                }
            }
            finally
            {
                Desk.Close(form);
            }
        }

        private static IEnumerable<Row> Rows(C1FlexGrid grid)
        {
            // Fixed header rows are skipped; with 1 fixed row and a Count of 8, rows 1 to 7 are
            // returned.
            return Enumerable.Range(grid.Rows.Fixed, grid.Rows.Count - grid.Rows.Fixed).Select(i => grid.Rows[i]);
        }

        private static string[] Names(C1FlexGrid grid)
        {
            return Rows(grid).Select(r => r.Node.Data.ToString()).ToArray();
        }

        private static Row Row(C1FlexGrid grid, string name)
        {
            // Single throws when the name is missing or appears twice, so each name used by the
            // tests must be unique in the grid.
            return Rows(grid).Single(r => r.Node.Data.ToString() == name);
        }

        private static void Click(C1FlexGrid grid, string name, int clicks = 1)
        {
            Rectangle cell = grid.GetCellRect(Row(grid, name).Index, 0, true);
            // The point is 20 pixels right of the first column's left edge and halfway down the
            // cell, so it lands inside the cell and not on its border.
            Ui.Click(grid, new Point(cell.X + 20, cell.Y + cell.Height / 2), clicks: clicks);
        }

        /// <summary>图标的中心颜色（各 dh*.png 颜色不同）</summary>
        private static Color Icon(C1FlexGrid grid, string name)
        {
            // The icon is taken from the row's private Images dictionary at key 0.
            var image = (Bitmap)Ui.Field<Dictionary<int, Image>>(Row(grid, name), "Images")[0];
            return image.GetPixel(image.Width / 2, image.Height / 2);
        }

        private static Color Icon(string file)
        {
            // The using block disposes the bitmap so the png file is not left locked after the
            // colour is read.
            using (var image = new Bitmap(TestEnv.Dir + "/ico/" + file + ".png"))
            {
                return image.GetPixel(image.Width / 2, image.Height / 2);
            }
        }
    }
}
