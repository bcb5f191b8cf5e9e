// Stand-in for the vendor toolkit's Resco.Controls.CommonControls namespace: a toolbar that lays out
// its items side by side (text, image, enabled, visible) and, when an item is tapped, sets
// SelectedIndex to that item and raises Click.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Resco.Controls.CommonControls
{
    /// <summary>
    /// Where an item places its text or image; the values are those of ContentAlignment.
    /// </summary>
    public enum Alignment
    {
        MiddleLeft = ContentAlignment.MiddleLeft,
        MiddleCenter = ContentAlignment.MiddleCenter,
        MiddleRight = ContentAlignment.MiddleRight
    }

    public enum ToolbarItemSizeType
    {
        Fill
    }

    public enum ToolbarItemBehaviorType
    {
        PushButton,
        ToggleButton
    }

    /// <summary>
    /// One item of a toolbar. An item with a custom width takes that width; the others share what
    /// is left. A hidden item takes no room.
    /// </summary>
    public class ToolbarItem : Component
    {
        private string _text;
        private bool _enabled = true;
        private bool _visible = true;
        private Image _imageDefault;
        private Image _imagePressed;
        private Color _foreColor;

        internal ToolbarControl Owner { get; set; }

        public string Name { get; set; }

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                Changed();
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                Changed();
            }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                if (Owner != null)
                {
                    Owner.PerformLayout();
                }
                Changed();
            }
        }

        public Image ImageDefault
        {
            get { return _imageDefault; }
            set
            {
                _imageDefault = value;
                Changed();
            }
        }

        /// <summary>
        /// The image shown while the item is pressed.
        /// </summary>
        public Image ImagePressed
        {
            get { return _imagePressed; }
            set
            {
                _imagePressed = value;
                Changed();
            }
        }

        public Image ImageDisabled { get; set; }

        public Color ForeColor
        {
            get { return _foreColor; }
            set
            {
                _foreColor = value;
                Changed();
            }
        }

        public Color BackColor { get; set; }

        public Font Font { get; set; }

        public Color FocusedColor { get; set; }

        public Font FocusedFont { get; set; }

        public Color FocusedForeColor { get; set; }

        public Size CustomSize { get; set; }

        public ToolbarItemSizeType ItemSizeType { get; set; }

        public ToolbarItemBehaviorType ToolbarItemBehavior { get; set; }

        public Alignment TextAlignment { get; set; }

        public Alignment ImageAlignment { get; set; }

        /// <summary>
        /// Stretches the image over the whole item, under the text.
        /// </summary>
        public bool StretchImage { get; set; }

        public Color TransparentColor { get; set; }

        internal Rectangle Bounds { get; set; }

        private void Changed()
        {
            if (Owner != null)
            {
                Owner.Invalidate();
            }
        }
    }

    public class ToolbarItemCollection : Collection<ToolbarItem>
    {
        private readonly ToolbarControl _owner;

        internal ToolbarItemCollection(ToolbarControl owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, ToolbarItem item)
        {
            item.Owner = _owner;
            base.InsertItem(index, item);
            _owner.PerformLayout();
        }

        protected override void SetItem(int index, ToolbarItem item)
        {
            this[index].Owner = null;
            item.Owner = _owner;
            base.SetItem(index, item);
            _owner.PerformLayout();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Owner = null;
            base.RemoveItem(index);
            _owner.PerformLayout();
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                item.Owner = null;
            }
            base.ClearItems();
            _owner.PerformLayout();
        }
    }

    /// <summary>
    /// The toolbar. A tap on an enabled, visible item sets SelectedIndex to the item's index in
    /// Items and raises Click; a tap beside the items raises Click with SelectedIndex -1. The
    /// toolbar never takes the keyboard focus.
    /// </summary>
    public class ToolbarControl : Control
    {
        private int _pressedIndex = -1;
        private bool _stretchBackgroundImage;

        public ToolbarControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.Selectable | ControlStyles.StandardClick, false);
            Items = new ToolbarItemCollection(this);
            SelectedIndex = -1;
        }

        public ToolbarItemCollection Items { get; private set; }

        /// <summary>
        /// The index in Items of the item last tapped; -1 when the tap hit no item.
        /// </summary>
        public int SelectedIndex { get; private set; }

        public bool StretchBackgroundImage
        {
            get { return _stretchBackgroundImage; }
            set
            {
                _stretchBackgroundImage = value;
                BackgroundImageLayout = value ? ImageLayout.Stretch : ImageLayout.Tile;
            }
        }

        public byte ArrowsTransparency { get; set; }

        public Bitmap BmpArrowNext { get; set; }

        public Bitmap BmpArrowPrevious { get; set; }

        /// <summary>
        /// A tap on the item at the given index, as a user's tap on it.
        /// </summary>
        internal void PerformTap(int itemIndex)
        {
            Tap(itemIndex);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            var fixedWidth = 0;
            var sharing = 0;
            foreach (var item in Items)
            {
                if (!item.Visible)
                {
                    continue;
                }
                if (item.CustomSize.Width > 0)
                {
                    fixedWidth += item.CustomSize.Width;
                }
                else
                {
                    sharing++;
                }
            }
            var shared = sharing == 0 ? 0 : Math.Max(0, ClientSize.Width - fixedWidth) / sharing;
            var x = 0;
            foreach (var item in Items)
            {
                var width = !item.Visible ? 0 : item.CustomSize.Width > 0 ? item.CustomSize.Width : shared;
                item.Bounds = new Rectangle(x, 0, width, ClientSize.Height);
                x += width;
            }
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _pressedIndex = ItemAt(e.Location);
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            var pressed = _pressedIndex;
            _pressedIndex = -1;
            Invalidate();
            if (ClientRectangle.Contains(e.Location) && ItemAt(e.Location) == pressed)
            {
                Tap(pressed);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (var index = 0; index < Items.Count; index++)
            {
                var item = Items[index];
                if (item.Visible && item.Bounds.Width > 0)
                {
                    DrawItem(e.Graphics, item, index == _pressedIndex);
                }
            }
        }

        private void Tap(int itemIndex)
        {
            if (!Enabled)
            {
                return;
            }
            if (itemIndex >= 0 && itemIndex < Items.Count && (!Items[itemIndex].Enabled || !Items[itemIndex].Visible))
            {
                return;
            }
            SelectedIndex = itemIndex >= 0 && itemIndex < Items.Count ? itemIndex : -1;
            OnClick(EventArgs.Empty);
        }

        private int ItemAt(Point point)
        {
            for (var index = 0; index < Items.Count; index++)
            {
                if (Items[index].Visible && Items[index].Bounds.Contains(point))
                {
                    return index;
                }
            }
            return -1;
        }

        private void DrawItem(Graphics graphics, ToolbarItem item, bool pressed)
        {
            var bounds = item.Bounds;
            Painter.Fill(graphics, item.BackColor, bounds);
            var image = !item.Enabled && item.ImageDisabled != null ? item.ImageDisabled
                : pressed && item.ImagePressed != null ? item.ImagePressed
                : item.ImageDefault;
            if (image != null)
            {
                var alignment = item.ImageAlignment == 0 ? ContentAlignment.MiddleCenter : (ContentAlignment)item.ImageAlignment;
                Painter.Image(graphics, image, bounds, alignment, item.StretchImage, image.Size, item.TransparentColor);
            }
            var color = item.ForeColor.IsEmpty ? ForeColor : item.ForeColor;
            if (!item.Enabled)
            {
                color = SystemColors.GrayText;
            }
            var textAlignment = item.TextAlignment == 0 ? ContentAlignment.MiddleCenter : (ContentAlignment)item.TextAlignment;
            Painter.Text(graphics, item.Text, item.Font ?? Font, color, bounds, textAlignment);
        }
    }
}
