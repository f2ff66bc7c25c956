// Stand-in for the third-party C1FlexGrid control: the painted grid itself, written for this project.
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using C1.Win.C1FlexGrid.Util.BaseControls;

namespace C1.Win.C1FlexGrid
{
    public class C1FlexGrid : Control, ISupportInitialize
    {
        private const int Indent = 14;
        private readonly RowCollection rows;
        private readonly ColumnCollection cols = new ColumnCollection();
        private readonly CellStyleCollection styles;
        private readonly GridTree tree = new GridTree();
        private string columnInfo;
        private object dataSource;
        private int row = -1;
        private int col;
        private int scrollY;
        private int[] tops = new int[0];
        private int[] lefts = new int[0];
        private int[] widths = new int[0];
        private int fixedHeight;

        public C1FlexGrid()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            rows = new RowCollection(this);
            styles = new CellStyleCollection(this);
            cols.Reset(2, 1);
            col = 1;
            BorderStyle = BorderStyleEnum.FixedSingle;
        }

        public event OwnerDrawCellEventHandler OwnerDrawCell;

        public BorderStyleEnum BorderStyle { get; set; }
        /// <summary>
        /// StyleInfo is stored but never parsed in this stub, so the styles it describes are not
        /// applied, unlike C1FlexGrid.
        /// </summary>
        public string StyleInfo { get; set; }
        public bool ExtendLastCol { get; set; }
        /// <summary>
        /// AutoResize is stored but never read, whereas C1FlexGrid uses it to size columns to their
        /// contents when data is bound.
        /// </summary>
        public bool AutoResize { get; set; }
        public DrawModeEnum DrawMode { get; set; }
        public SelectionModeEnum SelectionMode { get; set; }
        /// <summary>
        /// VisualStyle has no effect on painting here, while C1FlexGrid changes its colours with
        /// it.
        /// </summary>
        public VisualStyle VisualStyle { get; set; }

        public RowCollection Rows => rows;
        public ColumnCollection Cols => cols;
        public CellStyleCollection Styles => styles;
        public GridTree Tree => tree;

        // The cell last clicked.
        public int Row => row;
        public int Col => col;

        // "count,fixed,...,Columns:0{Width:84;}..." sets the columns and their widths.
        public string ColumnInfo
        {
            get { return columnInfo; }
            set
            {
                columnInfo = value;
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                string[] parts = value.Split(',');
                cols.Reset(int.Parse(parts[0]), int.Parse(parts[1]));
                foreach (Match m in Regex.Matches(value, @"(\d+)\{Width:(\d+);"))
                {
                    int c = int.Parse(m.Groups[1].Value);
                    if (c < cols.List.Count)
                    {
                        cols.List[c].Width = int.Parse(m.Groups[2].Value);
                    }
                }
                col = Math.Min(cols.Fixed, cols.List.Count - 1);
                Invalidate();
            }
        }

