using System.Drawing;

namespace NorlaLin
{
    /// <summary>
    /// 屏幕右下角弹出窗的位置记录：桌面据此取最上方的弹出窗，新弹出窗排在它上面
    /// </summary>
    public class MoveForm
    {
        /// <summary>
        /// 弹出窗移动结束时的位置（左上角）
        /// </summary>
        public Point EndPoint { get; set; }
    }
}
