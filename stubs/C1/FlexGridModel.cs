// Stand-in for the third-party C1FlexGrid control: rows, nodes, columns and styles, written for this project.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace C1.Win.C1FlexGrid.Util.BaseControls
{
    public enum BorderStyleEnum { None, FixedSingle }
}

namespace C1.Win.C1FlexGrid
{
    public enum DrawModeEnum { Normal, OwnerDraw }

    public enum SelectionModeEnum { Default, Row }

    public enum VisualStyle { Custom, Office2007Blue }

    public enum TextAlignEnum { CenterCenter, LeftCenter }

    /// <summary>
    /// HitTest gives only None or Cell here, whereas C1FlexGrid also reports areas such as column
    /// and row headers.
    /// </summary>
    public enum HitTestTypeEnum { None, Cell }

    public enum NodeTypeEnum { LastChild }

    [Flags]
    public enum TreeStyleFlags { None = 0, Lines = 1, Symbols = 2, ButtonBar = 4 }

    public class Row
    {
        internal readonly C1FlexGrid Grid;
        internal readonly Dictionary<int, object> Cells = new Dictionary<int, object>();
        internal readonly Dictionary<int, Image> Images = new Dictionary<int, Image>();
        internal bool IsNode;
        internal int NodeLevel;
        internal bool Collapsed;
        internal object Key;
        private int height = -1;
        private Node node;

        internal Row(C1FlexGrid grid)
        {
            Grid = grid;
        }

        public int Index => Grid.Rows.List.IndexOf(this);
        public Node Node => node ?? (node = new Node(this));

        public int Height
        {
            get { return height < 0 ? Grid.Rows.DefaultSize : height; }
            set { height = value; Grid.Invalidate(); }
        }

        // Plain rows count as children of any node above them.
        internal int Level => IsNode ? NodeLevel : int.MaxValue;
    }

    public class Node
    {
        private readonly Row row;

        internal Node(Row row)
        {
            this.row = row;
        }

        public Row Row => row;

        public object Key
        {
            get { return row.Key; }
            set { row.Key = value; }
        }

        public object Data
        {
            get { return row.Grid[row.Index, row.Grid.TreeColumn]; }
            set { row.Grid.SetData(row.Index, row.Grid.TreeColumn, value); }
        }

        public bool Collapsed
        {
            get { return row.Collapsed; }
            set { row.Collapsed = value; row.Grid.Invalidate(); }
        }

        // Inserts a child node after the last row below this one of a deeper level.
        public Node AddNode(NodeTypeEnum type, object data)
        {
            // The type argument is ignored, so the child always goes last among this node's
            // children. In C1FlexGrid the type chooses the position, for example FirstChild or
            // NextSibling.
            List<Row> list = row.Grid.Rows.List;
            int at = row.Index + 1;
            while (at < list.Count && list[at].Level > row.Level)
            {
                at++;
            }
            Row child = row.Grid.Rows.Insert(at);
            child.IsNode = true;
            child.NodeLevel = row.NodeLevel + 1;
            child.Node.Data = data;
            return child.Node;
        }
    }

    public class RowCollection
    {
        private readonly C1FlexGrid grid;
        internal readonly List<Row> List = new List<Row>();
        private int fixedCount = 1;
        private int defaultSize = 20;

        internal RowCollection(C1FlexGrid grid)
        {
            this.grid = grid;
            List.Add(new Row(grid));
        }

        public Row this[int index] => List[index];

        // Growing adds plain rows at the end, shrinking drops rows from the end.
        public int Count
        {
            get { return List.Count; }
            set
            {
                while (List.Count < value)
                {
                    List.Add(new Row(grid));
                }
                if (List.Count > value)
                {
                    List.RemoveRange(value, List.Count - value);
                }
                fixedCount = Math.Min(fixedCount, value);
                grid.RowsChanged();
            }
        }

        public int Fixed
        {
            get { return fixedCount; }
            set
            {
                fixedCount = value;
                if (Count < value)
                {
                    Count = value;
                }
                grid.Invalidate();
            }
        }

