// Stand-in for the vendor toolkit's Resco.UIElements namespace: light elements (text box, label,
// button) laid out inside a UIElementPanelControl. Each element here hosts a real Windows Forms
// control, so typing, text, key presses and clicks behave as in any form.
using System;
using System.Drawing;
using System.Windows.Forms;
using Resco.Controls;

namespace Resco.UIElements
{
    /// <summary>
    /// Wraps a real Windows Forms control in each element: UIElement passes name, tab order, font,
    /// text and focusability straight to that control, and setting Layout copies only its left,
    /// top, width and height into the control's Bounds. A transparent BackColor resets the
    /// control's own background, and a BorderThickness change calls the subclass, which switches a
    /// text box or label between a single border and none, or repaints a button. UITextBox raises
    /// KeyPress and TextChanged again with the element as sender, and setting TextSelectionMode to
    /// any value hooks, only once, a mouse-up handler that clears the selection. A button paints,
    /// over its own or its parent's back colour, its disabled image when disabled, else its pressed
    /// image while held, else BackgroundImage, stretched to fit. It raises Click with the release
    /// point when a press ends inside it while enabled, and PerformClick raises it at the centre.
    /// </summary>
    public enum HAlignment
    {
        Left
    }

    public enum VAlignment
    {
        Top
    }

    public enum UITextBoxSelectionMode
    {
        /// <summary>The text cannot be selected.</summary>
        None
    }

    public delegate void UIMouseEventHandler(object sender, UIMouseEventArgs e);

    public class UIMouseEventArgs : EventArgs
    {
        public UIMouseEventArgs(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; private set; }

        public int Y { get; private set; }
    }

    /// <summary>
    /// Where an element sits in its panel: its distances from the panel's left, top, right and bottom
    /// edges, and its width and height. Aligned left and top, the element starts at the left and
    /// top distances and has the given width and height.
    /// </summary>
    public class ElementLayout
    {
        public ElementLayout(HAlignment horizontalAlignment, VAlignment verticalAlignment, int left, int top, int right, int bottom, int width, int height)
        {
            HorizontalAlignment = horizontalAlignment;
            VerticalAlignment = verticalAlignment;
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
            Width = width;
            Height = height;
        }

        public HAlignment HorizontalAlignment { get; private set; }

        public VAlignment VerticalAlignment { get; private set; }

        public int Left { get; private set; }

        public int Top { get; private set; }

        public int Right { get; private set; }

        public int Bottom { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        internal Rectangle Bounds
        {
            get { return new Rectangle(Left, Top, Width, Height); }
        }
    }

    /// <summary>
    /// The look of a button in one state.
    /// </summary>
    public class UIBackground
    {
        private Image _image;

        internal event EventHandler Changed;

        public Image Image
        {
            get { return _image; }
            set
            {
                _image = value;
                if (Changed != null)
                {
                    Changed(this, EventArgs.Empty);
                }
            }
        }

        public int BorderThickness { get; set; }
    }

    /// <summary>
    /// An element and the control it hosts.
    /// </summary>
    public abstract class UIElement
    {
        private ElementLayout _layout;
        private int _borderThickness;

        protected UIElement(Control control)
        {
            Control = control;
        }

        internal Control Control { get; private set; }

        public string Name
        {
            get { return Control.Name; }
            set { Control.Name = value; }
        }

        public ElementLayout Layout
        {
            get { return _layout; }
            set
            {
                _layout = value;
                if (value != null)
                {
                    Control.Bounds = value.Bounds;
                }
            }
        }

        public int TabIndex
        {
            get { return Control.TabIndex; }
            set { Control.TabIndex = value; }
        }

        public Font Font
        {
            get { return Control.Font; }
            set { Control.Font = value; }
        }

        /// <summary>
        /// A transparent colour leaves the hosted control's own background.
        /// </summary>
        public Color BackColor
        {
            get { return Control.BackColor; }
            set
            {
                if (value.A == 0)
                {
                    Control.ResetBackColor();
                }
                else
                {
                    Control.BackColor = value;
                }
            }
        }

        /// <summary>
        /// A positive thickness draws a border; zero or less draws none.
        /// </summary>
        public int BorderThickness
        {
            get { return _borderThickness; }
            set
            {
                _borderThickness = value;
                OnBorderChanged(value > 0);
            }
        }

        /// <summary>
        /// Whether the element can take the keyboard focus.
        /// </summary>
        public bool IsFocusable
        {
            get { return Control.TabStop; }
            set { Control.TabStop = value; }
        }

        public string Text
        {
            get { return Control.Text; }
            set { Control.Text = value; }
        }

        protected abstract void OnBorderChanged(bool border);
    }

    /// <summary>
    /// A text box element hosting a TextBox.
    /// </summary>
    public class UITextBox : UIElement
    {
        public UITextBox()
            : base(new TextBox())
        {
            TextBox.KeyPress += (sender, e) =>
            {
                if (KeyPress != null)
                {
                    KeyPress(this, e);
                }
            };
            TextBox.TextChanged += (sender, e) =>
            {
                if (TextChanged != null)
                {
                    TextChanged(this, e);
                }
            };
        }

        public event KeyPressEventHandler KeyPress;

        public event EventHandler TextChanged;

        public int MaxLength
        {
            get { return TextBox.MaxLength; }
            set { TextBox.MaxLength = value; }
        }

