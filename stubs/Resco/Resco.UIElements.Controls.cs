// Stand-in for the vendor toolkit's Resco.UIElements.Controls namespace: the panel that holds UI
// elements, and the date roller, here a DateTimePicker.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace Resco.UIElements.Controls
{
    /// <summary>
    /// The panel's elements; adding one puts its control on the panel.
    /// </summary>
    public class UIElementCollection : Collection<UIElement>
    {
        private readonly Control _panel;

        internal UIElementCollection(Control panel)
        {
            _panel = panel;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            _panel.Controls.Add(item.Control);
        }

        protected override void SetItem(int index, UIElement item)
        {
            _panel.Controls.Remove(this[index].Control);
            base.SetItem(index, item);
            _panel.Controls.Add(item.Control);
        }

        protected override void RemoveItem(int index)
        {
            _panel.Controls.Remove(this[index].Control);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var element in this)
            {
                _panel.Controls.Remove(element.Control);
            }
            base.ClearItems();
        }
    }

    /// <summary>
    /// A panel whose elements sit where their layouts put them.
    /// </summary>
    public class UIElementPanelControl : Panel
    {
        public UIElementPanelControl()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; private set; }

        public void SuspendElementLayout()
        {
            SuspendLayout();
        }

        public void ResumeElementLayout(bool performLayout)
        {
            ResumeLayout(performLayout);
        }
    }

    /// <summary>
    /// The date roller: a DateTimePicker, which the user rolls with the keys or the drop-down.
    /// </summary>
    public class UIDateTimeRollerControl : DateTimePicker
    {
        private DateTime _defaultValue;

        /// <summary>
        /// The date shown before any is set.
        /// </summary>
        public DateTime DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                _defaultValue = value;
                Value = value;
            }
        }

        public Color DefaultValueColor { get; set; }

        public Font TitleFont
        {
            get { return CalendarFont; }
            set { CalendarFont = value; }
        }

        public int TouchScrollFriction { get; set; }

        public void SuspendElementLayout()
        {
            SuspendLayout();
        }

        public void ResumeElementLayout(bool performLayout)
        {
            ResumeLayout(performLayout);
        }
    }
}
