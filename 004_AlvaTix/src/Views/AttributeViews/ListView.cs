/*
 * Abstract list view whose active-row changes and Right main bar presses hand the active row index
 * to the subclass's SynchroniseResult. After each row change, the OK soft key is enabled only
 * while the subclass's IsDirty returns true. Up and Down move the active row themselves.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AlvaTix.DomainObjects.Attributes;
using Resco.Controls.AdvancedList;

namespace AlvaTix.Views.AttributeViews
{
    public abstract class ListView : AAttributeView
    {
        /// <summary>
        /// Value of ActiveRowIndex meaning no row is active. Subclasses can receive it in
        /// SynchroniseResult.
        /// </summary>
        protected const int UNSELECTED_ROW_INDEX = -1;

        protected ListView()
        {
            InitializeComponent();
            _itemRight.Text = "OK"; //Text on soft key for saving and returning to previous view.
        }

        protected void DeselectRow()
        {
            advancedList1.ActiveRowIndex = UNSELECTED_ROW_INDEX;
        }

        /// <summary>
        /// Each pass deletes the row at index 0, so every Delete must shrink DataRows, or the loop
        /// would not end.
        /// </summary>
        protected void AttributeListClear()
        {
            while (advancedList1.DataRows.Count > 0)
                advancedList1.DataRows[0].Delete();
        }

        /// <summary>
        /// The subclass's result is brought up to date before base.mainBar_Click runs for the same
        /// press.
        /// </summary>
        protected override void mainBar_Click(object sender, EventArgs e)
        {
            switch (_mainBar.SelectedIndex)
            {
                case (int)MainBarButtons.Right: //Set result
                    SynchroniseResult();
                    break;
            }

            base.mainBar_Click(sender, e);
        }

        private void SynchroniseResult()
        {
            SynchroniseResult(advancedList1.ActiveRowIndex);
        }

        /// <summary>
        /// Subclasses copy the row at activeRowIndex into their result. The index may be -1: for
        /// example, pressing Up on row 0 sets it to -1, and OnSelectionChange then passes it here.
        /// </summary>
        protected abstract void SynchroniseResult(int activeRowIndex);

        private void advancedList1_ActiveRowChanged(object sender, EventArgs e)
        {
            OnSelectionChange();
        }

        private void OnSelectionChange()
        {
            SynchroniseResult();
            SetOkEnabled();
        }

        /// <summary>
        /// This runs on each selection change and is protected so subclasses can refresh OK after
        /// changing their own state.
        /// </summary>
        protected void SetOkEnabled()
        {
            _itemRight.Enabled = IsDirty();
        }
        protected abstract bool IsDirty();

        protected override void BaseView_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Down:
                    advancedList1.ActiveRowIndex += 1;
                    break;
                case Keys.Up:
                    advancedList1.ActiveRowIndex -= 1;

                    //If the selection moved above the first item, no row is active anymore:
                    //trigger a selection change, so that a possibly previously selected item can be flagged as if
                    //it has been deselected.
                    if (advancedList1.ActiveRowIndex == UNSELECTED_ROW_INDEX)
                        OnSelectionChange();
                    break;
            }
            // Base key handling runs after the list has moved, for these keys and all others.
            base.BaseView_KeyDown(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            // The image list is not held by components, so it is disposed itself.
            if (disposing)
                imageListView.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ListView));
            this.advancedList1 = new Resco.Controls.AdvancedList.AdvancedList();
            this.header1 = new Resco.Controls.AdvancedList.RowTemplate();
            this.rowTemplate = new Resco.Controls.AdvancedList.RowTemplate();
            this.textCell2 = new Resco.Controls.AdvancedList.TextCell();
            this.selectedRow = new Resco.Controls.AdvancedList.RowTemplate();
            this.textCell3 = new Resco.Controls.AdvancedList.TextCell();
            this.imageListView = new Resco.Controls.ImageListEx();
            ((System.ComponentModel.ISupportInitialize)(this.imageListView)).BeginInit();
            this.SuspendLayout();
            // 
            // advancedList1
            // 
            this.advancedList1.AutoSelectRow = false;
            this.advancedList1.BackColor = Color.White;
            this.advancedList1.DataRows.Clear();
            this.advancedList1.Dock = DockStyle.Fill;
            this.advancedList1.FooterRow = new Resco.Controls.AdvancedList.HeaderRow(0, new string[0]);
            this.advancedList1.HeaderRow = new Resco.Controls.AdvancedList.HeaderRow(0, new string[0]);
            this.advancedList1.Location = new System.Drawing.Point(0, 0);
            this.advancedList1.Name = "advancedList1";
            this.advancedList1.SelectedTemplateIndex = 2;
            this.advancedList1.SelectionMode = Resco.Controls.AdvancedList.SelectionMode.One;
            this.advancedList1.ShowFooter = true;
            this.advancedList1.ShowHeader = true;
            this.advancedList1.ShowScrollbar = false;
            this.advancedList1.Size = new System.Drawing.Size(240, 320);
            this.advancedList1.TabIndex = 0;
            this.advancedList1.TemplateIndex = 1;
            this.advancedList1.Templates.Add(this.header1);
            this.advancedList1.Templates.Add(this.rowTemplate);
            this.advancedList1.Templates.Add(this.selectedRow);
            this.advancedList1.TouchScrolling = true;
            this.advancedList1.ActiveRowChanged += new EventHandler(this.advancedList1_ActiveRowChanged);
            // 
            // header1
            // 
            this.header1.BackColor = Color.White;
            this.header1.Height = 25;
            this.header1.Name = "header1";
            // 
            // rowTemplate
            // 
            this.rowTemplate.CellTemplates.Add(this.textCell2);
            this.rowTemplate.Height = 38;
            this.rowTemplate.Name = "rowTemplate";
            // 
            // textCell2
            // 
            this.textCell2.Alignment = Resco.Controls.AdvancedList.Alignment.MiddleLeft;
            this.textCell2.DesignName = "textCell2";
            this.textCell2.Location = new System.Drawing.Point(0, 0);
            this.textCell2.Size = new System.Drawing.Size(-1, 48);
            this.textCell2.TextFont = new Font("Arial", 20F, FontStyle.Regular);
            // 
            // selectedRow
            // 
            this.selectedRow.BackColor = Color.Silver;
            this.selectedRow.CellTemplates.Add(this.textCell3);
            this.selectedRow.Height = 38;
            this.selectedRow.Name = "selectedRow";
            // 
            // textCell3
            // 
            this.textCell3.Alignment = Resco.Controls.AdvancedList.Alignment.MiddleLeft;
            this.textCell3.DesignName = "textCell3";
            this.textCell3.Location = new System.Drawing.Point(0, 0);
            this.textCell3.Size = new System.Drawing.Size(-1, 48);
            this.textCell3.TextFont = new Font("Arial", 20F, FontStyle.Regular);
            // 
            // imageListView
            // 
            this.imageListView.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.imageListView.Images.Add(((System.Drawing.Image)(resources.GetObject("imageListView.Images"))));
            this.imageListView.ImageSize = new System.Drawing.Size(240, 60);
            // 
            // ListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.advancedList1);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "ListView";
            this.Text = "List";
            this.WindowState = FormWindowState.Maximized;
            this.Controls.SetChildIndex(this.advancedList1, 0);
            this.Controls.SetChildIndex(_titleBar, 0);
            this.Controls.SetChildIndex(this._mainBar, 0);
            this.Controls.SetChildIndex(this._menuBar, 0);
            ((System.ComponentModel.ISupportInitialize)(this.imageListView)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Templates are added in the order header, normal row, then selected row. TemplateIndex 1
        /// and SelectedTemplateIndex 2 pick the last two.
        /// </summary>
        protected Resco.Controls.AdvancedList.AdvancedList advancedList1;
        private IContainer components;
        private RowTemplate rowTemplate;
        private TextCell textCell2;
        private RowTemplate selectedRow;
        private TextCell textCell3;
        private RowTemplate header1;
        private Resco.Controls.ImageListEx imageListView;
    }
}