        public bool Multiline
        {
            get { return TextBox.Multiline; }
            set { TextBox.Multiline = value; }
        }

        public bool ReadOnly
        {
            get { return TextBox.ReadOnly; }
            set { TextBox.ReadOnly = value; }
        }

        public bool HideSelection
        {
            get { return TextBox.HideSelection; }
            set { TextBox.HideSelection = value; }
        }

        public ScrollBars ScrollBarsVisibility
        {
            get { return TextBox.ScrollBars; }
            set { TextBox.ScrollBars = value; }
        }

        public Resco.Drawing.Alignment TextAlignment
        {
            set
            {
                var alignment = (ContentAlignment)value;
                TextBox.TextAlign = (alignment & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0
                    ? HorizontalAlignment.Center
                    : (alignment & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0
                        ? HorizontalAlignment.Right
                        : HorizontalAlignment.Left;
            }
        }

        /// <summary>
        /// With None, selecting text is undone at once.
        /// </summary>
        public UITextBoxSelectionMode TextSelectionMode
        {
            set
            {
                TextBox.MouseUp -= DropSelection;
                TextBox.MouseUp += DropSelection;
            }
        }

        private TextBox TextBox
        {
            get { return (TextBox)Control; }
        }

        public void Focus()
        {
            TextBox.Focus();
        }

        public void SelectAll()
        {
            TextBox.SelectAll();
        }

        protected override void OnBorderChanged(bool border)
        {
            TextBox.BorderStyle = border ? BorderStyle.FixedSingle : BorderStyle.None;
        }

        private void DropSelection(object sender, MouseEventArgs e)
        {
            TextBox.SelectionLength = 0;
        }
    }

    /// <summary>
    /// A label element hosting a Label.
    /// </summary>
    public class UILabel : UIElement
    {
        public UILabel()
            : base(new Label())
        {
        }

        public bool AutoSize
        {
            get { return Label.AutoSize; }
            set { Label.AutoSize = value; }
        }

        public Resco.Drawing.Alignment TextAlignment
        {
            get { return (Resco.Drawing.Alignment)Label.TextAlign; }
            set { Label.TextAlign = (ContentAlignment)value; }
        }

        private Label Label
        {
            get { return (Label)Control; }
        }

        protected override void OnBorderChanged(bool border)
        {
            Label.BorderStyle = border ? BorderStyle.FixedSingle : BorderStyle.None;
        }
    }

    /// <summary>
    /// A button element drawn with its background images (normal, pressed, disabled) that raises
    /// Click when tapped. Its control never takes the keyboard focus, so the Enter key stays with
    /// the form.
    /// </summary>
    public class UIButton : UIElement
    {
        public UIButton()
            : base(new ButtonControl())
        {
            Button.Element = this;
            PressedBackground = new UIBackground();
            DisabledBackground = new UIBackground();
            FocusedBackground = new UIBackground();
            PressedBackground.Changed += (sender, e) => Button.Invalidate();
            DisabledBackground.Changed += (sender, e) => Button.Invalidate();
        }

        public event UIMouseEventHandler Click;

        public bool Enabled
        {
            get { return Button.Enabled; }
            set { Button.Enabled = value; }
        }

        public Image BackgroundImage
        {
            get { return Button.BackgroundImage; }
            set { Button.BackgroundImage = value; }
        }

        public UIBackground PressedBackground { get; private set; }

        public UIBackground DisabledBackground { get; private set; }

        public UIBackground FocusedBackground { get; private set; }

        private ButtonControl Button
        {
            get { return (ButtonControl)Control; }
        }

        /// <summary>
        /// A tap on the button, as a user's tap on it.
        /// </summary>
        internal void PerformClick()
        {
            if (Button.Enabled)
            {
                OnClick(new UIMouseEventArgs(Button.Width / 2, Button.Height / 2));
            }
        }

        protected override void OnBorderChanged(bool border)
        {
            Button.Invalidate();
        }

        private void OnClick(UIMouseEventArgs e)
        {
            if (Click != null)
            {
                Click(this, e);
            }
        }

        private sealed class ButtonControl : Control
        {
            private bool _pressed;

            public ButtonControl()
            {
                SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                    | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
                SetStyle(ControlStyles.Selectable | ControlStyles.StandardClick, false);
            }

            public UIButton Element { get; set; }

            protected override void OnPaintBackground(PaintEventArgs e)
            {
                var image = !Enabled && Element.DisabledBackground.Image != null ? Element.DisabledBackground.Image
                    : _pressed && Element.PressedBackground.Image != null ? Element.PressedBackground.Image
                    : BackgroundImage;
                Painter.Fill(e.Graphics, BackColor.A == 0 && Parent != null ? Parent.BackColor : BackColor, ClientRectangle);
                if (image != null)
                {
                    Painter.Image(e.Graphics, image, ClientRectangle, ContentAlignment.MiddleCenter, true, Size.Empty, Color.Empty);
                }
                if (Element.BorderThickness > 0)
                {
                    Painter.Frame(e.Graphics, SystemColors.ControlDarkDark, ClientRectangle);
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
                var tap = _pressed && ClientRectangle.Contains(e.Location);
                _pressed = false;
                Invalidate();
                if (tap && Enabled)
                {
                    Element.OnClick(new UIMouseEventArgs(e.X, e.Y));
                }
            }
        }
    }
}
