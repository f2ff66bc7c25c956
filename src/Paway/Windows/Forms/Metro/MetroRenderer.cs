/*
 * Holds the colors and font used for Metro-style drawing: background, hover, pressed, text and
 * start colors plus a font. Every value has a default and can be replaced through the constructors
 * or the virtual properties.
 */
using System.Drawing;

namespace Paway.Windows.Forms.Metro
{
    /// <summary>
    /// Metro风格绘制用的颜色与字体
    /// </summary>
    public class MetroRenderer
    {
        private Color _backColor = Color.FromArgb(30, 30, 30);
        private Color _enterColor = Color.FromArgb(63, 63, 63);
        private Color _downColor = Color.FromArgb(0, 122, 204);
        private Color _foreColor = Color.FromArgb(241, 241, 241);
        private Color _startColor = Color.FromArgb(200, 200, 200);
        /// <summary>
        /// Default font is "宋体" at 9 points. Only the Font overloads change it.
        /// </summary>
        private Font _font = new Font("宋体", 9f);

        public MetroRenderer()
        {
        }

        public MetroRenderer(Font font) : this()
        {
            _font = font;
        }

        public MetroRenderer(Color backColor) : this()
        {
            _backColor = backColor;
        }

        /// <summary>
        /// Each longer constructor chains to a shorter one. Only the colors passed in change, and
        /// all others keep their defaults.
        /// </summary>
        public MetroRenderer(Color backColor, Color foreColor) : this(backColor)
        {
            _foreColor = foreColor;
        }

        public MetroRenderer(Color backColor, Color foreColor, Color enterColor, Color downColor) : this(backColor, foreColor)
        {
            _enterColor = enterColor;
            _downColor = downColor;
        }

        public virtual Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        public virtual Color EnterColor
        {
            get { return _enterColor; }
            set { _enterColor = value; }
        }

        public virtual Color DownColor
        {
            get { return _downColor; }
            set { _downColor = value; }
        }

        public virtual Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        public virtual Color StartColor
        {
            get { return _startColor; }
            set { _startColor = value; }
        }

        public virtual Font Font
        {
            get { return _font; }
            set { _font = value; }
        }
    }
}
