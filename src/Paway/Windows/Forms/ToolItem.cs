using System.Drawing;

namespace Paway.Windows.Forms
{
    /// <summary>
    /// 工具栏（ToolBar）中的一项：图片在上，文字在下
    /// </summary>
    public class ToolItem
    {
        /// <summary>
        /// 用户数据
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// 显示的图片，可为空
        /// </summary>
        public Image Image { get; set; }

        /// <summary>
        /// 显示的文字
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 项在工具栏中的区域，由 ToolBar 排列时计算
        /// </summary>
        internal Rectangle Rectangle { get; set; }
    }
}
