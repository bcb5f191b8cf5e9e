// Stand-in for the vendor toolkit's Resco.Controls.AdvancedList namespace: a list control that draws
// every data row from a row template of cells (text, image and button cells fed by the row's
// strings), with taps, an active row, selection, scrolling and header and footer rows.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Resco.Controls.AdvancedList
{
    /// <summary>
    /// Where a cell places its content; the values are those of ContentAlignment.
    /// </summary>
    public enum Alignment
    {
        MiddleLeft = ContentAlignment.MiddleLeft,
        Center = ContentAlignment.MiddleCenter,
        TopRight = ContentAlignment.TopRight
    }

    public enum SelectionMode
    {
        /// <summary>Only the active row is selected.</summary>
        One,
        /// <summary>A tap toggles the tapped row's selection; any number of rows can be selected.</summary>
        MultiSimple
    }

    public delegate void RowEventHandler(object sender, RowEventArgs e);

    public delegate void CellEventHandler(object sender, CellEventArgs e);

    public delegate void ButtonEventHandler(object sender, CellEventArgs e);

    public class RowEventArgs : EventArgs
    {
        public RowEventArgs(int rowIndex, Row dataRow)
        {
            RowIndex = rowIndex;
            DataRow = dataRow;
        }

        public int RowIndex { get; private set; }

        public Row DataRow { get; private set; }
    }

    public class CellEventArgs : EventArgs
    {
        /// <param name="dataRow">The tapped row.</param>
        /// <param name="cell">The tapped cell, or null when no cell was hit.</param>
        /// <param name="rowIndex">The row's index in DataRows; -1 for the header or footer row.</param>
        /// <param name="cellIndex">The cell's index in its row template's CellTemplates; -1 for none.</param>
        /// <param name="offsetY">How far below the row's top the tap was, in pixels.</param>
        public CellEventArgs(Row dataRow, Cell cell, int rowIndex, int cellIndex, int offsetY)
        {
            DataRow = dataRow;
            Cell = cell;
            RowIndex = rowIndex;
            CellIndex = cellIndex;
            OffsetY = offsetY;
        }

        public Row DataRow { get; private set; }

        public Cell Cell { get; private set; }

        public int RowIndex { get; private set; }

        public int CellIndex { get; private set; }

        public int OffsetY { get; private set; }
    }

    /// <summary>
    /// Where a cell takes its data from: a constant, or the row's string in a column.
    /// </summary>
    public class CellSource
    {
        public int ColumnIndex { get; set; }

        public string ConstantData { get; set; }

        internal string GetData(string[] data)
        {
            if (ConstantData != null)
            {
                return ConstantData;
            }
            return data != null && ColumnIndex >= 0 && ColumnIndex < data.Length ? data[ColumnIndex] : null;
        }
    }

    /// <summary>
    /// A cell of a row template, placed in the row by its bounds; a width or height of -1 reaches
    /// the row's right or bottom edge.
    /// </summary>
    public abstract class Cell
    {
        protected Cell()
        {
            CellSource = new CellSource();
            Size = new Size(-1, -1);
        }

        public CellSource CellSource { get; private set; }

        public Point Location { get; set; }

        public Size Size { get; set; }

        public Rectangle Bounds
        {
            get { return new Rectangle(Location, Size); }
            set
            {
                Location = value.Location;
                Size = value.Size;
            }
        }

        public Alignment Alignment { get; set; }

        public AnchorStyles Anchor { get; set; }

        public Color BackColor { get; set; }

        public Color ForeColor { get; set; }

        public string DesignName { get; set; }

        internal Rectangle Place(Rectangle row)
        {
            var width = Size.Width < 0 ? row.Width - Location.X : Size.Width;
            var height = Size.Height < 0 ? row.Height - Location.Y : Size.Height;
            return new Rectangle(row.X + Location.X, row.Y + Location.Y, width, height);
        }

        internal Color TextColor(RowTemplate template, Control list)
        {
            if (!ForeColor.IsEmpty)
            {
                return ForeColor;
            }
            return template.ForeColor.IsEmpty ? list.ForeColor : template.ForeColor;
        }

        internal abstract void Draw(Graphics graphics, Rectangle bounds, Row row, RowTemplate template, AdvancedList list, bool pressed);
    }

    /// <summary>
    /// Shows the row's string from its source column.
    /// </summary>
    public class TextCell : Cell
    {
        public Font TextFont { get; set; }

        internal override void Draw(Graphics graphics, Rectangle bounds, Row row, RowTemplate template, AdvancedList list, bool pressed)
        {
            Painter.Fill(graphics, BackColor, bounds);
            Painter.Text(graphics, CellSource.GetData(row.StringData), TextFont ?? list.Font, TextColor(template, list), bounds,
                Painter.ToContentAlignment((int)Alignment));
        }
    }

    /// <summary>
    /// Shows the image of its image list whose index is the cell's data.
    /// </summary>
    public class ImageCell : Cell
    {
        public bool AutoResize { get; set; }

        /// <summary>
        /// Leaves out the colour of the image's top left pixel.
        /// </summary>
        public bool AutoTransparent { get; set; }

        public Color TransparentColor { get; set; }

        public ImageListEx ImageList { get; set; }

        public int ImageIndex { get; set; }

        public int ImageListIndex { get; set; }

        internal override void Draw(Graphics graphics, Rectangle bounds, Row row, RowTemplate template, AdvancedList list, bool pressed)
        {
            Painter.Fill(graphics, BackColor, bounds);
            int index;
            if (ImageList == null || !int.TryParse(CellSource.GetData(row.StringData), out index) || index < 0 || index >= ImageList.Images.Count)
            {
                return;
            }
            var image = ImageList.Images[index];
            var transparent = !TransparentColor.IsEmpty ? TransparentColor : AutoTransparent ? Painter.CornerColor(image) : Color.Empty;
            Painter.Image(graphics, image, bounds, Painter.ToContentAlignment((int)Alignment), AutoResize, ImageList.ImageSize, transparent);
        }
    }

    /// <summary>
    /// A button in the row; a tap on it raises the list's ButtonClick.
    /// </summary>
    public class ButtonCell : Cell
    {
        public string Text { get; set; }

        public Font TextFont { get; set; }

        public Color BorderColor { get; set; }

        public Color PressedBackColor { get; set; }

        public Color PressedBorderColor { get; set; }

        public bool Selectable { get; set; }

        internal override void Draw(Graphics graphics, Rectangle bounds, Row row, RowTemplate template, AdvancedList list, bool pressed)
        {
            var back = pressed ? PressedBackColor : BackColor;
            var border = pressed ? PressedBorderColor : BorderColor;
            Painter.Fill(graphics, back.IsEmpty ? (pressed ? SystemColors.ControlDark : SystemColors.Control) : back, bounds);
            Painter.Frame(graphics, border.IsEmpty ? SystemColors.ControlDarkDark : border, bounds);
            Painter.Text(graphics, Text, TextFont ?? list.Font, TextColor(template, list), bounds, ContentAlignment.MiddleCenter);
        }
    }

    /// <summary>
    /// How a row looks: its height, colours and cells.
    /// </summary>
    public class RowTemplate
    {
        public RowTemplate()
        {
            CellTemplates = new Collection<Cell>();
            Height = 16;
        }

        public Collection<Cell> CellTemplates { get; private set; }

        public int Height { get; set; }

        public string Name { get; set; }

        public Color BackColor { get; set; }

        public Color ForeColor { get; set; }
    }

    /// <summary>
    /// A data row: its strings, and the templates it is drawn with when unselected and selected.
    /// </summary>
    public class Row
    {
        private int _templateIndex;
        private int _selectedTemplateIndex;
        private bool _selected;

        public Row(int templateIndex, int selectedTemplateIndex, string[] data)
        {
            _templateIndex = templateIndex;
            _selectedTemplateIndex = selectedTemplateIndex;
            StringData = data ?? new string[0];
        }

        /// <summary>
        /// The designer's form of the constructor. The two indexes after the templates are not
        /// shown to matter by any caller, so they are not used.
        /// </summary>
        public Row(int templateIndex, int selectedTemplateIndex, int designerIndex1, int designerIndex2, ICollection data)
            : this(templateIndex, selectedTemplateIndex, data == null ? null : data.Cast<object>().Select(item => item == null ? null : item.ToString()).ToArray())
        {
        }

        internal AdvancedList Owner { get; set; }

        public string[] StringData { get; private set; }

        public int TemplateIndex
        {
            get { return _templateIndex; }
            set
            {
                _templateIndex = value;
                Redraw();
            }
        }

        public int SelectedTemplateIndex
        {
            get { return _selectedTemplateIndex; }
            set
            {
                _selectedTemplateIndex = value;
                Redraw();
            }
        }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                Redraw();
            }
        }

        /// <summary>
        /// Removes the row from its list.
        /// </summary>
        public void Delete()
        {
            if (Owner != null)
            {
                Owner.DataRows.Remove(this);
            }
        }

        private void Redraw()
        {
            if (Owner != null)
            {
                Owner.RowsChanged();
            }
        }
    }

    /// <summary>
    /// The header or footer row; a template index of -1 hides it.
    /// </summary>
    public class HeaderRow : Row
    {
        public HeaderRow(int templateIndex, string[] data)
            : base(templateIndex, templateIndex, data)
        {
        }
    }

    /// <summary>
    /// The list's rows; Add returns the new row's index.
    /// </summary>
    public class RowCollection : Collection<Row>
    {
        private readonly AdvancedList _owner;

        internal RowCollection(AdvancedList owner)
        {
            _owner = owner;
        }

        public new int Add(Row row)
        {
            base.Add(row);
            return Count - 1;
        }

        protected override void InsertItem(int index, Row item)
        {
            if (item.Owner != null && item.Owner != _owner)
            {
                item.Owner.DataRows.Remove(item);
            }
            item.Owner = _owner;
            base.InsertItem(index, item);
            _owner.RowsChanged();
        }

        protected override void SetItem(int index, Row item)
        {
            this[index].Owner = null;
            item.Owner = _owner;
            base.SetItem(index, item);
            _owner.RowsChanged();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Owner = null;
            base.RemoveItem(index);
            _owner.RowsChanged();
        }

        protected override void ClearItems()
        {
            foreach (var row in this)
            {
                row.Owner = null;
            }
            base.ClearItems();
            _owner.RowsChanged();
        }
    }

    /// <summary>
    /// The list control. A tap on a row makes it the active row, selects it (toggles it when
    /// several rows can be selected), raises RowSelect and then CellClick; a tap on a button cell
    /// raises ButtonClick only. Dragging scrolls. Keys are left to the form that holds the list.
    /// </summary>
    public class AdvancedList : Control
    {
        private readonly TouchScroller _scroller = new TouchScroller();
        private Row _activeRow;
        private HeaderRow _headerRow;
        private HeaderRow _footerRow;
        private BorderStyle _borderStyle;
        private bool _showHeader;
        private bool _showFooter;
        private int _scrollY;
        private int _updateDepth;
        private bool _redrawSuspended;
        private Row _pressedRow;
        private int _pressedCell = -1;

        public AdvancedList()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            DataRows = new RowCollection(this);
            Templates = new Collection<RowTemplate>();
            HeaderRow = new HeaderRow(-1, new string[0]);
            FooterRow = new HeaderRow(-1, new string[0]);
        }

        public event RowEventHandler RowSelect;

        public event ButtonEventHandler ButtonClick;

        public event CellEventHandler CellClick;

        /// <summary>
        /// Raised whenever the active row changes, whether by a tap, by code or by the active row
        /// being removed.
        /// </summary>
        public event EventHandler ActiveRowChanged;

        public RowCollection DataRows { get; private set; }

        public Collection<RowTemplate> Templates { get; private set; }

        public HeaderRow HeaderRow
        {
            get { return _headerRow; }
            set
            {
                _headerRow = value;
                if (value != null)
                {
                    value.Owner = this;
                }
                RowsChanged();
            }
        }

        public HeaderRow FooterRow
        {
            get { return _footerRow; }
            set
            {
                _footerRow = value;
                if (value != null)
                {
                    value.Owner = this;
                }
                RowsChanged();
            }
        }

        public bool ShowHeader
        {
            get { return _showHeader; }
            set
            {
                _showHeader = value;
                RowsChanged();
            }
        }

        public bool ShowFooter
        {
            get { return _showFooter; }
            set
            {
                _showFooter = value;
                RowsChanged();
            }
        }

        public BorderStyle BorderStyle
        {
            get { return _borderStyle; }
            set
            {
                _borderStyle = value;
                Invalidate();
            }
        }

        public SelectionMode SelectionMode { get; set; }

        public bool MultiSelect { get; set; }

        public bool AutoSelectRow { get; set; }

        public bool ShowScrollbar { get; set; }

        public bool TouchScrolling { get; set; }

        public int TemplateIndex { get; set; }

        public int SelectedTemplateIndex { get; set; }

        public int ActiveTemplateIndex { get; set; }

        /// <summary>
        /// The active row's index, -1 for none. A value past either end is clamped; a change scrolls
        /// the row into view and raises ActiveRowChanged.
        /// </summary>
        public int ActiveRowIndex
        {
            get { return _activeRow == null ? -1 : DataRows.IndexOf(_activeRow); }
            set
            {
                var index = Math.Max(-1, Math.Min(value, DataRows.Count - 1));
                var row = index < 0 ? null : DataRows[index];
                if (!IsMultiSelect)
                {
                    foreach (var each in DataRows)
                    {
                        each.Selected = each == row;
                    }
                }
                if (row == _activeRow)
                {
                    return;
                }
                _activeRow = row;
                if (index >= 0)
                {
                    EnsureVisible(index);
                }
                RowsChanged();
                OnActiveRowChanged(EventArgs.Empty);
            }
        }

        public Row[] SelectedRows
        {
            get { return DataRows.Where(row => row.Selected).ToArray(); }
        }

        /// <summary>
        /// The first row that shows at the top, and how many of its pixels are scrolled out of view.
        /// </summary>
        public int TopRowIndex
        {
            get
            {
                int offset;
                return TopRow(out offset);
            }
        }

        public int TopRowOffset
        {
            get
            {
                int offset;
                TopRow(out offset);
                return offset;
            }
        }

        private bool IsMultiSelect
        {
            get { return MultiSelect || SelectionMode == SelectionMode.MultiSimple; }
        }

        /// <summary>
        /// Scrolls so that the given row shows at the top, moved up by the offset. A list scrolls
        /// only vertically, so the horizontal position is not used.
        /// </summary>
        public void SetScrollPos(int topRowIndex, int horizontalPosition, int topRowOffset)
        {
            ScrollTo(RowTop(Math.Max(0, Math.Min(topRowIndex, DataRows.Count))) + topRowOffset);
        }

        public void EnsureVisible(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= DataRows.Count)
            {
                return;
            }
            var area = RowsArea();
            if (area.Height <= 0)
            {
                return;
            }
            var top = RowTop(rowIndex);
            var bottom = top + RowHeight(DataRows[rowIndex]);
            if (top < _scrollY)
            {
                ScrollTo(top);
            }
            else if (bottom > _scrollY + area.Height)
            {
                ScrollTo(bottom - area.Height);
            }
        }

        public void BeginUpdate()
        {
            _updateDepth++;
        }

        public void EndUpdate()
        {
            _updateDepth = Math.Max(0, _updateDepth - 1);
            RowsChanged();
        }

        public void SuspendRedraw()
        {
            _redrawSuspended = true;
        }

        public void ResumeRedraw()
        {
            _redrawSuspended = false;
            RowsChanged();
        }

        /// <summary>
        /// A tap on the given cell of the given row (-1 for the header row), as a user's tap on it.
        /// </summary>
        internal void PerformTap(int rowIndex, int cellIndex)
        {
            Tap(rowIndex, cellIndex, 0);
        }

        internal void RowsChanged()
        {
            if (_activeRow != null && _activeRow.Owner != this)
            {
                _activeRow = null;
                OnActiveRowChanged(EventArgs.Empty);
            }
            ScrollTo(_scrollY);
            if (_updateDepth == 0 && !_redrawSuspended)
            {
                Invalidate();
            }
        }

        protected virtual void OnActiveRowChanged(EventArgs e)
        {
            var handler = ActiveRowChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ScrollTo(_scrollY);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            _scroller.Press(e.Location, _scrollY);
            int rowIndex, cellIndex, offsetY;
            var row = HitTest(e.Location, out rowIndex, out cellIndex, out offsetY);
            var template = row == null ? null : TemplateFor(row);
            if (template != null && cellIndex >= 0 && template.CellTemplates[cellIndex] is ButtonCell)
            {
                _pressedRow = row;
                _pressedCell = cellIndex;
                Invalidate();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var scroll = _scroller.Move(e.Location);
            if (scroll.HasValue && TouchScrolling)
            {
                ReleaseButton();
                ScrollTo(scroll.Value);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            ReleaseButton();
            if (!_scroller.Release())
            {
                return;
            }
            int rowIndex, cellIndex, offsetY;
            if (HitTest(e.Location, out rowIndex, out cellIndex, out offsetY) != null)
            {
                Tap(rowIndex, cellIndex, offsetY);
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            ScrollTo(_scrollY - e.Delta / 3);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var graphics = e.Graphics;
            var area = RowsArea();
            var state = graphics.Save();
            graphics.SetClip(area);
            var top = area.Y - _scrollY;
            foreach (var row in DataRows)
            {
                var height = RowHeight(row);
                if (top + height > area.Y && top < area.Bottom)
                {
                    DrawRow(graphics, row, new Rectangle(area.X, top, area.Width, height));
                }
                top += height;
            }
            graphics.Restore(state);
            if (ShownHeight(HeaderRow, ShowHeader) > 0)
            {
                DrawRow(graphics, HeaderRow, new Rectangle(0, 0, ClientSize.Width, area.Y));
            }
            if (ShownHeight(FooterRow, ShowFooter) > 0)
            {
                DrawRow(graphics, FooterRow, new Rectangle(0, area.Bottom, ClientSize.Width, ClientSize.Height - area.Bottom));
            }
            if (BorderStyle != BorderStyle.None)
            {
                Painter.Frame(graphics, SystemColors.WindowFrame, ClientRectangle);
            }
        }

        private void Tap(int rowIndex, int cellIndex, int offsetY)
        {
            var row = rowIndex == -1 ? HeaderRow : rowIndex >= 0 && rowIndex < DataRows.Count ? DataRows[rowIndex] : null;
            if (row == null)
            {
                return;
            }
            var template = TemplateFor(row);
            var cell = template != null && cellIndex >= 0 && cellIndex < template.CellTemplates.Count ? template.CellTemplates[cellIndex] : null;
            var args = new CellEventArgs(row, cell, rowIndex, cell == null ? -1 : cellIndex, offsetY);
            if (cell is ButtonCell)
            {
                var buttonHandler = ButtonClick;
                if (buttonHandler != null)
                {
                    buttonHandler(this, args);
                }
                return;
            }
            if (rowIndex >= 0)
            {
                ActiveRowIndex = rowIndex;
                if (IsMultiSelect)
                {
                    row.Selected = !row.Selected;
                }
                var rowHandler = RowSelect;
                if (rowHandler != null)
                {
                    rowHandler(this, new RowEventArgs(rowIndex, row));
                }
            }
            var cellHandler = CellClick;
            if (cellHandler != null)
            {
                cellHandler(this, args);
            }
        }

        private Row HitTest(Point point, out int rowIndex, out int cellIndex, out int offsetY)
        {
            rowIndex = -1;
            cellIndex = -1;
            offsetY = 0;
            var area = RowsArea();
            if (point.Y < area.Y)
            {
                return HitCell(HeaderRow, new Rectangle(0, 0, ClientSize.Width, area.Y), point, out cellIndex, out offsetY);
            }
            if (point.Y >= area.Bottom)
            {
                return HitCell(FooterRow, new Rectangle(0, area.Bottom, ClientSize.Width, ClientSize.Height - area.Bottom), point, out cellIndex, out offsetY);
            }
            var top = area.Y - _scrollY;
            for (var index = 0; index < DataRows.Count; index++)
            {
                var height = RowHeight(DataRows[index]);
                if (point.Y >= top && point.Y < top + height)
                {
                    rowIndex = index;
                    return HitCell(DataRows[index], new Rectangle(area.X, top, area.Width, height), point, out cellIndex, out offsetY);
                }
                top += height;
            }
            return null;
        }

        private Row HitCell(Row row, Rectangle bounds, Point point, out int cellIndex, out int offsetY)
        {
            cellIndex = -1;
            offsetY = point.Y - bounds.Y;
            var template = TemplateFor(row);
            if (template == null)
            {
                return row;
            }
            // Later cells are drawn over earlier ones, so they are hit first.
            for (var index = template.CellTemplates.Count - 1; index >= 0; index--)
            {
                if (template.CellTemplates[index].Place(bounds).Contains(point))
                {
                    cellIndex = index;
                    break;
                }
            }
            return row;
        }

        private void DrawRow(Graphics graphics, Row row, Rectangle bounds)
        {
            var template = TemplateFor(row);
            if (template == null)
            {
                return;
            }
            Painter.Fill(graphics, template.BackColor, bounds);
            for (var index = 0; index < template.CellTemplates.Count; index++)
            {
                var cell = template.CellTemplates[index];
                cell.Draw(graphics, cell.Place(bounds), row, template, this, row == _pressedRow && index == _pressedCell);
            }
        }

        private void ReleaseButton()
        {
            if (_pressedRow != null)
            {
                _pressedRow = null;
                _pressedCell = -1;
                Invalidate();
            }
        }

        private RowTemplate TemplateFor(Row row)
        {
            var index = row.Selected ? row.SelectedTemplateIndex : row.TemplateIndex;
            return index >= 0 && index < Templates.Count ? Templates[index] : null;
        }

        private int RowHeight(Row row)
        {
            var template = TemplateFor(row);
            return template == null ? 0 : template.Height;
        }

        private int ShownHeight(HeaderRow row, bool show)
        {
            return show && row != null ? RowHeight(row) : 0;
        }

        private Rectangle RowsArea()
        {
            var header = ShownHeight(HeaderRow, ShowHeader);
            var footer = ShownHeight(FooterRow, ShowFooter);
            return new Rectangle(0, header, ClientSize.Width, Math.Max(0, ClientSize.Height - header - footer));
        }

        private int RowTop(int rowIndex)
        {
            var top = 0;
            for (var index = 0; index < rowIndex && index < DataRows.Count; index++)
            {
                top += RowHeight(DataRows[index]);
            }
            return top;
        }

        private int TopRow(out int offset)
        {
            var top = 0;
            for (var index = 0; index < DataRows.Count; index++)
            {
                var height = RowHeight(DataRows[index]);
                if (top + height > _scrollY)
                {
                    offset = _scrollY - top;
                    return index;
                }
                top += height;
            }
            offset = 0;
            return 0;
        }

        private void ScrollTo(int scrollY)
        {
            var maximum = Math.Max(0, RowTop(DataRows.Count) - RowsArea().Height);
            scrollY = Math.Max(0, Math.Min(scrollY, maximum));
            if (scrollY != _scrollY)
            {
                _scrollY = scrollY;
                if (_updateDepth == 0 && !_redrawSuspended)
                {
                    Invalidate();
                }
            }
        }
    }
}
