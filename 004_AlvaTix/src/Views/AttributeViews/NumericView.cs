/*
 * A single shared form edits one numeric attribute at a time and turns the typed text into a
 * double. Setting Attribute fills the title and text box, from the default value when the
 * attribute allows one and otherwise from its stored Result, leaving the box blank for NaN. The
 * right toolbar button or the Enter key parses the text into Result and then hands control to the
 * base view, with NaN standing for no value. Deinitialize disposes the keyboard of the shared
 * instance.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Resco.UIElements;
using Resco.Controls.CommonControls;
using Resco.Controls.OutlookControls;
using AlvaTix.DomainObjects.Attributes;
using AlvaTix.Controllers;
using System.Drawing;
using Microsoft.WindowsCE.Forms;

namespace AlvaTix.Views.AttributeViews
{
    public class NumericView : AAttributeView
    {
        private IContainer components;
        private Resco.UIElements.Controls.UIElementPanelControl uiElementPanelControl1;
        private Resco.UIElements.UITextBox textBox1;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.uiElementPanelControl1 = new Resco.UIElements.Controls.UIElementPanelControl();
			this.textBox1 = new Resco.UIElements.UITextBox();
			this.uiElementPanelControl1.SuspendElementLayout();
			this.SuspendLayout();
			// 
			// uiElementPanelControl1
			// 
			this.uiElementPanelControl1.Children.Add(this.textBox1);
			this.uiElementPanelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.uiElementPanelControl1.Name = "uiElementPanelControl1";
			this.uiElementPanelControl1.Size = new System.Drawing.Size(240, 320);
			this.uiElementPanelControl1.TabIndex = 2;
			// 
			// textBox1
			// 
			this.textBox1.BackColor = System.Drawing.Color.Transparent;
			this.textBox1.Font = new System.Drawing.Font("Calibri", 14F, System.Drawing.FontStyle.Bold);
			this.textBox1.HideSelection = false;
			this.textBox1.Layout = new Resco.UIElements.ElementLayout(Resco.UIElements.HAlignment.Left, Resco.UIElements.VAlignment.Top, 0, 25, 0, 225, 240, 70);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.ScrollBarsVisibility = System.Windows.Forms.ScrollBars.None;
			this.textBox1.TabIndex = 1;
			// 
			// AutoScaleMode
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			// 
			// AutoScroll
			// 
			this.AutoScroll = true;
			// 
			// ClientSize
			// 
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.Controls.Add(this.uiElementPanelControl1);
			this.Location = new System.Drawing.Point(0, 0);
			this.MinimizeBox = false;
			this.Name = "NumericView";
			this.Text = "Numeric";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.uiElementPanelControl1.ResumeElementLayout(false);
			this.ResumeLayout(false);
		}

		private static NumericView _instance = null;
		private NumericAttribute _attribute;

		/// <summary>
		/// The constructor is private, so the form is reached only through Instance. The numeric
		/// keyboard layout is set after InitializeComponent has built the controls.
		/// </summary>
		private NumericView()
			: base()
		{      
			InitializeComponent();

			_keyboardPro.Layout = "Layout_Num";
            UseKeyboard();
        }

		public static NumericView Instance
		{
			get
			{
				// The form is created on first read and then reused for every attribute, so the
				// Attribute setter must refill the text box each time.
				if (_instance == null)
				{
					_instance = new NumericView();
				}

				return _instance;
			}
		}

		public NumericAttribute Attribute
		{
			set
			{
                // A null value throws at value.Title. When AllowDefaultValue is true, an existing
                // Result is ignored, and a NaN default shows an empty box.
                _attribute = value;
			    _itemTitle.Text = value.Title;

                if (_attribute.AllowDefaultValue())
                {
                    textBox1.Text = double.IsNaN(_attribute.DefaultValue) ? "" : _attribute.DefaultValue.ToString();
                }
                else
                {
                    if (!double.IsNaN(value.Result))
                        textBox1.Text = value.Result.ToString();
                    else
                        textBox1.Text = "";
                }

                _mainBar.BringToFront();
                textBox1.Focus();
                // Selecting all the prefilled text lets the first keystroke replace it.
                textBox1.SelectAll();
                _itemRight.Text = "OK";
                _itemRight.Enabled = true;
			}
		}

		/// <summary>
		/// Result is not cleared when a new attribute is set; it keeps the last parsed or NaN value
		/// until OK or Enter writes it again.
		/// </summary>
		public double Result
		{
			get;
			set;
		}

		public static void Deinitialize()
		{
			// If Instance was never read, nothing is disposed.
			if (_instance != null)
			{
				_instance._keyboardPro.Dispose();
			}
		}

		protected override void mainBar_Click(object sender, EventArgs e)
		{
			int idx = (sender as ToolbarControl).SelectedIndex;

			if (idx == (int)MainBarButtons.Middle)
			{
				base.mainBar_Click(sender, e);
				return;
			}

			else if (idx == (int)MainBarButtons.Right)
			{
				try
				{
					// Double.Parse follows the current culture, so "12.5" gives 12.5 only where
					// "." is the decimal separator.
					Result = Double.Parse(textBox1.Text);
				}
                catch
				{
                    // Empty text also fails to parse; it gives NaN silently, with no warning. Other
                    // text is refused, and the editor stays open for another try.
                    if(textBox1.Text.Length > 0)
                    {
                        Common.ShowMessageBox("Invalid number entered, please try again");
                        return;
                    }

					Result = Double.NaN;
				}

				// The base handler runs for empty text too, so callers must treat a NaN Result as
				// no value.
				base.mainBar_Click(sender, e);

				return;
			}

            else if (idx == (int)MainBarButtons.Left)
            {
                // The Attribute setter always enables the right item, so once an attribute is
                // loaded, cancelling asks for confirmation.
                if (_itemRight.Enabled)
                {
                    if (Common.ShowYesCancelMessageBox("Are you sure you want to cancel?", new String[] { "OK", "Cancel" }))
                    {
                        base.mainBar_Click(sender, e);
                    }
                }
                else
                {
                    base.mainBar_Click(sender, e);
                }
            }
        }

		protected override void BaseView_KeyDown(object sender, KeyEventArgs e)
		{
            // A key equal to the controller's LastKey skips the Enter handling and goes straight
            // to the base handler.
            if (e.KeyCode != GardeNoController.Instance.LastKey)
            {
                if (e.KeyCode == Keys.Enter)
                {
                    // Enter acts as OK or ACCEPT. Only valid thing is a numeric value.
                    if (_itemRight.Enabled && textBox1.Text != "")
                    {
                        try
                        {
                            Result = Double.Parse(textBox1.Text);
                        }
                        catch
                        {
                            Common.ShowMessageBox("Invalid number entered, please try again");
                            // The editor stays open for another try.
                            GardeNoController.Instance.LastKey = e.KeyCode;
                            return;
                        }
                    }
                    else
                        Result = Double.NaN;
                }
            }
            
            base.BaseView_KeyDown(sender, e);
		}
    }
}
