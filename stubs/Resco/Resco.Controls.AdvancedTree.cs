// Stand-in for the vendor toolkit's Resco.Controls.AdvancedTree namespace: a tree control that draws
// every shown node from a node template of cells, indented by level, with expanding, a selected
// node, taps that enter a node or press its button cell, arrow-key navigation and scrolling.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace Resco.Controls.AdvancedTree
{
    /// <summary>
    /// Where a cell places its content; the values are those of ContentAlignment.
    /// </summary>
    public enum Alignment
    {
        MiddleLeft = ContentAlignment.MiddleLeft
    }

    public enum FillDirection
    {
        LeftToRight
    }

    public delegate void ButtonEventHandler(object sender, CellEventArgs e);

    public delegate void NodeEnteredEventHandler(object sender, NodeEnteredEventArgs e);

    public class CellEventArgs : EventArgs
    {
        public CellEventArgs(Node node, Cell cell, int cellIndex)
        {
            Node = node;
            Cell = cell;
            CellIndex = cellIndex;
        }

        public Node Node { get; private set; }

        public Cell Cell { get; private set; }

        public int CellIndex { get; private set; }
    }

    public class NodeEnteredEventArgs : EventArgs
    {
        /// <param name="node">The entered node.</param>
        /// <param name="nodeIndex">The node's index among its siblings.</param>
        public NodeEnteredEventArgs(Node node, int nodeIndex)
        {
            Node = node;
            NodeIndex = nodeIndex;
        }

        public Node Node { get; private set; }

        public int NodeIndex { get; private set; }
    }

    /// <summary>
    /// A two-part gradient: the first colour fades into the second over the first half, the third
    /// into the fourth over the other half.
    /// </summary>
    public class GradientColor
    {
        public GradientColor(Color startColor, Color middleColor1, Color middleColor2, Color endColor, FillDirection fillDirection)
        {
            StartColor = startColor;
            MiddleColor1 = middleColor1;
            MiddleColor2 = middleColor2;
            EndColor = endColor;
            FillDirection = fillDirection;
        }

        public Color StartColor { get; private set; }

        public Color MiddleColor1 { get; private set; }

        public Color MiddleColor2 { get; private set; }

        public Color EndColor { get; private set; }

        public FillDirection FillDirection { get; private set; }
    }

    /// <summary>
    /// A cell of a node template, placed in the node's row by its location and size; a width or
    /// height of -1 reaches the row's right or bottom edge.
    /// </summary>
    public abstract class Cell
    {
        protected Cell()
        {
            CellSource = new Resco.Controls.AdvancedList.CellSource();
            Size = new Size(-1, -1);
        }

        public Resco.Controls.AdvancedList.CellSource CellSource { get; private set; }

        public Point Location { get; set; }

        public Size Size { get; set; }

        public Color BackColor { get; set; }

        public Color ForeColor { get; set; }

        public string DesignName { get; set; }

        internal Rectangle Place(Rectangle row)
        {
            var width = Size.Width < 0 ? row.Right - (row.X + Location.X) : Size.Width;
            var height = Size.Height < 0 ? row.Height - Location.Y : Size.Height;
            return new Rectangle(row.X + Location.X, row.Y + Location.Y, width, height);
        }

        internal Color TextColor(NodeTemplate template, Control tree)
        {
            if (!ForeColor.IsEmpty)
            {
                return ForeColor;
            }
            return template.ForeColor.IsEmpty ? tree.ForeColor : template.ForeColor;
        }

        internal abstract void Draw(Graphics graphics, Rectangle bounds, Node node, NodeTemplate template, AdvancedTree tree, bool pressed);
    }

    /// <summary>
    /// Shows the node's string from its source column.
    /// </summary>
    public class TextCell : Cell
    {
        public Alignment Alignment { get; set; }

        public Font TextFont { get; set; }

        internal override void Draw(Graphics graphics, Rectangle bounds, Node node, NodeTemplate template, AdvancedTree tree, bool pressed)
        {
            Painter.Fill(graphics, BackColor, bounds);
            Painter.Text(graphics, CellSource.GetData(node.StringData), TextFont ?? tree.Font, TextColor(template, tree), bounds,
                Painter.ToContentAlignment((int)Alignment));
        }
    }

    /// <summary>
    /// An image button in the node's row; a tap on it raises the tree's ButtonClick.
    /// </summary>
    public class ButtonCell : Cell
    {
        public Image ImageDefault { get; set; }

        public Image ImagePressed { get; set; }

        /// <summary>
        /// Where the image sits in the cell; left empty, the image is centred.
        /// </summary>
        public Point ImagePosition { get; set; }

        public Color TransparentColor { get; set; }

        public Color BorderColor { get; set; }

        public Color PressedBackColor { get; set; }

        internal override void Draw(Graphics graphics, Rectangle bounds, Node node, NodeTemplate template, AdvancedTree tree, bool pressed)
        {
            Painter.Fill(graphics, pressed ? PressedBackColor : BackColor, bounds);
            Painter.Frame(graphics, BorderColor, bounds);
            var image = pressed && ImagePressed != null ? ImagePressed : ImageDefault;
            if (image == null)
            {
                return;
            }
            var place = ImagePosition.IsEmpty
                ? Painter.Place(image.Size, bounds, ContentAlignment.MiddleCenter)
                : new Rectangle(bounds.X + ImagePosition.X, bounds.Y + ImagePosition.Y, image.Width, image.Height);
            place.Intersect(bounds);
            Painter.Image(graphics, image, place, ContentAlignment.TopLeft, false, place.Size, TransparentColor);
        }
    }

    /// <summary>
    /// How a node looks: its height, colours and cells.
    /// </summary>
    public class NodeTemplate
    {
        public NodeTemplate()
        {
            CellTemplates = new Collection<Cell>();
            Height = 16;
        }

        public Collection<Cell> CellTemplates { get; private set; }

        public int Height { get; set; }

        public string Name { get; set; }

        public Color BackColor { get; set; }

        public Color ForeColor { get; set; }

        public GradientColor GradientBackColor { get; set; }
    }

    /// <summary>
    /// The nodes of the tree or of a node. An index out of range throws IndexOutOfRangeException.
    /// </summary>
    public class NodeCollection : IEnumerable<Node>
    {
        private readonly List<Node> _nodes = new List<Node>();
        private readonly AdvancedTree _tree;
        private readonly Node _parent;

        internal NodeCollection(AdvancedTree tree, Node parent)
        {
            _tree = tree;
            _parent = parent;
        }

        public int Count
        {
            get { return _nodes.Count; }
        }

        internal Node Parent
        {
            get { return _parent; }
        }

        internal AdvancedTree Tree
        {
            get { return _tree ?? _parent.Tree; }
        }

        public Node this[int index]
        {
            get
            {
                if (index < 0 || index >= _nodes.Count)
                {
                    throw new IndexOutOfRangeException("There is no node at index " + index + ".");
                }
                return _nodes[index];
            }
        }

        public int Add(Node node)
        {
            if (node.Collection != null)
            {
                node.Collection.Remove(node);
            }
            node.Collection = this;
            _nodes.Add(node);
            Changed();
            return _nodes.Count - 1;
        }

        public void Clear()
        {
            foreach (var node in _nodes)
            {
                node.Collection = null;
            }
            _nodes.Clear();
            Changed();
        }

        public int IndexOf(Node node)
        {
            return _nodes.IndexOf(node);
        }

        public IEnumerator<Node> GetEnumerator()
        {
            return _nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal void Remove(Node node)
        {
            if (_nodes.Remove(node))
            {
                node.Collection = null;
                Changed();
            }
        }

        private void Changed()
        {
            var tree = Tree;
            if (tree != null)
            {
                tree.NodesChanged();
            }
        }
    }

    /// <summary>
    /// A node: its strings, its templates when unselected and selected, and its child nodes,
    /// which show while it is expanded.
    /// </summary>
    public class Node
    {
        private bool _expanded;

        public Node()
        {
            Nodes = new NodeCollection(null, this);
            StringData = new string[0];
        }

        /// <summary>
        /// The last value is not shown to matter by any caller (they all pass 1), so it is not used.
        /// </summary>
        public Node(int templateIndex, int selectedTemplateIndex, int designerValue)
            : this()
        {
            TemplateIndex = templateIndex;
            SelectedTemplateIndex = selectedTemplateIndex;
        }

        public NodeCollection Nodes { get; private set; }

        public string[] StringData { get; set; }

        public int TemplateIndex { get; set; }

        public int SelectedTemplateIndex { get; set; }

        public bool HidePlusMinus { get; set; }

        /// <summary>
        /// The depth in the tree: 0 for a node of the tree's own Nodes.
        /// </summary>
        public int Level
        {
            get { return Parent == null ? 0 : Parent.Level + 1; }
        }

        /// <summary>
        /// The node that holds this one; null for a node of the tree's own Nodes.
        /// </summary>
        public Node Parent
        {
            get { return Collection == null ? null : Collection.Parent; }
        }

        internal NodeCollection Collection { get; set; }

        internal AdvancedTree Tree
        {
            get { return Collection == null ? null : Collection.Tree; }
        }

        internal bool IsExpanded
        {
            get { return _expanded; }
            set
            {
                _expanded = value;
                var tree = Tree;
                if (tree != null)
                {
                    tree.NodesChanged();
                }
            }
        }

        /// <summary>
        /// Shows the child nodes.
        /// </summary>
        public void Expand()
        {
            IsExpanded = true;
        }

        /// <summary>
        /// Takes the node out of its parent.
        /// </summary>
        public void Remove()
        {
            if (Collection != null)
            {
                Collection.Remove(this);
            }
        }
    }

    /// <summary>
    /// The tree control. A tap on a node's button cell raises ButtonClick; a tap elsewhere on a
    /// node selects it and raises NodeEntered; a tap on the plus/minus sign expands or collapses
    /// it. With KeyNavigation the Up and Down keys move the selection over the shown nodes.
    /// </summary>
    public class AdvancedTree : Control
    {
        private readonly TouchScroller _scroller = new TouchScroller();
        private Node _selectedNode;
        private BorderStyle _borderStyle;
        private int _scrollY;
        private Node _pressedNode;
        private int _pressedCell = -1;

        public AdvancedTree()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            Nodes = new NodeCollection(this, null);
            Templates = new Collection<NodeTemplate>();
            PlusMinusSize = new Size(16, 16);
        }

        public event ButtonEventHandler ButtonClick;

        public event NodeEnteredEventHandler NodeEntered;

        public NodeCollection Nodes { get; private set; }

        public Collection<NodeTemplate> Templates { get; private set; }

        /// <summary>
        /// The selected node, or null. Selecting a node expands its parents and scrolls it into view.
        /// </summary>
        public Node SelectedNode
        {
            get { return _selectedNode; }
            set
            {
                _selectedNode = value != null && value.Tree == this ? value : null;
                if (_selectedNode != null)
                {
                    for (var parent = _selectedNode.Parent; parent != null; parent = parent.Parent)
                    {
                        parent.IsExpanded = true;
                    }
                    EnsureVisible(_selectedNode);
                }
                Invalidate();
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

        public bool KeyNavigation { get; set; }

        public int LevelIndentation { get; set; }

        public Image PlusImage { get; set; }

        public Image MinusImage { get; set; }

        public Size PlusMinusMargin { get; set; }

        public Size PlusMinusSize { get; set; }

        public Color PlusMinusTransparentColor { get; set; }

        public int ScrollbarWidth { get; set; }

        public bool ShowScrollbar { get; set; }

        public bool TouchScrolling { get; set; }

        /// <summary>
        /// A tap on the given cell of the node (-1 for no cell), as a user's tap on it.
        /// </summary>
        internal void PerformTap(Node node, int cellIndex)
        {
            Tap(node, cellIndex);
        }

        internal void NodesChanged()
        {
            if (_selectedNode != null && _selectedNode.Tree != this)
            {
                _selectedNode = null;
            }
            ScrollTo(_scrollY);
            Invalidate();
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

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || !KeyNavigation || (e.KeyCode != Keys.Up && e.KeyCode != Keys.Down))
            {
                return;
            }
            var shown = ShownNodes();
            if (shown.Count == 0)
            {
                return;
            }
            var index = shown.IndexOf(_selectedNode);
            index = e.KeyCode == Keys.Up ? Math.Max(0, index - 1) : Math.Min(shown.Count - 1, index + 1);
            SelectedNode = shown[index];
            e.Handled = true;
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
            Rectangle row;
            int cellIndex;
            bool onPlusMinus;
            var node = HitTest(e.Location, out row, out cellIndex, out onPlusMinus);
            var template = node == null ? null : TemplateFor(node);
            if (template != null && cellIndex >= 0 && template.CellTemplates[cellIndex] is ButtonCell)
            {
                _pressedNode = node;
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
            Rectangle row;
            int cellIndex;
            bool onPlusMinus;
            var node = HitTest(e.Location, out row, out cellIndex, out onPlusMinus);
            if (node == null)
            {
                return;
            }
            if (onPlusMinus)
            {
                node.IsExpanded = !node.IsExpanded;
                return;
            }
            Tap(node, cellIndex);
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
            var top = -_scrollY;
            foreach (var node in ShownNodes())
            {
                var height = NodeHeight(node);
                if (top + height > 0 && top < ClientSize.Height)
                {
                    DrawNode(graphics, node, new Rectangle(0, top, ClientSize.Width, height));
                }
                top += height;
            }
            if (BorderStyle != BorderStyle.None)
            {
                Painter.Frame(graphics, SystemColors.WindowFrame, ClientRectangle);
            }
        }

        private void Tap(Node node, int cellIndex)
        {
            var template = TemplateFor(node);
            var cell = template != null && cellIndex >= 0 && cellIndex < template.CellTemplates.Count ? template.CellTemplates[cellIndex] : null;
            if (cell is ButtonCell)
            {
                var buttonHandler = ButtonClick;
                if (buttonHandler != null)
                {
                    buttonHandler(this, new CellEventArgs(node, cell, cellIndex));
                }
                return;
            }
            SelectedNode = node;
            var enteredHandler = NodeEntered;
            if (enteredHandler != null)
            {
                enteredHandler(this, new NodeEnteredEventArgs(node, node.Collection.IndexOf(node)));
            }
        }

        private List<Node> ShownNodes()
        {
            var shown = new List<Node>();
            AddShown(Nodes, shown);
            return shown;
        }

        private static void AddShown(NodeCollection nodes, List<Node> shown)
        {
            foreach (var node in nodes)
            {
                shown.Add(node);
                if (node.IsExpanded)
                {
                    AddShown(node.Nodes, shown);
                }
            }
        }

        private NodeTemplate TemplateFor(Node node)
        {
            var index = node == _selectedNode ? node.SelectedTemplateIndex : node.TemplateIndex;
            return index >= 0 && index < Templates.Count ? Templates[index] : null;
        }

        private int NodeHeight(Node node)
        {
            var template = TemplateFor(node);
            return template == null ? 0 : template.Height;
        }

        /// <summary>
        /// Where the node's cells start: the indentation of its level and the room of the plus/minus sign.
        /// </summary>
        private int CellsLeft(Node node)
        {
            return node.Level * LevelIndentation + PlusMinusMargin.Width + PlusMinusSize.Width;
        }

        private Rectangle PlusMinusBounds(Node node, Rectangle row)
        {
            var x = node.Level * LevelIndentation + PlusMinusMargin.Width;
            return new Rectangle(x, row.Y + (row.Height - PlusMinusSize.Height) / 2, PlusMinusSize.Width, PlusMinusSize.Height);
        }

        private bool ShowsPlusMinus(Node node)
        {
            return !node.HidePlusMinus && node.Nodes.Count > 0;
        }

        private Node HitTest(Point point, out Rectangle row, out int cellIndex, out bool onPlusMinus)
        {
            cellIndex = -1;
            onPlusMinus = false;
            var top = -_scrollY;
            foreach (var node in ShownNodes())
            {
                var height = NodeHeight(node);
                if (point.Y >= top && point.Y < top + height)
                {
                    row = new Rectangle(0, top, ClientSize.Width, height);
                    if (ShowsPlusMinus(node) && PlusMinusBounds(node, row).Contains(point))
                    {
                        onPlusMinus = true;
                        return node;
                    }
                    var cells = new Rectangle(CellsLeft(node), top, Math.Max(0, ClientSize.Width - CellsLeft(node)), height);
                    var template = TemplateFor(node);
                    // Later cells are drawn over earlier ones, so they are hit first.
                    for (var index = template.CellTemplates.Count - 1; index >= 0; index--)
                    {
                        if (template.CellTemplates[index].Place(cells).Contains(point))
                        {
                            cellIndex = index;
                            break;
                        }
                    }
                    return node;
                }
                top += height;
            }
            row = Rectangle.Empty;
            return null;
        }

        private void DrawNode(Graphics graphics, Node node, Rectangle row)
        {
            var template = TemplateFor(node);
            if (template == null)
            {
                return;
            }
            if (!template.BackColor.IsEmpty || template.GradientBackColor == null)
            {
                Painter.Fill(graphics, template.BackColor, row);
            }
            else
            {
                var gradient = template.GradientBackColor;
                Painter.Gradient(graphics, gradient.StartColor, gradient.MiddleColor1, gradient.MiddleColor2, gradient.EndColor,
                    gradient.FillDirection == FillDirection.LeftToRight, row);
            }
            if (ShowsPlusMinus(node))
            {
                DrawPlusMinus(graphics, node, PlusMinusBounds(node, row), template);
            }
            var cells = new Rectangle(CellsLeft(node), row.Y, Math.Max(0, row.Width - CellsLeft(node)), row.Height);
            for (var index = 0; index < template.CellTemplates.Count; index++)
            {
                var cell = template.CellTemplates[index];
                cell.Draw(graphics, cell.Place(cells), node, template, this, node == _pressedNode && index == _pressedCell);
            }
        }

        private void DrawPlusMinus(Graphics graphics, Node node, Rectangle bounds, NodeTemplate template)
        {
            var image = node.IsExpanded ? MinusImage : PlusImage;
            if (image != null)
            {
                Painter.Image(graphics, image, bounds, ContentAlignment.MiddleCenter, false, image.Size, PlusMinusTransparentColor);
                return;
            }
            var box = Painter.Place(new Size(9, 9), bounds, ContentAlignment.MiddleCenter);
            var color = template.ForeColor.IsEmpty ? ForeColor : template.ForeColor;
            Painter.Frame(graphics, color, box);
            using (var pen = new Pen(color))
            {
                var middleY = box.Y + box.Height / 2;
                var middleX = box.X + box.Width / 2;
                graphics.DrawLine(pen, box.X + 2, middleY, box.Right - 3, middleY);
                if (!node.IsExpanded)
                {
                    graphics.DrawLine(pen, middleX, box.Y + 2, middleX, box.Bottom - 3);
                }
            }
        }

        private void ReleaseButton()
        {
            if (_pressedNode != null)
            {
                _pressedNode = null;
                _pressedCell = -1;
                Invalidate();
            }
        }

        private void EnsureVisible(Node node)
        {
            var top = 0;
            foreach (var shown in ShownNodes())
            {
                var height = NodeHeight(shown);
                if (shown == node)
                {
                    if (top < _scrollY)
                    {
                        ScrollTo(top);
                    }
                    else if (top + height > _scrollY + ClientSize.Height && ClientSize.Height > 0)
                    {
                        ScrollTo(top + height - ClientSize.Height);
                    }
                    return;
                }
                top += height;
            }
        }

        private void ScrollTo(int scrollY)
        {
            var total = 0;
            foreach (var node in ShownNodes())
            {
                total += NodeHeight(node);
            }
            scrollY = Math.Max(0, Math.Min(scrollY, total - ClientSize.Height));
            if (scrollY != _scrollY)
            {
                _scrollY = scrollY;
                Invalidate();
            }
        }
    }
}
