/*
 * Keeps the area and mouse state of a tab's close button and paints the button. When MouseState is
 * Move, DrawCross fills the area in the renderer's ButtonSelectedHighlight color and adds a
 * one-pixel border. In every state it then draws a black X inset from the bounds.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Paway.Windows.Forms
{
    internal class TabStripCloseButton
    {
        private EMouseState _mouseState;
        private Rectangle _bounds = Rectangle.Empty;
        private ToolStripProfessionalRenderer _renderer;

        public TabStripCloseButton()
        { }

        /// <summary>
        /// Only this constructor sets the renderer, and DrawCross reads it in the Move state, so a
        /// button drawn in that state needs to come from here.
        /// </summary>
        public TabStripCloseButton(ToolStripProfessionalRenderer renderer)
        {
            this._renderer = renderer;
        }

        public TabStripCloseButton(Rectangle bounds, EMouseState mouseState)
        {
            this._bounds = bounds;
            this._mouseState = mouseState;
        }
        /// <summary>
        /// 关闭按钮的区域
        /// </summary>
        public Rectangle Bounds
        {
            get
            {
                return _bounds;
            }
            set
            {
                _bounds = value;
            }
        }

        public EMouseState MouseState
        {
            get
            {
                return _mouseState;
            }
            set
            {
                _mouseState = value;
            }
        }

        /// <summary>
        /// 绘制关闭按钮叉
        /// </summary>
        /// <param name="g"></param>
        public void DrawCross(Graphics g)
        {
            if (_mouseState == EMouseState.Move) //鼠标在按钮上
            {
                Color buttonColor = _renderer.ColorTable.ButtonSelectedHighlight;
                using (Brush brush = new SolidBrush(buttonColor))
                {
                    g.FillRectangle(brush, _bounds); //绘制背景色
                    //绘制边线
                    Rectangle rect = _bounds;
                    // DrawRectangle covers Width + 1 by Height + 1 pixels, so shrinking by one
                    // keeps the border inside the filled area.
                    rect.Width -= 1;
                    rect.Height -= 1;
                    g.DrawRectangle(SystemPens.Highlight, rect);
                }
            }

            using (Pen pen = new Pen(Color.Black)) //绘制"X"
            {
                // For bounds at (0,0) sized 16 by 16, the strokes run from (3,3) to (11,12) and
                // from (11,3) to (3,12).
                g.DrawLine(pen, _bounds.Left + 3, _bounds.Top + 3, _bounds.Right - 5, _bounds.Bottom - 4);
                g.DrawLine(pen, _bounds.Right - 5, _bounds.Top + 3, _bounds.Left + 3, _bounds.Bottom - 4);
            }

        }
    }
}
