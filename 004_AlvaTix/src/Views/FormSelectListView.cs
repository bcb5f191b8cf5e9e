using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AlvaTix.Data;
using Resco.Controls.AdvancedList;

namespace AlvaTix.Views
{
    /// <summary>
    /// Class FormSelectListView.
    /// </summary>
    public class FormSelectListView : BaseView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FormSelectListView" /> class.
        /// </summary>
        /// <param name="ikeDataRepository">The data repository.</param>
        public FormSelectListView(IIkeDataRepository ikeDataRepository)
        {
            _ikeDataRepository = ikeDataRepository;
            InitializeComponent();
            List.MultiSelect = true;
            List.SelectionMode = Resco.Controls.AdvancedList.SelectionMode.MultiSimple;
            List.HeaderRow.TemplateIndex = -1;
            List.FooterRow.TemplateIndex = -1;

            SetTitle("Choose Forms");

            SetLeftButton("Cancel");
            SetRightButton("OK");

            // Instance returns the most recently constructed view.
            _instance = this;
        }

        /// <summary>
        /// Gets the form select list view.
        /// </summary>
        /// <value>The form select list view.</value>
        public static FormSelectListView Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Handles the KeyDown event of the BaseView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyEventArgs"/> instance containing the event data.</param>
        protected override void BaseView_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Up:
                    if (_currentRowIndex > 0)
                    {
                        // Keep the real selection of the row being entered, write back the
                        // intended state of the row being left, then adopt the entered row's state
                        // as the new intended state.
                        _nextRowSelected = List.DataRows[_currentRowIndex - 1].Selected;
                        List.DataRows[_currentRowIndex].Selected = _isRowSelected;
                        _currentRowIndex--;
                        _isRowSelected = _nextRowSelected;
                    }
                    if (_currentRowIndex > -1)
                    {
                        // The cursor row is always drawn selected; its intended state lives in
                        // _isRowSelected until the cursor moves off it.
                        List.DataRows[_currentRowIndex].Selected = true;
                        // Since we were forced to reimplement cursor behavior, we want to ensure that the scrollbar is scrolling to follow the current cell in focus.
                        List.EnsureVisible(_currentRowIndex);
                    }
                    break;
                case Keys.Down:
                    // At -1 (no cursor yet) or on the last row there is no row to leave, so only
                    // the move and highlight below apply.
                    if (_currentRowIndex > -1 && _currentRowIndex < List.DataRows.Count - 1)
                    {
                        _nextRowSelected = List.DataRows[_currentRowIndex + 1].Selected;
                        List.DataRows[_currentRowIndex].Selected = _isRowSelected;
                        _isRowSelected = _nextRowSelected;
                    }
                    // On the last row the cursor stays where it is.
                    if (_currentRowIndex + 1 < List.DataRows.Count)
                    {
                        _currentRowIndex++;
                    }
                    if (_currentRowIndex > -1)
                    {
                        List.DataRows[_currentRowIndex].Selected = true;
                        List.EnsureVisible(_currentRowIndex);
                    }
                    break;
                case Keys.Right:
                default:
                    // Only Right toggles; other keys land here but fail the comparison. The toggle
                    // becomes visible when the cursor leaves the row.
                    if (DebounceAndCompareKeyPress(Keys.Right, e.KeyCode))
                    {
                        _isRowSelected = !_isRowSelected;
                    }
                    break;
            }

            // SelectedRows includes the cursor row, since it is always drawn selected, so that row
            // counts by its intended state instead.
            _itemRight.Enabled = _isRowSelected || List.SelectedRows.Any(row => List.DataRows.IndexOf(row) != _currentRowIndex);

            base.BaseView_KeyDown(sender, e);
        }

        /// <summary>
        /// Handles the RowSelect event of the List control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Resco.Controls.AdvancedList.RowEventArgs"/> instance containing the event data.</param>
        private void List_RowSelect(object sender, RowEventArgs e)
        {
            // The row the keypad cursor leaves gets back its intended state, as on Up and Down.
            if (_currentRowIndex > -1 && _currentRowIndex != e.RowIndex)
                List.DataRows[_currentRowIndex].Selected = _isRowSelected;
            _itemRight.Enabled = List.SelectedRows.Length > 0;
            // A tap moves the keypad cursor to the tapped row so touch and keypad stay in step.
            _currentRowIndex = e.RowIndex;
            _isRowSelected = e.DataRow.Selected;
        }

        /// <summary>
        /// Handles the Activated event of the FormSelectListView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void FormSelectListView_Activated(object sender, EventArgs e)
        {
            // Reloading on every activation drops earlier choices and resets the cursor to none.
            SetFormList(_ikeDataRepository.GetDefaultFormNames(), _ikeDataRepository.GetCustomFormNames());
            _isRowSelected = false;
            _nextRowSelected = false;
            _currentRowIndex = -1;
        }

        /// <summary>
        /// Adds the forms.
        /// </summary>
        /// <param name="customFormNames">The custom form names.</param>
        private void AddForms(IEnumerable<string> customFormNames)
        {
            var rows = from formName in customFormNames
                       select new Row(0, 1, new string[] { formName });
            foreach (var row in rows)
            {
                List.DataRows.Add(row);
            }
        }

        /// <summary>
        /// Sets the form list.
        /// </summary>
        /// <param name="defaultFormNames">The default form names.</param>
        /// <param name="customFormNames">The custom form names.</param>
        public void SetFormList(IEnumerable<string> defaultFormNames, IEnumerable<string> customFormNames)
        {
            List.BeginUpdate();
            List.SuspendRedraw();
            List.DataRows.Clear();
            // Custom forms are listed above default forms.
            AddForms(customFormNames);
            AddForms(defaultFormNames);
            // OK stays disabled until a row is selected.
            _itemRight.Enabled = false;
            List.EndUpdate();
            List.ResumeRedraw();
        }

            #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Releases the unmanaged resources used by the Form and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSelectListView));
            this.List = new Resco.Controls.AdvancedList.AdvancedList();
            this.rowTemplate1 = new Resco.Controls.AdvancedList.RowTemplate();
            this.textCell1 = new Resco.Controls.AdvancedList.TextCell();
            this.selectedRowTemplate = new Resco.Controls.AdvancedList.RowTemplate();
            this.textCell4 = new Resco.Controls.AdvancedList.TextCell();
            this.SuspendLayout();
            this.List.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.List.BackColor = System.Drawing.Color.White;
            this.List.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.List.DataRows.Clear();
            this.List.FooterRow = new Resco.Controls.AdvancedList.HeaderRow(0, new string[] {
            resources.GetString("List.FooterRow")});
            this.List.HeaderRow = new Resco.Controls.AdvancedList.HeaderRow(-1, new string[] {
            resources.GetString("List.HeaderRow")});
            this.List.Location = new System.Drawing.Point(0, 24);
            this.List.Name = "List";
            this.List.SelectedTemplateIndex = 2;
            this.List.ShowFooter = true;
            this.List.ShowHeader = true;
            this.List.ShowScrollbar = false;
            this.List.Size = new System.Drawing.Size(240, 272);
            this.List.TabIndex = 0;
            this.List.TemplateIndex = 1;
            this.List.Templates.Add(this.rowTemplate1);
            this.List.Templates.Add(this.selectedRowTemplate);
            this.List.TouchScrolling = true;
            this.List.RowSelect += new Resco.Controls.AdvancedList.RowEventHandler(this.List_RowSelect);
            this.rowTemplate1.CellTemplates.Add(this.textCell1);
            this.rowTemplate1.Height = 38;
            this.rowTemplate1.Name = "rowTemplate1";
            this.textCell1.BackColor = System.Drawing.Color.White;
            this.textCell1.CellSource.ColumnIndex = 0;
            this.textCell1.DesignName = "textCell1";
            this.textCell1.ForeColor = System.Drawing.Color.Black;
            this.textCell1.Location = new System.Drawing.Point(8, 0);
            this.textCell1.Size = new System.Drawing.Size(-1, 38);
            this.textCell1.TextFont = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold);
            this.selectedRowTemplate.CellTemplates.Add(this.textCell4);
            this.selectedRowTemplate.Height = 38;
            this.selectedRowTemplate.Name = "selectedRowTemplate";
            this.textCell4.BackColor = System.Drawing.Color.Black;
            this.textCell4.CellSource.ColumnIndex = 0;
            this.textCell4.DesignName = "textCell4";
            this.textCell4.ForeColor = System.Drawing.Color.White;
            this.textCell4.Location = new System.Drawing.Point(8, 0);
            this.textCell4.Size = new System.Drawing.Size(-1, 38);
            this.textCell4.TextFont = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.List);
            this.Location = new System.Drawing.Point(0, 0);
            this.MinimizeBox = false;
            this.Name = "FormSelectListView";
            this.Text = "List";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Activated += new System.EventHandler(this.FormSelectListView_Activated);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The list
        /// </summary>
        public AdvancedList List;
        /// <summary>
        /// The row template1
        /// </summary>
        private Resco.Controls.AdvancedList.RowTemplate rowTemplate1;

        /// <summary>
        /// The text cell1
        /// </summary>
        private Resco.Controls.AdvancedList.TextCell textCell1;

        /// <summary>
        /// The selected row template
        /// </summary>
        private Resco.Controls.AdvancedList.RowTemplate selectedRowTemplate;

        /// <summary>
        /// The text cell4
        /// </summary>
        private Resco.Controls.AdvancedList.TextCell textCell4;

        #endregion

        /// <summary>
        /// The _ikeDataRepository
        /// </summary>
        private readonly IIkeDataRepository _ikeDataRepository;

        /// <summary>
        /// The _instance
        /// </summary>
        private static FormSelectListView _instance;

        /// <summary>
        /// The _next row selected
        /// </summary>
        private bool _nextRowSelected;

        /// <summary>
        /// The _is row selected
        /// </summary>
        private bool _isRowSelected;

        /// <summary>
        /// The _current row index
        /// </summary>
        private int _currentRowIndex = -1;
    }
}
