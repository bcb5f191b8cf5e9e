// Stand-in for the vendor toolkit's Resco.Controls namespace (ImageListEx), with the drawing helpers
// the other stand-in controls share.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Resco.Controls
{
    /// <summary>
    /// A list of images that cells draw by index.
    /// </summary>
    public class ImageListEx : Component, ISupportInitialize
    {
        public ImageListEx()
        {
            Images = new ImageCollection();
        }

        public ImageCollection Images { get; private set; }

        /// <summary>
        /// The size an image is drawn at when its cell does not stretch it.
        /// </summary>
        public Size ImageSize { get; set; }

        public SizeF AutoScaleDimensions { get; set; }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        public class ImageCollection : Collection<Image>
        {
            /// <summary>
            /// Appends the image and returns its index.
            /// </summary>
            public new int Add(Image image)
            {
                base.Add(image);
                return Count - 1;
            }
        }
    }

    /// <summary>
    /// Drawing shared by the stand-in controls.
    /// </summary>
    internal static class Painter
    {
        /// <summary>
        /// The toolkit's alignment enums carry ContentAlignment values; an unset one (0) is top left.
        /// </summary>
        public static ContentAlignment ToContentAlignment(int alignment)
        {
            return alignment == 0 ? ContentAlignment.TopLeft : (ContentAlignment)alignment;
        }

        public static void Fill(Graphics graphics, Color color, Rectangle bounds)
        {
            if (color.IsEmpty || color.A == 0)
            {
                return;
            }
            using (var brush = new SolidBrush(color))
            {
                graphics.FillRectangle(brush, bounds);
            }
        }

        public static void Frame(Graphics graphics, Color color, Rectangle bounds)
        {
            if (color.IsEmpty || color.A == 0)
            {
                return;
            }
            using (var pen = new Pen(color))
            {
                graphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            }
        }

        public static void Gradient(Graphics graphics, Color first, Color second, Color third, Color fourth, bool horizontal, Rectangle bounds)
        {
            if (bounds.Width <= 1 || bounds.Height <= 1)
            {
                return;
            }
            // The first half runs from the first colour to the second, the other half from the
            // third to the fourth.
            var firstHalf = horizontal
                ? new Rectangle(bounds.X, bounds.Y, bounds.Width / 2, bounds.Height)
                : new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height / 2);
            var secondHalf = horizontal
                ? new Rectangle(firstHalf.Right, bounds.Y, bounds.Right - firstHalf.Right, bounds.Height)
                : new Rectangle(bounds.X, firstHalf.Bottom, bounds.Width, bounds.Bottom - firstHalf.Bottom);
            var mode = horizontal ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical;
            foreach (var part in new[] { Tuple.Create(firstHalf, first, second), Tuple.Create(secondHalf, third, fourth) })
            {
                if (part.Item1.Width <= 0 || part.Item1.Height <= 0)
                {
                    continue;
                }
                using (var brush = new LinearGradientBrush(part.Item1, part.Item2, part.Item3, mode))
                {
                    graphics.FillRectangle(brush, part.Item1);
                }
            }
        }

        public static void Text(Graphics graphics, string text, Font font, Color color, Rectangle bounds, ContentAlignment alignment)
        {
            if (string.IsNullOrEmpty(text) || font == null || bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }
            using (var brush = new SolidBrush(color))
            using (var format = new StringFormat())
            {
                format.Alignment = Horizontal(alignment);
                format.LineAlignment = Vertical(alignment);
                format.Trimming = StringTrimming.EllipsisCharacter;
                graphics.DrawString(text, font, brush, bounds, format);
            }
        }

        /// <summary>
        /// Draws an image stretched over the bounds, or at the given size placed by the alignment.
        /// Pixels of the transparent colour are left out.
        /// </summary>
        public static void Image(Graphics graphics, Image image, Rectangle bounds, ContentAlignment alignment, bool stretch, Size size, Color transparentColor)
        {
            if (image == null || bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }
            var target = bounds;
            if (!stretch)
            {
                if (size.Width <= 0 || size.Height <= 0)
                {
                    size = image.Size;
                }
                size = new Size(Math.Min(size.Width, bounds.Width), Math.Min(size.Height, bounds.Height));
                target = Place(size, bounds, alignment);
            }
            using (var attributes = new ImageAttributes())
            {
                if (!transparentColor.IsEmpty)
                {
                    attributes.SetColorKey(transparentColor, transparentColor);
                }
                graphics.DrawImage(image, target, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
        }

        /// <summary>
        /// The colour of the image's top left pixel, which a cell that finds its own transparent
        /// colour leaves out.
        /// </summary>
        public static Color CornerColor(Image image)
        {
            var bitmap = image as Bitmap;
            return bitmap == null || bitmap.Width == 0 || bitmap.Height == 0 ? Color.Empty : bitmap.GetPixel(0, 0);
        }

        public static Rectangle Place(Size size, Rectangle bounds, ContentAlignment alignment)
        {
            var x = bounds.X;
            var y = bounds.Y;
            switch (Horizontal(alignment))
            {
                case StringAlignment.Center:
                    x += (bounds.Width - size.Width) / 2;
                    break;
                case StringAlignment.Far:
                    x += bounds.Width - size.Width;
                    break;
            }
            switch (Vertical(alignment))
            {
                case StringAlignment.Center:
                    y += (bounds.Height - size.Height) / 2;
                    break;
                case StringAlignment.Far:
                    y += bounds.Height - size.Height;
                    break;
            }
            return new Rectangle(new Point(x, y), size);
        }

        private static StringAlignment Horizontal(ContentAlignment alignment)
        {
            switch (alignment)
            {
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    return StringAlignment.Center;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    return StringAlignment.Far;
                default:
                    return StringAlignment.Near;
            }
        }

        private static StringAlignment Vertical(ContentAlignment alignment)
        {
            switch (alignment)
            {
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    return StringAlignment.Center;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    return StringAlignment.Far;
                default:
                    return StringAlignment.Near;
            }
        }
    }

    /// <summary>
    /// Vertical scrolling by dragging (touch scrolling) and by the mouse wheel, shared by the list
    /// and the tree. A press that moves less than a few pixels is a tap.
    /// </summary>
    internal sealed class TouchScroller
    {
        private const int DragThreshold = 6;
        private Point _pressPoint;
        private int _pressScroll;
        private bool _pressed;

        public bool Dragged { get; private set; }

        public void Press(Point point, int scroll)
        {
            _pressed = true;
            Dragged = false;
            _pressPoint = point;
            _pressScroll = scroll;
        }

        /// <summary>
        /// Returns the scroll position the drag asks for, or null while the press is still a tap.
        /// </summary>
        public int? Move(Point point)
        {
            if (!_pressed)
            {
                return null;
            }
            var distance = point.Y - _pressPoint.Y;
            if (!Dragged && Math.Abs(distance) < DragThreshold)
            {
                return null;
            }
            Dragged = true;
            return _pressScroll - distance;
        }

        /// <summary>
        /// Ends the press; true when it was a tap.
        /// </summary>
        public bool Release()
        {
            var tap = _pressed && !Dragged;
            _pressed = false;
            return tap;
        }
    }
}
