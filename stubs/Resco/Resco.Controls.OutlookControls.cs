// Stand-in for the vendor toolkit's Resco.Controls.OutlookControls namespace (ImageButton): a button
// drawn as an image, showing its pressed image while it is held down, that raises Click when tapped.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Resco.Controls.OutlookControls
{
    /// <summary>
    /// Room kept free around a button's image.
    /// </summary>
    public class ImageMargin
    {
        public ImageMargin(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; private set; }

        public int Top { get; private set; }

        public int Right { get; private set; }

        public int Bottom { get; private set; }
    }

    /// <summary>
    /// The image button. It never takes the keyboard focus, so the Enter key stays with the form.
    /// </summary>
    public class ImageButton : Control, ISupportInitialize
    {
        private bool _pressed;

        public ImageButton()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.Selectable, false);
            ImageMargin = new ImageMargin(0, 0, 0, 0);
        }

        public Image ImageDefault { get; set; }

        public Image ImagePressed { get; set; }

        /// <summary>
        /// Where the image's top left corner sits, inside the margin.
        /// </summary>
        public Point ImageLocation { get; set; }

        public ImageMargin ImageMargin { get; set; }

        /// <summary>
        /// Leaves out the colour of the image's top left pixel.
        /// </summary>
        public bool AutoTransparent { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// A tap on the button, as a user's tap on it.
        /// </summary>
        internal void PerformClick()
        {
            if (Enabled)
            {
                OnClick(EventArgs.Empty);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _pressed = true;
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _pressed = false;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var image = _pressed && ImagePressed != null ? ImagePressed : ImageDefault;
            if (image == null)
            {
                return;
            }
            var margin = ImageMargin ?? new ImageMargin(0, 0, 0, 0);
            var inside = new Rectangle(margin.Left + ImageLocation.X, margin.Top + ImageLocation.Y,
                Math.Max(0, ClientSize.Width - margin.Left - margin.Right - ImageLocation.X),
                Math.Max(0, ClientSize.Height - margin.Top - margin.Bottom - ImageLocation.Y));
            var transparent = AutoTransparent ? Painter.CornerColor(image) : Color.Empty;
            Painter.Image(e.Graphics, image, inside, ContentAlignment.TopLeft, false, image.Size, transparent);
        }
    }
}
