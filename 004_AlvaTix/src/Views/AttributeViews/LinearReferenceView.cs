/*
 * Shows a single shared form where the user picks one of a linear reference attribute's choices
 * and a buffer size. Setting LinearReferenceAttribute fills the title, the choice list and the
 * buffer dropdown. Choosing a buffer stores it on the attribute and rebuilds the list. The Right
 * main bar button or Enter copies the active row's choice into LinearReferenceResult. The Up and
 * Down keys move the active row, and the Right button is enabled only while a row is active or the
 * attribute is optional.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Resco.Controls.AdvancedList;
using AlvaTix.DomainObjects.Attributes;
using AlvaTix.Controllers;
using Resco.Controls.OutlookControls;

namespace AlvaTix.Views.AttributeViews {
    public class LinearReferenceView : AAttributeView {

        private static LinearReferenceView _instance;
         
        private LinearReferenceView() {
            InitializeComponent();
        }
        
        /// <summary>
        /// Creates the form on first access, so every caller reuses one instance whose list and
        /// result stay as they were until the attribute setter runs again.
        /// </summary>
        public static LinearReferenceView Instance {
            get {
                if (_instance == null) {
                    _instance = new LinearReferenceView();
                }
                return _instance;
            }
        }

        private LinearReferenceAttribute _attribute;

        /// <summary>
        /// _attribute must be assigned first because SetChoices and SetUpRadiusSelection both read
        /// it; a null value throws at the Title read.
        /// </summary>
        public LinearReferenceAttribute LinearReferenceAttribute {            
            set {
                _attribute = value;
                _itemTitle.Text = _attribute.Title;
                _itemRight.Text = "OK";
                SetChoices();
                SetUpRadiusSelection();
            }
        }

        /// <summary>
        /// This setter does not clear the result, so it keeps the last value written by HandleNext
        /// until the next confirm.
        /// </summary>
        public LinearReference.Line LinearReferenceResult { get; set; }

        /// <summary>
        /// Rebuilds the rows so that row i matches Choices[i], which lets HandleNext map the active
        /// index straight back to a choice. The distance column uses "N0" plus "m "; for example,
        /// 1234.6 becomes "1,235m " under an en-US culture.
        /// </summary>
        private void SetChoices() {
            ClearList();

            if (_attribute.Choices == null || _attribute.Choices.Count == 0)
                return;

            // get height for first row to set all rows
            SetLinearReferenceCellHeights(_attribute.Choices[0].GetDisplayText(false));

            // add all choices            
            for (int i = 0; i < _attribute.Choices.Count; i++) { 
                Row r = new Row(0, 1, new string[] { 
                    _attribute.Choices[i].GetDisplayText(false),
                    _attribute.Choices[i].Distance.ToString("N0") + "m " 
                });                
                advancedList1.DataRows.Add(r);

                // The row whose choice equals the stored Result by == becomes active, so reopening
                // the view shows the earlier pick.
                if (_attribute.Result == _attribute.Choices[i]) {
                    advancedList1.ActiveRowIndex = i;
                }
            }
        }


        protected override void mainBar_Click(object sender, EventArgs e) {
            int index = _mainBar.SelectedIndex;
            // HandleNext runs before the base handler, so the result is already set when the base
            // class handles the button.
            if (index == (int)MainBarButtons.Right) {
                HandleNext();
            }           

            base.mainBar_Click(sender, e);
        }

        #region UI Setup Functions
        /// <summary>
        /// SetUpRadiusSelection - Configure the dropdown to select base point radius
        /// </summary>
        private void SetUpRadiusSelection() {
            // Setup Radius Selection
            dropDownText.Text = _attribute.SelectedBuffer.ToString();
            // Clearing first keeps buffer sizes from a previous attribute out of the list; items
            // are added in BufferSizes order, which DropDownList_SelectedIndexChanged relies on.
            dropDownList.Items.Clear();

            for (int i = 0; i < _attribute.BufferSizes.Count; i++) {
                dropDownList.Items.Add(_attribute.BufferSizes[i]);
            }
        }

        /// <summary>
        /// The text is measured with the selected cell's font, and 5 pixels are added; a measured
        /// height of 16.2 gives Ceiling 17 + 5 = 22. Both templates get the same height, so a row
        /// keeps its size when it becomes selected.
        /// </summary>
        private void SetLinearReferenceCellHeights(string value) {
            int cellHeight = -1;
            System.Drawing.Graphics g = CreateGraphics();
            System.Drawing.SizeF size;
            
            // Calculate height of cell first
            size = g.MeasureString(value, linearReferenceSelectedTextCell.TextFont);
            g.Dispose();
            cellHeight = (int)Math.Ceiling(size.Height) + 5;
            
            linearReferenceRowTemplate.Height = cellHeight;
            linearReferenceSelectedRowTemplate.Height = cellHeight; 

            linearReferenceTextCell.Bounds = new System.Drawing.Rectangle(0, 0, -1, cellHeight);
            linearReferenceSelectedTextCell.Bounds = new System.Drawing.Rectangle(0, 0, -1, cellHeight);
        }

        private void ClearList() {
            // Always deletes row 0 until none are left, since each Delete removes that row from
            // DataRows.
            while (advancedList1.DataRows.Count > 0) {
                advancedList1.DataRows[0].Delete();
            }
        }
        #endregion

        #region Event Handlers
        protected override void BaseView_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Up) {
                // On a mandatory attribute, Up stops at row 0; on an optional one it can go to -1,
                // which means no choice.
                if (advancedList1.ActiveRowIndex != 0 || !this._attribute.Mandatory) {
                    advancedList1.ActiveRowIndex--;
                }
            }
            else if (e.KeyCode == Keys.Down) {
                advancedList1.ActiveRowIndex++;
            }
            else if (e.KeyCode == Keys.Enter && e.KeyCode != GardeNoController.Instance.LastKey) {
                // make sure that user did not press enter to get into this view
                HandleNext();
            }

            base.BaseView_KeyDown(sender, e);
        }

        private void HandleNext() {
            // don't assign result here, it can only be assigned once an option buffer has been selected.
            if (advancedList1.ActiveRowIndex > -1) {
                LinearReferenceResult = _attribute.Choices[advancedList1.ActiveRowIndex];
            } else {
                LinearReferenceResult = null;
            }
        }

        private void AdvancedList1_ActiveRowChanged(object sender, EventArgs e) {
            // Keeps the Right button in step with the same rule the Up key uses for mandatory
            // attributes.
            _itemRight.Enabled = (advancedList1.ActiveRowIndex >= 0 || !this._attribute.Mandatory);
        }

        /// <summary>
        /// Records whether the buffer list is shown; only ImageButton1_Click flips it.
        /// </summary>
        private bool _isListVisible = false;
    
        private void DropDownList_SelectedIndexChanged(object sender, EventArgs e) {
            // Clearing the items for another attribute leaves no selection, and nothing to store.
            if (dropDownList.SelectedItem == null)
                return;
            dropDownText.Text = dropDownList.SelectedItem.ToString();
            // Reuses the toggle to hide the list once a size has been picked.
            ImageButton1_Click(null, null); // doesn't matter what the parameters are...
            // SelectedIndex can index BufferSizes directly because the list items were added in
            // the same order.
            _attribute.SelectedBuffer = _attribute.BufferSizes[dropDownList.SelectedIndex];

            // refresh list
            SetChoices();
        }

        /// <summary>
        /// Each click flips the flag and the list's visibility together, so the two stay in step.
        /// </summary>
        private void ImageButton1_Click(object sender, EventArgs e) {
            _isListVisible = !_isListVisible;
            dropDownList.Visible = _isListVisible;
        }
        #endregion
        #region Windows Forms Boilerplate Code and Declarations
        private System.ComponentModel.IContainer components;
        private Resco.Controls.AdvancedList.AdvancedList advancedList1;
        private Resco.Controls.AdvancedList.RowTemplate linearReferenceRowTemplate;
        private Resco.Controls.AdvancedList.TextCell linearReferenceTextCell;
        private Resco.Controls.AdvancedList.RowTemplate linearReferenceSelectedRowTemplate;
        private Resco.Controls.AdvancedList.TextCell linearReferenceSelectedTextCell;
        private Resco.UIElements.Controls.UIElementPanelControl uiElementPanelControl1;
        private Resco.UIElements.UILabel dropDownText;
        private Resco.Controls.OutlookControls.ImageButton imageButton1;
        private System.Windows.Forms.ListBox dropDownList;
        private Resco.Controls.AdvancedList.TextCell distanceTextCell;
        private Resco.Controls.AdvancedList.TextCell selectedDistanceTextCell;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinearReferenceView));
            this.advancedList1 = new Resco.Controls.AdvancedList.AdvancedList();
            this.linearReferenceRowTemplate = new Resco.Controls.AdvancedList.RowTemplate();
            this.linearReferenceTextCell = new Resco.Controls.AdvancedList.TextCell();
            this.distanceTextCell = new Resco.Controls.AdvancedList.TextCell();
            this.linearReferenceSelectedRowTemplate = new Resco.Controls.AdvancedList.RowTemplate();
            this.linearReferenceSelectedTextCell = new Resco.Controls.AdvancedList.TextCell();
            this.selectedDistanceTextCell = new Resco.Controls.AdvancedList.TextCell();
            this.uiElementPanelControl1 = new Resco.UIElements.Controls.UIElementPanelControl();
            this.dropDownText = new Resco.UIElements.UILabel();
            this.imageButton1 = new Resco.Controls.OutlookControls.ImageButton();
            this.dropDownList = new System.Windows.Forms.ListBox();
            this.uiElementPanelControl1.SuspendElementLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imageButton1)).BeginInit();
            this.SuspendLayout();
            // 
            // advancedList1
            // 
            this.advancedList1.BackColor = System.Drawing.Color.White;
            this.advancedList1.DataRows.Clear();
            this.advancedList1.Location = new System.Drawing.Point(0, 54);
            this.advancedList1.Name = "advancedList1";
            this.advancedList1.SelectedTemplateIndex = 2;
            this.advancedList1.ShowScrollbar = false;
            this.advancedList1.Size = new System.Drawing.Size(237, 241);
            this.advancedList1.TabIndex = 0;
            this.advancedList1.TemplateIndex = 1;
            this.advancedList1.Templates.Add(this.linearReferenceRowTemplate);
            this.advancedList1.Templates.Add(this.linearReferenceSelectedRowTemplate);
            this.advancedList1.TouchScrolling = true;
            this.advancedList1.ActiveRowChanged += new System.EventHandler(this.AdvancedList1_ActiveRowChanged);
            // 
            // linearReferenceRowTemplate
            // 
            this.linearReferenceRowTemplate.CellTemplates.Add(this.linearReferenceTextCell);
            this.linearReferenceRowTemplate.CellTemplates.Add(this.distanceTextCell);
            this.linearReferenceRowTemplate.Name = "linearReferenceRowTemplate";
            // 
            // linearReferenceTextCell
            // 
            this.linearReferenceTextCell.CellSource.ColumnIndex = 0;
            this.linearReferenceTextCell.DesignName = "linearReferenceTextCell";
            this.linearReferenceTextCell.Location = new System.Drawing.Point(0, 0);
            this.linearReferenceTextCell.Size = new System.Drawing.Size(-1, 16);
            this.linearReferenceTextCell.TextFont = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular);
            // 
            // distanceTextCell
            // 
            this.distanceTextCell.Alignment = Resco.Controls.AdvancedList.Alignment.TopRight;
            this.distanceTextCell.CellSource.ColumnIndex = 1;
            this.distanceTextCell.DesignName = "distanceTextCell";
            this.distanceTextCell.Location = new System.Drawing.Point(0, 0);
            this.distanceTextCell.Size = new System.Drawing.Size(-1, 16);
            this.distanceTextCell.TextFont = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Italic);
            // 
            // linearReferenceSelectedRowTemplate
            // 
            this.linearReferenceSelectedRowTemplate.BackColor = System.Drawing.Color.Silver;
            this.linearReferenceSelectedRowTemplate.CellTemplates.Add(this.linearReferenceSelectedTextCell);
            this.linearReferenceSelectedRowTemplate.CellTemplates.Add(this.selectedDistanceTextCell);
            this.linearReferenceSelectedRowTemplate.Name = "linearReferenceSelectedRowTemplate";
            // 
            // linearReferenceSelectedTextCell
            // 
            this.linearReferenceSelectedTextCell.CellSource.ColumnIndex = 0;
            this.linearReferenceSelectedTextCell.DesignName = "linearReferenceSelectedTextCell";
            this.linearReferenceSelectedTextCell.Location = new System.Drawing.Point(0, 0);
            this.linearReferenceSelectedTextCell.Size = new System.Drawing.Size(-1, 16);
            this.linearReferenceSelectedTextCell.TextFont = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular);
            // 
            // selectedDistanceTextCell
            // 
            this.selectedDistanceTextCell.Alignment = Resco.Controls.AdvancedList.Alignment.TopRight;
            this.selectedDistanceTextCell.CellSource.ColumnIndex = 1;
            this.selectedDistanceTextCell.DesignName = "selectedDistanceTextCell";
            this.selectedDistanceTextCell.Location = new System.Drawing.Point(0, 0);
            this.selectedDistanceTextCell.Size = new System.Drawing.Size(-1, 16);
            this.selectedDistanceTextCell.TextFont = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Italic);
            // 
            // uiElementPanelControl1
            // 
            this.uiElementPanelControl1.Children.Add(this.dropDownText);
            this.uiElementPanelControl1.Location = new System.Drawing.Point(0, 4);
            this.uiElementPanelControl1.Name = "uiElementPanelControl1";
            this.uiElementPanelControl1.Size = new System.Drawing.Size(208, 50);
            this.uiElementPanelControl1.TabIndex = 7;
            // 
            // dropDownText
            // 
            this.dropDownText.AutoSize = false;
            this.dropDownText.BorderThickness = 1;
            this.dropDownText.Font = new System.Drawing.Font("Calibri", 13F, System.Drawing.FontStyle.Bold);
            this.dropDownText.Layout = new Resco.UIElements.ElementLayout(Resco.UIElements.HAlignment.Left, Resco.UIElements.VAlignment.Top, 2, 22, 0, 0, 206, 28);
            this.dropDownText.Name = "dropDownText";
            this.dropDownText.Text = "uiTextBox1";
            this.dropDownText.TextAlignment = Resco.Drawing.Alignment.MiddleLeft;
            // 
            // imageButton1
            // 
            this.imageButton1.AutoTransparent = false;
            this.imageButton1.ImageDefault = ((System.Drawing.Image)(resources.GetObject("imageButton1.ImageDefault")));
            this.imageButton1.ImageLocation = new System.Drawing.Point(0, 0);
            this.imageButton1.ImageMargin = new Resco.Controls.OutlookControls.ImageMargin(0, 0, 0, 0);
            this.imageButton1.ImagePressed = ((System.Drawing.Image)(resources.GetObject("imageButton1.ImagePressed")));
            this.imageButton1.Location = new System.Drawing.Point(209, 26);
            this.imageButton1.Name = "imageButton1";
            this.imageButton1.Size = new System.Drawing.Size(28, 28);
            this.imageButton1.TabIndex = 6;
            this.imageButton1.TabStop = false;
            this.imageButton1.Click += new System.EventHandler(this.ImageButton1_Click);
            // 
            // dropDownList
            // 
            this.dropDownList.Font = new System.Drawing.Font("Calibri", 13F, System.Drawing.FontStyle.Bold);
            this.dropDownList.Location = new System.Drawing.Point(2, 54);
            this.dropDownList.Name = "dropDownList";
            this.dropDownList.Size = new System.Drawing.Size(235, 191);
            this.dropDownList.TabIndex = 5;
            this.dropDownList.TabStop = false;
            this.dropDownList.Visible = false;
            this.dropDownList.SelectedIndexChanged += new System.EventHandler(this.DropDownList_SelectedIndexChanged);
            // 
            // LinearReferenceView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.uiElementPanelControl1);
            this.Controls.Add(this.imageButton1);
            this.Controls.Add(this.dropDownList);
            this.Controls.Add(this.advancedList1);
            this.Location = new System.Drawing.Point(0, 0);
            this.MinimizeBox = false;
            this.Name = "LinearReferenceView";
            this.Text = "List";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.uiElementPanelControl1.ResumeElementLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imageButton1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

    }
}
