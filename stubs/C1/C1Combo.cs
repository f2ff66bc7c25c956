// Stand-in for the third-party C1Combo control (C1List), written for this project.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1List
{
    public enum LineStyleEnum { None }

    public enum DataModeEnum { AddItem }

    public class LineInfo
    {
        public LineStyleEnum Style { get; set; }
    }

    // A drop-down list of strings; TextChanged is raised when the selection changes.
    public class C1Combo : Control, ISupportInitialize
    {
        private readonly ComboBox box = new ComboBox();
        private readonly List<Image> images = new List<Image>();
        private readonly LineInfo rowDivider = new LineInfo();

        public C1Combo()
        {
            box.DropDownStyle = ComboBoxStyle.DropDownList;
            box.Dock = DockStyle.Fill;
            box.SelectedIndexChanged += delegate { OnTextChanged(EventArgs.Empty); };
            Controls.Add(box);
        }

        public char AddItemSeparator { get; set; }
        public string Caption { get; set; }
        /// <summary>
        /// In this stub, CharacterCasing, MaxLength, MatchEntryTimeout and the other plain
        /// auto-properties are only stored and change nothing on screen, unlike the library
        /// control, which applies them to its editor.
        /// </summary>
        public CharacterCasing CharacterCasing { get; set; }
        public DataModeEnum DataMode { get; set; }
        public Color DeadAreaBackColor { get; set; }
        public Color RowSubDividerColor { get; set; }
        public long MatchEntryTimeout { get; set; }
        public int MaxLength { get; set; }
        public Cursor MouseCursor { get; set; }
        public string PropBag { get; set; }
        public bool ColumnHeaders { get; set; }

        public List<Image> Images => images;
        public LineInfo RowDivider => rowDivider;

        public Color EditorBackColor
        {
            get { return box.BackColor; }
            set { box.BackColor = value; }
        }

        public Color EditorForeColor
        {
            get { return box.ForeColor; }
            set { box.ForeColor = value; }
        }

        // 只保存：Mono 的下拉列表在设了这种字体后画不出各行
        public Font EditorFont { get; set; }

        public short MaxDropDownItems
        {
            get { return (short)box.MaxDropDownItems; }
            set { box.MaxDropDownItems = Math.Max((short)1, value); }
        }

        // The list is never narrower than the control.
        public int ColumnWidth
        {
            get { return box.DropDownWidth; }
            set { box.DropDownWidth = Math.Max(Math.Max(1, Width), value); }
        }

        public int SelectedIndex
        {
            get { return box.SelectedIndex; }
            set { box.SelectedIndex = value; }
        }

        public override string Text
        {
            get { return box.SelectedItem as string ?? ""; }
            set { box.SelectedItem = value; }
        }

        public void AddItem(string item)
        {
            box.Items.Add(item);
        }

        public void ClearItems()
        {
            box.Items.Clear();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
