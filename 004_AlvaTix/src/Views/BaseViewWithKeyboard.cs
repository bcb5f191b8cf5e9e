using System;
using System.Windows.Forms;

namespace AlvaTix.Views
{
	/// <summary>
	/// A view that can show an on-screen keyboard.
	/// </summary>
	public class BaseViewWithKeyboard : BaseView
	{
		#region IDisposable

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) 
				components.Dispose();
			base.Dispose(disposing);
		}

		#endregion

		#region Private (Generated Code)

		/// <summary>Required designer variable.</summary> 
		private System.ComponentModel.IContainer components = null;

		/// <summary>Required information for the Windows Forms Designer.</summary>
		private System.Windows.Forms.MainMenu _mainMenu;
		protected Resco.Controls.KeyboardPro.KeyboardPro _keyboardPro;
		
		/// <summary>
		/// Required method.  To edit the contents of this method, change the properties
		/// in the form designer instead. 
		/// </summary>
		private void InitializeComponent()
		{
			_mainMenu = new System.Windows.Forms.MainMenu();
			_keyboardPro = new Resco.Controls.KeyboardPro.KeyboardPro(this);
			this.SuspendLayout();
			// 
			// BaseViewWithKeyboard
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96, 96);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = false;
			this.Location = new System.Drawing.Point(0, 0);
			this.MinimizeBox = false;
			this.Name = "BaseViewWithKeyboard";
			this.Text = "gardeNo";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.ResumeLayout(false);
			// 
			// _keyboardPro
			// 
			this._keyboardPro.Bounds = new System.Drawing.Rectangle(0, 95, 240, 200);
			this._keyboardPro.GestureMode = Resco.Controls.KeyboardPro.GestureModeType.DoubleClick;
			this._keyboardPro.Language = "ikeKeyboardLanguage";
			this._keyboardPro.PanelPlacement = Resco.Controls.KeyboardPro.PanelPlacementType.Bottom;
			this._keyboardPro.Skin = "ikeBoard";
			this._keyboardPro.Visible = true;
		}
		#endregion

		#region Constructor

		protected BaseViewWithKeyboard()
		{
			// InitializeComponent must run first because InitialiseKeyboard uses _keyboardPro,
			// which it creates.
			InitializeComponent();

			InitialiseKeyboard();

			// Starts hidden; the hidden state holds until the user picks a menu or attribute.
			ShowKeyboard(false);
		}

		#endregion

		#region Initialisation

		private void InitialiseKeyboard()
		{
			// Each pair maps a key's symbol to its alternate symbol on the keyboard.
			_keyboardPro.OverrideSymbols(
				new string[,]{
								 {".","°"},
								 {",","«"},
								 {":","»"},
								 {";","~"},
								 {"?","?"},
								 {"!","!"},
								 {"\"","["},
								 {"'","]"},
								 {"_","_"},
								 {"@","^"},
								 {"+","?"},
								 {"-","±"},
								 {"*","?"},
								 {"/","1"}, 
								 {"=","1"}, 
								 {"<","3"}, 
								 {">","?"}, 
								 {"(","©"}, 
								 {")","®"}, 
								 {"%","|"}, 
								 {"$","#"}, 
								 {"€","{"}, 
								 {"L","}"}, 
								 {"Y","§"}, 
								 {"c","\\"}
							 }
				);

		}

		#endregion

		#region Keyboard Management

		/// <summary>
		/// Enable the keyboard feature
		/// </summary>
		protected void UseKeyboard()
		{
			_keyboardEnabled = true;
		}

		private bool _keyboardEnabled;

		private void ShowKeyboard(bool show)
		{
			// The keyboard appears only when the caller asks for it and UseKeyboard has been
			// called, so views that never opt in never show it.
			_keyboardPro.Visible = show && _keyboardEnabled;
		}


		#endregion

		#region Events

		/// <summary>
		/// Overrides the mainBar_Clicked (See BaseView.cs)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void mainBar_Click( object sender, EventArgs e )
		{
			switch( _mainBar.SelectedIndex )
			{
				case (int)MainBarButtons.Middle:

					// On the attribute tab the keyboard follows the menu bar, so it is hidden
					// whenever the menu bar is hidden.
					ShowKeyboard(_menuBar.Visible);

					break;

				default:
					// Do Nothing.
					break;
			}

			// The keyboard state is set before the base handler runs.
			base.mainBar_Click(sender, e);
		}

		/// <summary>
		/// Overrides the menuBar_Click (See BaseView.cs)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void menuBar_Click(object sender, EventArgs e)
		{
			ShowKeyboard(true);

			base.menuBar_Click(sender, e);
		}

		/// <summary>
		/// Overrides the BaseView_Deactivate (See BaseView.cs)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void BaseView_Deactivate(object sender, EventArgs e)
		{
			// Hidden directly rather than through ShowKeyboard, so it is hidden even when the
			// keyboard feature is enabled.
			_keyboardPro.Visible = false;

			base.BaseView_Deactivate(sender, e);
		}

		/// <summary>
		/// Turn on the onscreen keyboards/scroller
		/// </summary>
		/// <param name="e"></param>
		protected override void OnActivated(EventArgs e)
		{
			// On activation the keyboard is shown whenever the feature is enabled, without waiting
			// for a menu click.
			_keyboardPro.Visible = _keyboardEnabled;

			base.OnActivated(e);
		}

		#endregion
	}
}
