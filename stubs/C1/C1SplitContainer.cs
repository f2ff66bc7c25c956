// Stand-in for the third-party C1SplitContainer control, written for this project.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1SplitContainer
{
    public enum ToolTipGradient { Blue }

    // Top is the side of panels that set no Dock.
    public enum PanelDockStyle { Top, Left, Right, Bottom }

    public class C1SplitterPanel : Panel
    {
        private PanelDockStyle dock;

        // The size asked for by the user; the container's own placing does not change it.
        internal int WantedWidth;
        internal int WantedHeight;
        internal bool Placing;

        public C1SplitterPanel()
        {
            WantedWidth = Width;
            WantedHeight = Height;
        }

        public new PanelDockStyle Dock
        {
            get { return dock; }
            set
            {
                dock = value;
                if (Parent != null)
                {
                    Parent.PerformLayout();
                }
            }
        }

        /// <summary>
        /// KeepRelativeSize, ResizeWhileDragging, Collapsible, Resizable and SizeRatio are stored
        /// but never read. This stub has no draggable splitters or collapse buttons, so sizes come
        /// only from WantedWidth and WantedHeight, whereas C1SplitContainer lets the user drag
        /// splitters and collapse panels.
        /// </summary>
        public bool KeepRelativeSize { get; set; }
        public bool ResizeWhileDragging { get; set; }
        public bool Collapsible { get; set; }
        public bool Resizable { get; set; }
        public double SizeRatio { get; set; }

        internal void Place(Rectangle bounds)
        {
            Placing = true;
            Bounds = bounds;
            Placing = false;
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (!Placing && (specified & BoundsSpecified.Width) != 0)
            {
                WantedWidth = width;
            }
            if (!Placing && (specified & BoundsSpecified.Height) != 0)
            {
                WantedHeight = height;
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }
    }

    public class C1SplitContainer : Control, ISupportInitialize
    {
        private readonly PanelCollection panels;
        private int splitterWidth = 4;

        public C1SplitContainer()
        {
            panels = new PanelCollection(this);
            SplitterColor = SystemColors.ControlDark;
        }

        public PanelCollection Panels => panels;

        /// <summary>
        /// CollapsingAreaColor, FixedLineColor, ToolTipGradient and UseParentVisualStyle are never
        /// read here, and only SplitterColor is painted.
        /// </summary>
        public Color CollapsingAreaColor { get; set; }
        public Color FixedLineColor { get; set; }
        public Color SplitterColor { get; set; }
        public ToolTipGradient ToolTipGradient { get; set; }
        public bool UseParentVisualStyle { get; set; }

        public int SplitterWidth
        {
            get { return splitterWidth; }
            set { splitterWidth = value; PerformLayout(); }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            PerformLayout();
        }

        // Each panel takes its side of what is left, in the order added; the last fills the rest.
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            Rectangle rest = ClientRectangle;
            for (int i = 0; i < panels.List.Count; i++)
            {
                C1SplitterPanel p = panels.List[i];
                if (i == panels.List.Count - 1)
                {
                    p.Place(rest);
                    break;
                }
                int w = p.WantedWidth;
                int h = p.WantedHeight;
                switch (p.Dock)
                {
                    case PanelDockStyle.Left:
                        p.Place(new Rectangle(rest.X, rest.Y, w, rest.Height));
                        rest = Rectangle.FromLTRB(rest.X + w + splitterWidth, rest.Y, rest.Right, rest.Bottom);
                        break;
                    case PanelDockStyle.Right:
                        p.Place(new Rectangle(rest.Right - w, rest.Y, w, rest.Height));
                        rest = Rectangle.FromLTRB(rest.X, rest.Y, rest.Right - w - splitterWidth, rest.Bottom);
                        break;
                    case PanelDockStyle.Bottom:
                        p.Place(new Rectangle(rest.X, rest.Bottom - h, rest.Width, h));
                        rest = Rectangle.FromLTRB(rest.X, rest.Y, rest.Right, rest.Bottom - h - splitterWidth);
                        break;
                    default:
                        p.Place(new Rectangle(rest.X, rest.Y, rest.Width, h));
                        rest = Rectangle.FromLTRB(rest.X, rest.Y + h + splitterWidth, rest.Right, rest.Bottom);
                        break;
                }
            }
        }

        // Only the splitter gaps are not covered by panels.
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            using (SolidBrush b = new SolidBrush(SplitterColor))
            {
                e.Graphics.FillRectangle(b, ClientRectangle);
            }
        }

        public class PanelCollection
        {
            private readonly C1SplitContainer owner;
            internal readonly List<C1SplitterPanel> List = new List<C1SplitterPanel>();

            internal PanelCollection(C1SplitContainer owner)
            {
                this.owner = owner;
            }

            public void Add(C1SplitterPanel panel)
            {
                List.Add(panel);
                owner.Controls.Add(panel);
                owner.PerformLayout();
            }
        }
    }
}
