/*
 * Starts the main form on a freshly restored database and checks what it builds from it: the six
 * toolbar entries with their images, the four desktop tile names, and the desktop picture with its
 * child controls. It also checks that the form's background matches Common.pixelColor and that a
 * login dialog follows.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using NorlaLin;
using Xunit;

namespace APP.Tests
{
    public class StartTests
    {
        /// <summary>程序启动后桌面的背景、磁贴与导航条都来自数据库，随后弹出登录框</summary>
        [Fact]
        public void Start_shows_desktop_from_database_then_login_dialog()
        {
            TestEnv.Reset();
            var form = new frmCost_Apps();
            var seen = Ui.WithDialogs(() => { form.Show(); Ui.Pump(1500); });
            try
            {
                var toolBar = Ui.Field<Paway.Windows.Forms.ToolBar>(form, "toolBar2");
                // The toolbar order is checked through each item's Tag, not its text.
                Assert.Equal(new[] { "desktop", "pf", "down", "ss", "pay", "exit" }, toolBar.Items.Select(i => i.Tag.ToString()));
                Assert.All(toolBar.Items, i => Assert.NotNull(i.Image));
                var tiles = Ui.Field<DataTable>(form, "dtys");
                Assert.Equal(new[] { "公司主页", "办公系统", "待办事项", "造价计算" }, tiles.Rows.Cast<DataRow>().Select(r => r["mc"].ToString()));
                var desktop = Ui.Field<PictureBox>(form, "pictureBox1");
                Assert.NotNull(desktop.Image);
                // There are four child controls on the picture, the same count as the tile rows
                // above.
                Assert.Equal(4, desktop.Controls.Count);
                Assert.Equal(form.BackColor, Common.pixelColor);
                Assert.Contains(seen, s => s.Contains("用户名"));
            }
            finally
            {
                form.Dispose();
            }
        }
    }
}
