// Stand-in for the third-party C1SuperTooltip component, written for this project.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1SuperTooltip
{
    public class C1SuperTooltip : Component
    {
        private readonly ToolTip tip = new ToolTip();

        public C1SuperTooltip()
        {
        }

        public C1SuperTooltip(IContainer container)
        {
            container.Add(this);
        }

        public Font Font { get; set; }

        /// <summary>
        /// The text shows as plain text here, while C1SuperTooltip renders it as HTML.
        /// </summary>
        public void Show(string text, Control control, int x, int y, int duration)
        {
            tip.Show(text, control, x, y, duration);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                tip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
