/*
 * Turns on user painting, WM_PAINT-only painting, double buffering and the WS_EX_COMPOSITED
 * extended style for a PictureBox, so the control paints off screen and flickers less.
 */
using System.Windows.Forms;
 

namespace NorlaLin
{
    class pictureBox : PictureBox
    {
        public pictureBox() : base()
        {
            //启用属性
            //绘制控件
            this.SetStyle(ControlStyles.UserPaint, true);
            //此控件用的WM_PAINT将消息所有的绘画
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            //双缓冲，绘图直接在内存里做，然后直接传送到显存，大大提高了速度
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.UpdateStyles(); //激活新的设置
        }
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x02000000;  // 确保控件有WS_EX_COMPOSITED样式
                return cp;
            }
        }
    }
}