        // A DataTable: one fixed header row and one fixed column, then a column per DataColumn.
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                DataTable t = value as DataTable;
                if (t == null)
                {
                    return;
                }
                cols.Reset(t.Columns.Count + 1, 1);
                rows.List.Clear();
                rows.Count = t.Rows.Count + 1;
                rows.Fixed = 1;
                for (int c = 0; c < t.Columns.Count; c++)
                {
                    rows.List[0].Cells[c + 1] = t.Columns[c].ColumnName;
                    for (int r = 0; r < t.Rows.Count; r++)
                    {
                        object v = t.Rows[r][c];
                        rows.List[r + 1].Cells[c + 1] = v == DBNull.Value ? null : v;
                    }
                }
                row = -1;
                col = 1;
                RowsChanged();
            }
        }

        public object this[int r, int c]
        {
            get
            {
                object v;
                return rows.List[r].Cells.TryGetValue(c, out v) ? v : null;
            }
        }

        internal int TreeColumn => Math.Max(0, tree.Column);

        public void SetData(int r, int c, object value)
        {
            rows.List[r].Cells[c] = value;
            Invalidate();
        }

        public void SetCellImage(int r, int c, Image image)
        {
            rows.List[r].Images[c] = image;
            Invalidate();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Invalidate();
        }

        internal void RowsChanged()
        {
            if (row >= rows.Count)
            {
                row = rows.Count - 1;
            }
            Invalidate();
        }

        // Works out where each row and column is; hidden rows get int.MinValue.
        private void Measure()
        {
            int n = rows.List.Count;
            tops = new int[n];
            int hideBelow = int.MaxValue;
            int y = 0;
            fixedHeight = 0;
            for (int i = 0; i < n; i++)
            {
                Row r = rows.List[i];
                if (i >= rows.Fixed)
                {
                    if (r.Level > hideBelow)
                    {
                        tops[i] = int.MinValue;
                        continue;
                    }
                    hideBelow = r.IsNode && r.Collapsed ? r.Level : int.MaxValue;
                }
                tops[i] = y;
                y += r.Height;
                if (i < rows.Fixed)
                {
                    fixedHeight = y;
                }
            }
            scrollY = Math.Max(0, Math.Min(scrollY, y - ClientSize.Height));
            for (int i = rows.Fixed; i < n; i++)
            {
                if (tops[i] != int.MinValue)
                {
                    tops[i] -= scrollY;
                }
            }
            int m = cols.List.Count;
            lefts = new int[m];
            widths = new int[m];
            int x = 0;
            for (int c = 0; c < m; c++)
            {
                lefts[c] = x;
                widths[c] = cols.List[c].Width;
                x += widths[c];
            }
            if (ExtendLastCol && m > 0 && x < ClientSize.Width)
            {
                widths[m - 1] += ClientSize.Width - x;
            }
        }

        private Rectangle CellRect(int r, int c)
        {
            if (tops[r] == int.MinValue)
            {
                return Rectangle.Empty;
            }
            return new Rectangle(lefts[c], tops[r], widths[c], rows.List[r].Height);
        }

        /// <summary>
        /// The show argument is ignored here, whereas in C1FlexGrid true scrolls the cell into view
        /// before its rectangle is returned.
        /// </summary>
        public Rectangle GetCellRect(int r, int c, bool show)
        {
            Measure();
            return CellRect(r, c);
        }

        public HitTestInfo HitTest(int x, int y)
        {
            Measure();
            int hr = -1;
            int hc = -1;
            for (int i = 0; i < tops.Length; i++)
            {
                bool covered = i >= rows.Fixed && y < fixedHeight;
                if (tops[i] != int.MinValue && !covered && y >= tops[i] && y < tops[i] + rows.List[i].Height)
                {
                    hr = i;
                    break;
                }
            }
            for (int c = 0; c < lefts.Length; c++)
            {
                if (x >= lefts[c] && x < lefts[c] + widths[c])
                {
                    hc = c;
                    break;
                }
            }
            bool cell = hr >= 0 && hc >= 0;
            return new HitTestInfo(cell ? HitTestTypeEnum.Cell : HitTestTypeEnum.None, hr, hc);
        }

        /// <summary>
        /// Only a mouse click moves the current cell here. There is no keyboard navigation, no cell
        /// editing and no row or column change event, and C1FlexGrid provides all of these.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            HitTestInfo h = HitTest(e.X, e.Y);
            if (h.Type == HitTestTypeEnum.Cell && h.Row >= rows.Fixed && h.Column >= cols.Fixed)
            {
                row = h.Row;
                col = h.Column;
                Invalidate();
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Scrolling works only by mouse wheel in this stub, which draws no scroll bars, while
        /// C1FlexGrid shows them when the content does not fit.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            scrollY -= e.Delta / 120 * rows.DefaultSize * 3;
            Invalidate();
            base.OnMouseWheel(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Measure();
            using (SolidBrush b = new SolidBrush(Pick(styles.EmptyArea.BackColor, BackColor)))
            {
                g.FillRectangle(b, ClientRectangle);
            }
            for (int r = 0; r < tops.Length; r++)
            {
                if (tops[r] == int.MinValue || tops[r] >= ClientSize.Height)
                {
                    continue;
                }
                if (r >= rows.Fixed)
                {
                    g.SetClip(Rectangle.FromLTRB(0, fixedHeight, ClientSize.Width, ClientSize.Height));
                }
                for (int c = 0; c < lefts.Length; c++)
                {
                    DrawCell(g, r, c, CellRect(r, c));
                }
                g.ResetClip();
            }
            if (BorderStyle != BorderStyleEnum.None)
            {
                g.DrawRectangle(SystemPens.ControlDark, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
            }
        }

        private void DrawCell(Graphics g, int r, int c, Rectangle rc)
        {
            Row rw = rows.List[r];
            bool isFixed = r < rows.Fixed || c < cols.Fixed;
            bool selected = r == row && (c == col || SelectionMode == SelectionModeEnum.Row);
            CellStyle st = isFixed ? styles.Fixed : selected ? styles.Highlight : styles.Normal;
            if (DrawMode == DrawModeEnum.OwnerDraw && OwnerDrawCell != null)
            {
                OwnerDrawCellEventArgs a = new OwnerDrawCellEventArgs(r, c, st);
                OwnerDrawCell(this, a);
                st = a.Style ?? st;
            }
            using (SolidBrush b = new SolidBrush(Pick(st.BackColor, BackColor)))
            {
                g.FillRectangle(b, rc);
            }
            using (Pen p = new Pen(isFixed ? SystemColors.ControlDark : Color.FromArgb(218, 220, 221)))
            {
                g.DrawLine(p, rc.Right - 1, rc.Top, rc.Right - 1, rc.Bottom - 1);
                g.DrawLine(p, rc.Left, rc.Bottom - 1, rc.Right - 1, rc.Bottom - 1);
            }
            int x = rc.X + 2;
            // Tree.Style and Tree.LineStyle are never read, so no connecting lines are drawn here,
            // while C1FlexGrid draws them when the Lines flag is set.
            if (c == TreeColumn && rw.IsNode)
            {
                x += rw.NodeLevel * Indent;
                bool hasChildren = r + 1 < rows.List.Count && rows.List[r + 1].Level > rw.Level;
                if (hasChildren)
                {
                    DrawSymbol(g, x, rc.Y + rc.Height / 2, rw.Collapsed);
                }
                x += Indent;
            }
            Image img;
            if (rw.Images.TryGetValue(c, out img) && img != null)
            {
                int h = Math.Min(img.Height, rc.Height - 2);
                int w = img.Height == 0 ? 0 : img.Width * h / img.Height;
                g.DrawImage(img, x, rc.Y + (rc.Height - h) / 2, w, h);
                x += w + 3;
            }
            object v = this[r, c];
            if (v == null || x >= rc.Right)
            {
                return;
            }
            Rectangle tr = Rectangle.FromLTRB(x, rc.Top, rc.Right - 2, rc.Bottom);
            using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap))
            using (SolidBrush b = new SolidBrush(Pick(st.ForeColor, ForeColor)))
            {
                sf.LineAlignment = StringAlignment.Center;
                sf.Trimming = StringTrimming.EllipsisCharacter;
                // Here alignment changes only when TextAlignFixed is CenterCenter, and all other
                // text stays left-aligned, while C1FlexGrid's default general alignment puts
                // numbers on the right.
                if (isFixed && cols.List[c].TextAlignFixed == TextAlignEnum.CenterCenter)
                {
                    sf.Alignment = StringAlignment.Center;
                }
                g.DrawString(v.ToString(), st.Font ?? Font, b, tr, sf);
            }
        }

        private static void DrawSymbol(Graphics g, int x, int cy, bool collapsed)
        {
            Rectangle box = new Rectangle(x, cy - 4, 8, 8);
            g.FillRectangle(Brushes.White, box);
            g.DrawRectangle(Pens.Gray, box);
            g.DrawLine(Pens.Black, x + 2, cy, x + 6, cy);
            if (collapsed)
            {
                g.DrawLine(Pens.Black, x + 4, cy - 2, x + 4, cy + 2);
            }
        }

        private static Color Pick(Color color, Color fallback)
        {
            return color.IsEmpty ? fallback : color;
        }
    }
}
