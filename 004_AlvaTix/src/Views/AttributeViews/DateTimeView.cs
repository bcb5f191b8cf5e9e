/*
 * A single shared form lets the user pick a date for a DateTimeAttribute on a date roller placed
 * over a full-size element panel. Setting Attribute loads the roller, sets the title and
 * right-button text, and resets the keyboard column to days. Left and Right keys cycle the active
 * column, and Up and Down step the roller value through ChangeDate. Enter or the right toolbar
 * button copies the roller value into Result before the base class handles the event, and callers
 * read Result afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Resco.Controls.AdvancedTree;
using Resco.Controls.CommonControls;
using Resco.Controls.OutlookControls;
using AlvaTix.Controllers;
using AlvaTix.DomainObjects.Attributes;
using Resco.UIElements.Controls;

namespace AlvaTix.Views.AttributeViews
{
    public class DateTimeView : AAttributeView
    {
        private System.ComponentModel.IContainer components;
        private UIDateTimeRollerControl _uiDateTimeRoller;
        private UIElementPanelControl _uiElementPanelControl;

        /// <summary>
        /// Disposes the designer container only on explicit disposal, then lets the base form
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {components.Dispose();}
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._uiDateTimeRoller = new Resco.UIElements.Controls.UIDateTimeRollerControl();
            this._uiElementPanelControl = new Resco.UIElements.Controls.UIElementPanelControl();
            this._uiDateTimeRoller.SuspendElementLayout();
            this._uiElementPanelControl.SuspendElementLayout();
            this.SuspendLayout();
            // 
            // _uiDateTimeRoller
            // 
            this._uiDateTimeRoller.AutoSize = false;
            this._uiDateTimeRoller.CustomFormat = "dd MMMM yyyy";
            this._uiDateTimeRoller.DefaultValue = new System.DateTime(2012, 2, 2, 13, 22, 54, 821);
            this._uiDateTimeRoller.DefaultValueColor = System.Drawing.Color.Black;
            this._uiDateTimeRoller.Font = new System.Drawing.Font("Calibri", 16F, System.Drawing.FontStyle.Bold);
            this._uiDateTimeRoller.ForeColor = System.Drawing.Color.Black;
            this._uiDateTimeRoller.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this._uiDateTimeRoller.Location = new System.Drawing.Point(0, 96);
            this._uiDateTimeRoller.MaxDate = new System.DateTime(2099, 12, 31, 0, 0, 0, 0);
            this._uiDateTimeRoller.Name = "uiDateTimeRoller1";
            this._uiDateTimeRoller.Size = new System.Drawing.Size(240, 158);
            this._uiDateTimeRoller.TabIndex = 3;
            this._uiDateTimeRoller.TabStop = false;
            this._uiDateTimeRoller.TitleFont = new System.Drawing.Font("Calibri", 14F, System.Drawing.FontStyle.Bold);
            this._uiDateTimeRoller.TouchScrollFriction = 50;
            // 
            // _uiElementPanelControl
            // 
            this._uiElementPanelControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._uiElementPanelControl.Name = "uiElementPanelControl1";
            this._uiElementPanelControl.Size = new System.Drawing.Size(240, 320);
            this._uiElementPanelControl.TabIndex = 4;
            // 
            // DateTimeView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this._uiDateTimeRoller);
            this.Controls.Add(this._uiElementPanelControl);
            this.Location = new System.Drawing.Point(0, 0);
            this.MinimizeBox = false;
            this.Name = "DateTimeView";
            this.Text = "Date";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this._uiDateTimeRoller.ResumeElementLayout(false);
            this._uiElementPanelControl.ResumeElementLayout(false);
            this.ResumeLayout(false);

        }
        #region Constructors

        /// <summary>
        /// Private so the view is only created through Instance.
        /// </summary>
        private DateTimeView()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        private static DateTimeView _instance;

        /// <summary>
        /// Instance of the DateTimeView.
        /// If _instance is null, creates a default one.
        /// </summary>
        public static DateTimeView Instance
        {
            // Created lazily on first access and reused afterwards, so Result and the selected
            // column carry over between uses.
            get { return _instance ?? (_instance = new DateTimeView()); }
        }

        public DateTimeAttribute Attribute
        {
            set
            {
                _attribute = value;
                // A complete attribute shows its stored result; any other status starts the roller
                // at the current date and time.
                _uiDateTimeRoller.Value = _attribute.CompleteStatus == CompleteStatus.Complete ? _attribute.Result : DateTime.Now;
                // Each newly assigned attribute starts keyboard editing on the day column.
                _dateRollerColumnIndex = DateRollerColumn.Days;
                _itemTitle.Text = _attribute.Title;
                _itemRight.Text = "OK";
            }
        }

        private DateTimeAttribute _attribute;

        /// <summary>
        /// Not cleared when Attribute is set, so it keeps the previous confirmed value until the
        /// user confirms again.
        /// </summary>
        public DateTime Result { get; set; }
        #endregion

        #region Methods and Events

        protected override void mainBar_Click(object sender, EventArgs e)
        {
            // Only the right toolbar button stores the value; sender is assumed to be a
            // ToolbarControl.
            if ((sender as ToolbarControl).SelectedIndex == (int)MainBarButtons.Right)
            {
                Result = _uiDateTimeRoller.Value;
            }

            base.mainBar_Click(sender, e);
        }

        protected override void BaseView_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    // Enter stores the value only when the controller's LastKey is not also Enter.
                    if(e.KeyCode != GardeNoController.Instance.LastKey)
                        Result = _uiDateTimeRoller.Value;
                    break;
                // Left cycles Days to Years to Months to Days, and Right runs the other way, so
                // both wrap around.
                case Keys.Left:
                    switch (_dateRollerColumnIndex)
                    {
                        case DateRollerColumn.Days:
                            _dateRollerColumnIndex = DateRollerColumn.Years;
                            break;
                        case DateRollerColumn.Months:
                            _dateRollerColumnIndex = DateRollerColumn.Days;
                            break;
                        case DateRollerColumn.Years:
                            _dateRollerColumnIndex = DateRollerColumn.Months;
                            break;
                    }
                    // The base handler still runs below, with Handled already set.
                    e.Handled = true;
                    break;
                case Keys.Right:
                    switch (_dateRollerColumnIndex)
                    {
                        case DateRollerColumn.Days:
                            _dateRollerColumnIndex = DateRollerColumn.Months;
                            break;
                        case DateRollerColumn.Months:
                            _dateRollerColumnIndex = DateRollerColumn.Years;
                            break;
                        case DateRollerColumn.Years:
                            _dateRollerColumnIndex = DateRollerColumn.Days;
                            break;
                    }
                    e.Handled = true;
                    break;
                case Keys.Up:
                    // Up goes back one unit and Down goes forward; for example, Up on Months from
                    // 31 March gives the last day of February, because AddMonths clamps the day.
                    ChangeDate(_dateRollerColumnIndex, false);
                    e.Handled = true;
                    break;
                case Keys.Down:
                    ChangeDate(_dateRollerColumnIndex, true);
                    e.Handled = true;
                    break;
            }

            base.BaseView_KeyDown(sender, e);
        }

        private void ChangeDate(DateRollerColumn dateRollerColumnIndex, bool isIncrease)
        {
            // Every enum value has a case, so this default value is always replaced.
            DateTime dt = new DateTime();
            switch (dateRollerColumnIndex)
            {
                case DateRollerColumn.Days:
                    dt = !isIncrease ? _uiDateTimeRoller.Value.AddDays(-1) : _uiDateTimeRoller.Value.AddDays(1);
                    break;
                case DateRollerColumn.Months:
                    dt = !isIncrease ? _uiDateTimeRoller.Value.AddMonths(-1) : _uiDateTimeRoller.Value.AddMonths(1);
                    break;
                case DateRollerColumn.Years:
                    dt = !isIncrease ? _uiDateTimeRoller.Value.AddYears(-1) : _uiDateTimeRoller.Value.AddYears(1);
                    break;
            }
            _uiDateTimeRoller.Value = dt;
            // Repaints the roller at once so the stepped date shows.
            _uiDateTimeRoller.Update();
        }
        #endregion
        /// <summary>
        /// Used only by the key handler and never passed to the roller.
        /// </summary>
        private DateRollerColumn _dateRollerColumnIndex;

        private enum DateRollerColumn
        {
            Days = 0,
            Months = 1,
            Years = 2,
        }
    }
}
