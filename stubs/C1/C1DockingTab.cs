// Stand-in for the third-party C1DockingTab control (C1Command), written for this project.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1Command
{
    /// <summary>
    /// TabStyle, VisualStyle and VisualStyleBase are stored but never read, so in this stub every
    /// tab paints as a flat outlined box, while C1DockingTab draws its tabs in the chosen style.
    /// </summary>
    public enum TabStyleEnum { MSOffice, Office2003, Office2007 }

    public enum VisualStyle { Custom, Office2003Blue, Office2007Blue, Office2007White, Office2010Blue }

    public class C1DockingTabPage : Control
    {
        public C1DockingTabPage()
        {
            TabForeColor = SystemColors.ControlText;
            TabBackColor = Color.Transparent;
            TabBackColorSelected = Color.FromArgb(70, Color.White);
        }

        /// <summary>
        /// CaptionText is stored but never drawn here, whereas in C1Command it is the text shown in
        /// the page's caption area.
        /// </summary>
        public string CaptionText { get; set; }
        public Color TabForeColor { get; set; }
        public Color TabBackColor { get; set; }
        public Color TabBackColorSelected { get; set; }
    }

    // Shows one page at a time below a strip with the pages' tabs.
    public class C1DockingTab : Control, ISupportInitialize
    {
        private int selectedIndex;
        private bool showTabs = true;
        private Color tabAreaBackColor = SystemColors.Control;

        public C1DockingTab()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public int TabsSpacing { get; set; }
        public TabStyleEnum TabStyle { get; set; }
        public VisualStyle VisualStyle { get; set; }
        public VisualStyle VisualStyleBase { get; set; }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                int count = Pages.Count;
                selectedIndex = count == 0 ? value : System.Math.Max(0, System.Math.Min(value, count - 1));
                ShowSelected();
            }
        }

        public Color TabAreaBackColor
        {
            get { return tabAreaBackColor; }
            set { tabAreaBackColor = value; Invalidate(); }
        }

        public bool ShowTabs
        {
            get { return showTabs; }
            set
            {
                showTabs = value;
                PerformLayout();
                Invalidate();
            }
        }

        // The text of the selected page.
        public override string Text
        {
            get
            {
                List<C1DockingTabPage> pages = Pages;
                return selectedIndex >= 0 && selectedIndex < pages.Count ? pages[selectedIndex].Text : base.Text;
            }
            set { base.Text = value; }
        }

        private List<C1DockingTabPage> Pages
        {
            get
            {
                List<C1DockingTabPage> pages = new List<C1DockingTabPage>();
                foreach (Control c in Controls)
                {
                    C1DockingTabPage p = c as C1DockingTabPage;
                    if (p != null)
                    {
                        pages.Add(p);
                    }
                }
                return pages;
            }
        }

        private int StripHeight => showTabs ? Font.Height + 8 : 0;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            SelectedIndex = selectedIndex;
            PerformLayout();
        }

        private void ShowSelected()
        {
            List<C1DockingTabPage> pages = Pages;
            for (int i = 0; i < pages.Count; i++)
            {
                pages[i].Visible = i == selectedIndex;
            }
            Invalidate();
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            ShowSelected();
            PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int top = StripHeight;
            foreach (C1DockingTabPage p in Pages)
            {
                p.Bounds = new Rectangle(0, top, Width, System.Math.Max(0, Height - top));
            }
        }

        private List<Rectangle> TabRects(Graphics g, List<C1DockingTabPage> pages)
        {
            List<Rectangle> rects = new List<Rectangle>();
            int x = 2;
            foreach (C1DockingTabPage p in pages)
            {
                int w = (int)g.MeasureString(p.Text, Font).Width + 16;
                rects.Add(new Rectangle(x, 2, w, StripHeight - 2));
                x += w + TabsSpacing;
            }
            return rects;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (SolidBrush b = new SolidBrush(BackColor))
            {
                g.FillRectangle(b, ClientRectangle);
            }
            if (!showTabs)
            {
                return;
            }
            using (SolidBrush b = new SolidBrush(tabAreaBackColor))
            {
                g.FillRectangle(b, 0, 0, Width, StripHeight);
            }
            List<C1DockingTabPage> pages = Pages;
            List<Rectangle> rects = TabRects(g, pages);
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
            for (int i = 0; i < pages.Count; i++)
            {
                C1DockingTabPage p = pages[i];
                Color back = i == selectedIndex ? p.TabBackColorSelected : p.TabBackColor;
                using (SolidBrush b = new SolidBrush(back))
                {
                    g.FillRectangle(b, rects[i]);
                }
                g.DrawRectangle(SystemPens.ControlDark, rects[i]);
                using (SolidBrush b = new SolidBrush(p.TabForeColor))
                {
                    g.DrawString(p.Text, Font, b, rects[i], sf);
                }
            }
            sf.Dispose();
        }

        /// <summary>
        /// Here only a mouse click on a tab changes the selection, and no event reports the change,
        /// whereas C1DockingTab raises SelectedIndexChanged.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (showTabs)
            {
                using (Graphics g = CreateGraphics())
                {
                    List<Rectangle> rects = TabRects(g, Pages);
                    for (int i = 0; i < rects.Count; i++)
                    {
                        if (rects[i].Contains(e.Location))
                        {
                            SelectedIndex = i;
                        }
                    }
                }
            }
            base.OnMouseDown(e);
        }
    }
}