        public int DefaultSize
        {
            get { return defaultSize; }
            set { defaultSize = value; grid.Invalidate(); }
        }

        public Node AddNode(int level)
        {
            Row r = Insert(List.Count);
            r.IsNode = true;
            r.NodeLevel = level;
            return r.Node;
        }

        public void Remove(int index)
        {
            List.RemoveAt(index);
            grid.RowsChanged();
        }

        internal Row Insert(int index)
        {
            Row r = new Row(grid);
            List.Insert(index, r);
            grid.RowsChanged();
            return r;
        }
    }

    public class Column
    {
        internal int WidthValue = -1;

        /// <summary>
        /// AllowEditing is never read because this stub has no cell editor, whereas C1FlexGrid lets
        /// users edit cells where it is true.
        /// </summary>
        public bool AllowEditing { get; set; }
        public TextAlignEnum TextAlignFixed { get; set; }

        public int Width
        {
            get { return WidthValue < 0 ? 75 : WidthValue; }
            set { WidthValue = value; }
        }
    }

    public class ColumnCollection
    {
        internal readonly List<Column> List = new List<Column>();
        internal int Fixed;

        public Column this[int index] => List[index];

        internal void Reset(int count, int fixedCount)
        {
            List.Clear();
            for (int i = 0; i < count; i++)
            {
                List.Add(new Column());
            }
            Fixed = fixedCount;
        }
    }

    public class GridTree
    {
        public int Column { get; set; } = -1;
        public TreeStyleFlags Style { get; set; }
        public DashStyle LineStyle { get; set; }
    }

    // Empty colours and a null font mean the grid's own.
    public class CellStyle
    {
        private readonly C1FlexGrid grid;
        private Color backColor;
        private Color foreColor;
        private Font font;

        internal CellStyle(C1FlexGrid grid)
        {
            this.grid = grid;
        }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; grid.Invalidate(); }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; grid.Invalidate(); }
        }

        public Font Font
        {
            get { return font; }
            set { font = value; grid.Invalidate(); }
        }
    }

    public class CellStyleCollection
    {
        private readonly C1FlexGrid grid;
        private readonly Dictionary<string, CellStyle> styles = new Dictionary<string, CellStyle>();

        internal CellStyleCollection(C1FlexGrid grid)
        {
            // Only four styles are built in here. C1FlexGrid also predefines others such as
            // Alternate, Focus and Subtotal0, so looking one of those up by name throws
            // KeyNotFoundException in this stub.
            this.grid = grid;
            Add("Normal");
            Add("EmptyArea");
            Add("Fixed").BackColor = SystemColors.Control;
            CellStyle h = Add("Highlight");
            h.BackColor = SystemColors.Highlight;
            h.ForeColor = SystemColors.HighlightText;
        }

        public CellStyle Normal => styles["Normal"];
        public CellStyle EmptyArea => styles["EmptyArea"];
        internal CellStyle Fixed => styles["Fixed"];
        internal CellStyle Highlight => styles["Highlight"];
        public CellStyle this[string name] => styles[name];

        public CellStyle Add(string name)
        {
            CellStyle s = new CellStyle(grid);
            styles[name] = s;
            return s;
        }
    }

    public class HitTestInfo
    {
        internal HitTestInfo(HitTestTypeEnum type, int row, int column)
        {
            Type = type;
            Row = row;
            Column = column;
        }

        public HitTestTypeEnum Type { get; private set; }
        public int Row { get; private set; }
        public int Column { get; private set; }
    }

    public class OwnerDrawCellEventArgs : EventArgs
    {
        internal OwnerDrawCellEventArgs(int row, int col, CellStyle style)
        {
            Row = row;
            Col = col;
            Style = style;
        }

        public int Row { get; private set; }
        public int Col { get; private set; }
        public CellStyle Style { get; set; }
    }

    public delegate void OwnerDrawCellEventHandler(object sender, OwnerDrawCellEventArgs e);
}
