/*
 * Shows a form's elements as rows in a Resco AdvancedList, together with a feature navigation row
 * and subform title rows, and passes user input on to GardeNoController.Instance. Callers first
 * call InitialiseGardeNoListView, which empties the rows and the icon list together. They then add
 * header rows and element rows. Each element row appends its icon and records its row index
 * against the element's index in a UiListToDataModelDictionary. Row clicks, the Right key and the
 * navigation buttons go to the controller. The Flag soft key raises OnRightButtonClick, and
 * Instance returns the most recently constructed view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using AlvaTix.Controllers;
using AlvaTix.DomainObjects;
using Resco.Controls.AdvancedList;

namespace AlvaTix.Views
{
    public sealed class GardeNoListView : BaseView, IGardeNoListView
    {
        #region Declarations

        // list view template indexes
        const int LIST_VIEW_UNSELECTED_CELL_TEMPLATE = 0;                     // list row template unselected
        /// <summary>
        /// These indexes follow the order in which InitializeComponent adds templates to
        /// List.Templates (icon, selected icon, nav, subform), so reordering those Add calls
        /// changes what each constant points at.
        /// </summary>
        const int LIST_VIEW_SELECTED_LIST_VIEW_CELL_TEMPLATE = 1;             // list row template selected
        const int LIST_VIEW_NAV_CELL_TEMPLATE = 2;                            // feature navigation
        const int LIST_VIEW_SUBFORM_CELL_TEMPLATE = 3;                         // subform title

        private readonly GardeNoListController _gardeNoListController;

        #endregion

        #region Utility Methods

        #region Form Search / Navigation

        /// <summary>
        /// The nav template is passed as both the normal and the selected template, so the row
        /// looks the same when selected. For example, FeaturePos 2 and FeatureCount 5 give "Feature
        /// 2/5" in column 0, which the featureText cell displays. Returns the index of the new row.
        /// </summary>
        public int AddFeatureHeaderRow(DomainObjects.IkeForm currentForm)
        {
            // Insert feature data with nav at end of form
            Resco.Controls.AdvancedList.Row newRow = new Resco.Controls.AdvancedList.Row(LIST_VIEW_NAV_CELL_TEMPLATE, LIST_VIEW_NAV_CELL_TEMPLATE, new string[] { "Feature " + currentForm.FeaturePos + "/" + currentForm.FeatureCount });
            return List.DataRows.Add(newRow);
        }

        #endregion

        #region AddRowUi
        
        /// <summary>
        /// Column 0 holds the subform name, which the SubForm_Title cell displays; the returned
        /// value is the new row's index.
        /// </summary>
        public int AddSubformHeaderRow(string selectedSubForm)
        {
            Resco.Controls.AdvancedList.Row newRow = new Resco.Controls.AdvancedList.Row(LIST_VIEW_SUBFORM_CELL_TEMPLATE, LIST_VIEW_SUBFORM_CELL_TEMPLATE, new string[] { selectedSubForm });
            return List.DataRows.Add(newRow);
        }

        /// <summary>
        /// Adds an element to the UI list and returns the index of in the UI list
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private int AddElementToUiList(Element element)
        {
            // Add the image to the list of images in the list view
            int addedToListViewImageIndex = imageListIcons.Images.Add(element.Icon);

            // Create and add new row of data
            Resco.Controls.AdvancedList.Row newRow = new Resco.Controls.AdvancedList.Row(LIST_VIEW_UNSELECTED_CELL_TEMPLATE, LIST_VIEW_SELECTED_LIST_VIEW_CELL_TEMPLATE, element.DisplayData(addedToListViewImageIndex));
            // The image index is appended to imageListIcons and passed into the row data, where
            // column 3 feeds the icon cell. Rows and icons stay paired only because
            // InitialiseGardeNoListView clears both lists together.
            return List.DataRows.Add(newRow);
        }

        #endregion

        #region Init Ui

        /// <summary>
        /// Clears the listview
        /// </summary>
        public void InitialiseGardeNoListView(string title)
        {
            List.SuspendRedraw();

            List.MultiSelect = false;
            List.SelectionMode = Resco.Controls.AdvancedList.SelectionMode.One;

            // Clear the details view
            List.DataRows.Clear();

            // Because the icon list is emptied here, the two icons loaded in the designer are
            // dropped as well, and the image indexes returned in AddElementToUiList start again at
            // 0 in step with the rows.
            imageListIcons.Images.Clear();

            SetTitle(title);
            ShowMainBar();
        }

        /// <summary>
        /// Adds the UI elements for subform.
        /// </summary>
        /// <param name="curIkeForm">The current ike form.</param>
        /// <param name="selectedSubForm">The selected sub form.</param>
        /// <param name="uiListToDataModelDictionary">The UI list to data model dictionary.</param>
        public void AddUiElementsForSubform(IkeForm curIkeForm, string selectedSubForm, UiListToDataModelDictionary uiListToDataModelDictionary)
        {
            // Walks the elements by their data-model index so that the index can be mapped back
            // later. Every element is expected to be a FormContent, since the as-cast otherwise
            // yields null.
            for (int elementNo = 0; elementNo < curIkeForm.Elements.Count; elementNo++)
            {
                Element element = curIkeForm.Elements[elementNo];
                FormContent elementAsFormContent = element as FormContent;

                // Only elements whose SubForm string equals the selected one become rows, and they
                // keep model order.
                if (elementAsFormContent.SubForm == selectedSubForm)
                {
                    AddDomMappedButtonInUi(element, elementNo, uiListToDataModelDictionary);
                }
            }
        }

        /// <summary>
        /// Adds the UI elements for top level.
        /// </summary>
        /// <param name="curIkeForm">The current ike form.</param>
        /// <param name="uiListToDataModelDictionary">The UI list to data model dictionary.</param>
        public void AddUiElementsForTopLevel(IkeForm curIkeForm, UiListToDataModelDictionary uiListToDataModelDictionary)
        {
            for (int elementNo = 0; elementNo < curIkeForm.Elements.Count; elementNo++)
            {
                Element element = curIkeForm.Elements[elementNo];
                FormContent elementAsFormContent = element as FormContent;

                // The top level shows the subform entries themselves plus elements owned by no
                // subform, so owned elements appear only after their subform is opened.
                if (elementAsFormContent.GetElementType() == "SubForm" || !elementAsFormContent.IsOwnedBySubform())
                {
                    AddDomMappedButtonInUi(element, elementNo, uiListToDataModelDictionary);
                }
            }
        }

        /// <summary>
        /// Links the new row back to the model element so that a clicked row index can be
        /// translated. For example, element 2 placed in row 1 is recorded as (2, 1).
        /// </summary>
        private void AddDomMappedButtonInUi(Element element, int dataModelElementIndex, UiListToDataModelDictionary uiListToDataModelDictionary)
        {
            int uiListIndex = AddElementToUiList(element);
            uiListToDataModelDictionary.AddMappingForToolElementToUiListRow(dataModelElementIndex, uiListIndex);
        }

        #endregion

        #region UI Event Handlers

        /// <summary>
        /// Colours the Flag soft key red while the user is flagged and black otherwise.
        /// </summary>
        public void OnIsUserFlagged(bool isUserFlagged)
        {
            _itemRight.ForeColor = isUserFlagged ? Color.Red : Color.Black;
        }

        #endregion

        #endregion

        #region Event Handling

        #region Event Declarations

        /// <summary>
        /// Triggered when right button pressed
        /// </summary>
        public event System.Action OnRightButtonClick;

        #endregion
               
        #endregion

        #region Functions

        #region Constructor

        public GardeNoListView()
        {
            InitializeComponent();

            // The main bar's right key is labelled Flag here, and mainBar_Click turns presses of
            // it into OnRightButtonClick.
            SetRightButton("Flag");
            SetLeftButton("Back");

            _itemLeft.Enabled = true;
            _itemRight.Enabled = true;

            // Stored the current list view
            _instance = this;
        }

        private static GardeNoListView _instance;
        /// <summary>
        /// Creates a view only when none exists yet; since the constructor already stores itself,
        /// the assignment only stores the same object again.
        /// </summary>
        public static GardeNoListView Instance { get { return _instance ?? (_instance = new GardeNoListView()); } }
             

        #endregion

        #region Init

        /// <summary>
        /// In the icon templates, column 0 is the title, 1 the text, 2 an image index into
        /// imageListComplete and 3 an index into imageListIcons. The nav template's cells are
        /// background (0), "&lt;&lt;" (1), featureText (2), "+" (3) and "&gt;&gt;" (4), and
        /// List_ButtonClick switches on these positions.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GardeNoListView));
            this.imageListListView = new Resco.Controls.ImageListEx();
            this.imageListIcons = new Resco.Controls.ImageListEx();
            this.imageListComplete = new Resco.Controls.ImageListEx();
            this.List = new Resco.Controls.AdvancedList.AdvancedList();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.imageCell6 = new Resco.Controls.AdvancedList.ImageCell();
            this.cellTitleIcon = new Resco.Controls.AdvancedList.TextCell();
            this.cellTextIcon = new Resco.Controls.AdvancedList.TextCell();
            this.imageCellCompleteIcon = new Resco.Controls.AdvancedList.ImageCell();
            this.imageCellIcon = new Resco.Controls.AdvancedList.ImageCell();
            this.rowTemplateIcon = new Resco.Controls.AdvancedList.RowTemplate();
            this.imageCell5 = new Resco.Controls.AdvancedList.ImageCell();
            this.selectedCellTitleIcon = new Resco.Controls.AdvancedList.TextCell();
            this.selectedCellTextIcon = new Resco.Controls.AdvancedList.TextCell();
            this.selectedImageCellCompleteIcon = new Resco.Controls.AdvancedList.ImageCell();
            this.selectedImageCellIcon = new Resco.Controls.AdvancedList.ImageCell();
            this.selectedRowTemplateIcon = new Resco.Controls.AdvancedList.RowTemplate();
            this.background = new Resco.Controls.AdvancedList.ImageCell();
            this.previousFeatureButton = new Resco.Controls.AdvancedList.ButtonCell();
            this.featureText = new Resco.Controls.AdvancedList.TextCell();
            this.newFeatureButton = new Resco.Controls.AdvancedList.ButtonCell();
            this.nextFeatureButton = new Resco.Controls.AdvancedList.ButtonCell();
            this.rowTemplateNav = new Resco.Controls.AdvancedList.RowTemplate();
            this.background2 = new Resco.Controls.AdvancedList.ImageCell();
            this.SubForm_Title = new Resco.Controls.AdvancedList.TextCell();
            this.rowTemplateSubForm = new Resco.Controls.AdvancedList.RowTemplate();
            ((System.ComponentModel.ISupportInitialize)(this.imageListListView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageListIcons)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageListComplete)).BeginInit();
            this.SuspendLayout();
            // 
            // imageListListView
            // 
            this.imageListListView.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.imageListListView.Images.Add(((System.Drawing.Image)(resources.GetObject("imageListListView.Images"))));
            this.imageListListView.Images.Add(((System.Drawing.Image)(resources.GetObject("imageListListView.Images1"))));
            this.imageListListView.Images.Add(((System.Drawing.Image)(resources.GetObject("imageListListView.Images2"))));
            this.imageListListView.Images.Add(((System.Drawing.Image)(resources.GetObject("imageListListView.Images3"))));
            this.imageListListView.ImageSize = new System.Drawing.Size(240, 60);
            // 
            // imageListIcons
            // 
            this.imageListIcons.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.imageListIcons.Images.Add(((System.Drawing.Image)(resources.GetObject("imageListIcons.Images"))));
            this.imageListIcons.Images.Add(((System.Drawing.Image)(resources.GetObject("imageListIcons.Images1"))));
            this.imageListIcons.ImageSize = new System.Drawing.Size(32, 32);
            // 
            // imageListComplete
            // 
            this.imageListComplete.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.imageListComplete.Images.Add(((System.Drawing.Image)(resources.GetObject("imageListComplete.Images"))));
            this.imageListComplete.Images.Add(((System.Drawing.Image)(resources.GetObject("imageListComplete.Images1"))));
            this.imageListComplete.Images.Add(((System.Drawing.Image)(resources.GetObject("imageListComplete.Images2"))));
            this.imageListComplete.Images.Add(((System.Drawing.Image)(resources.GetObject("imageListComplete.Images3"))));
            this.imageListComplete.Images.Add(((System.Drawing.Image)(resources.GetObject("imageListComplete.Images4"))));
            this.imageListComplete.ImageSize = new System.Drawing.Size(25, 25);
            // 
            // List
            // 
            this.List.ActiveTemplateIndex = 1;
            this.List.BackColor = System.Drawing.Color.White;
            this.List.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("List.BackgroundImage")));
            this.List.DataRows.Clear();
            this.List.DataRows.Add(new Resco.Controls.AdvancedList.Row(0, 1, 7, -1, ((System.Collections.ICollection)(new string[] {
                    resources.GetString("List.DataRows"),
                    resources.GetString("List.DataRows1")}))));
            this.List.DataRows.Add(new Resco.Controls.AdvancedList.Row(1, 0, -1, -1, ((System.Collections.ICollection)(new string[0]))));
            this.List.DataRows.Add(new Resco.Controls.AdvancedList.Row(2, 0, -1, -1, ((System.Collections.ICollection)(new string[] {
                    resources.GetString("List.DataRows2")}))));
            this.List.Location = new System.Drawing.Point(5, 5 + 20);
            this.List.Name = "List";
            this.List.SelectedTemplateIndex = 1;
            this.List.SelectionMode = Resco.Controls.AdvancedList.SelectionMode.One;
            this.List.ShowScrollbar = false;
            this.List.Size = new System.Drawing.Size(230, 270);
            this.List.TabIndex = 0;
            this.List.Templates.Add(this.rowTemplateIcon);
            this.List.Templates.Add(this.selectedRowTemplateIcon);
            this.List.Templates.Add(this.rowTemplateNav);
            this.List.Templates.Add(this.rowTemplateSubForm);
            this.List.TouchScrolling = true;
            this.List.ButtonClick += new Resco.Controls.AdvancedList.ButtonEventHandler(this.List_ButtonClick);
            this.List.CellClick += new Resco.Controls.AdvancedList.CellEventHandler(this.listView_CellClick);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(240, 320);
            // 
            // imageCell6
            // 
            this.imageCell6.AutoResize = true;
            this.imageCell6.CellSource.ConstantData = "0";
            this.imageCell6.DesignName = "imageCell6";
            this.imageCell6.ImageIndex = 0;
            this.imageCell6.ImageList = this.imageListListView;
            this.imageCell6.ImageListIndex = 2;
            this.imageCell6.Location = new System.Drawing.Point(0, 0);
            this.imageCell6.Size = new System.Drawing.Size(-1, 48);
            this.imageCell6.TransparentColor = System.Drawing.Color.Cyan;
            // 
            // cellTitleIcon
            // 
            this.cellTitleIcon.CellSource.ColumnIndex = 0;
            this.cellTitleIcon.DesignName = "cellTitleIcon";
            this.cellTitleIcon.Location = new System.Drawing.Point(36, 0);
            this.cellTitleIcon.Size = new System.Drawing.Size(160, 20);
            this.cellTitleIcon.TextFont = new System.Drawing.Font("Calibri", 16F, System.Drawing.FontStyle.Bold);
            // 
            // cellTextIcon
            // 
            this.cellTextIcon.CellSource.ColumnIndex = 1;
            this.cellTextIcon.DesignName = "cellTextIcon";
            this.cellTextIcon.Location = new System.Drawing.Point(36, 21);
            this.cellTextIcon.Size = new System.Drawing.Size(160, 20);
            this.cellTextIcon.TextFont = new System.Drawing.Font("Calibri", 11F);
            // 
            // imageCellCompleteIcon
            // 
            this.imageCellCompleteIcon.Alignment = Resco.Controls.AdvancedList.Alignment.Center;
            this.imageCellCompleteIcon.AutoTransparent = true;
            this.imageCellCompleteIcon.CellSource.ColumnIndex = 2;
            this.imageCellCompleteIcon.DesignName = "imageCellCompleteIcon";
            this.imageCellCompleteIcon.ImageList = this.imageListComplete;
            this.imageCellCompleteIcon.Location = new System.Drawing.Point(0 + 200 + 7, 16);
            this.imageCellCompleteIcon.Size = new System.Drawing.Size(16, 16);
            // 
            // imageCellIcon
            // 
            this.imageCellIcon.Alignment = Resco.Controls.AdvancedList.Alignment.Center;
            this.imageCellIcon.AutoTransparent = true;
            this.imageCellIcon.BackColor = System.Drawing.Color.White;
            this.imageCellIcon.CellSource.ColumnIndex = 3;
            this.imageCellIcon.DesignName = "imageCellIcon";
            this.imageCellIcon.ForeColor = System.Drawing.Color.White;
            this.imageCellIcon.ImageList = this.imageListIcons;
            this.imageCellIcon.Location = new System.Drawing.Point(4, 8);
            this.imageCellIcon.Size = new System.Drawing.Size(32, 32);
            this.imageCellIcon.TransparentColor = System.Drawing.Color.Cyan;
            // 
            // rowTemplateIcon
            // 
            this.rowTemplateIcon.BackColor = System.Drawing.Color.Transparent;
            this.rowTemplateIcon.CellTemplates.Add(this.imageCell6);
            this.rowTemplateIcon.CellTemplates.Add(this.cellTitleIcon);
            this.rowTemplateIcon.CellTemplates.Add(this.cellTextIcon);
            this.rowTemplateIcon.CellTemplates.Add(this.imageCellCompleteIcon);
            this.rowTemplateIcon.CellTemplates.Add(this.imageCellIcon);
            this.rowTemplateIcon.Height = 48;
            this.rowTemplateIcon.Name = "rowTemplateIcon";
            // 
            // imageCell5
            // 
            this.imageCell5.AutoResize = true;
            this.imageCell5.CellSource.ConstantData = "1";
            this.imageCell5.DesignName = "imageCell5";
            this.imageCell5.ImageIndex = 1;
            this.imageCell5.ImageList = this.imageListListView;
            this.imageCell5.ImageListIndex = 1;
            this.imageCell5.Location = new System.Drawing.Point(0, 0);
            this.imageCell5.Size = new System.Drawing.Size(-1, 48);
            this.imageCell5.TransparentColor = System.Drawing.Color.Cyan;
            // 
            // selectedCellTitleIcon
            // 
            this.selectedCellTitleIcon.CellSource.ColumnIndex = 0;
            this.selectedCellTitleIcon.DesignName = "selectedCellTitleIcon";
            this.selectedCellTitleIcon.ForeColor = System.Drawing.Color.White;
            this.selectedCellTitleIcon.Location = new System.Drawing.Point(36, 0);
            this.selectedCellTitleIcon.Size = new System.Drawing.Size(160, 20);
            this.selectedCellTitleIcon.TextFont = new System.Drawing.Font("Calibri", 16F, System.Drawing.FontStyle.Bold);
            // 
            // selectedCellTextIcon
            // 
            this.selectedCellTextIcon.CellSource.ColumnIndex = 1;
            this.selectedCellTextIcon.DesignName = "selectedCellTextIcon";
            this.selectedCellTextIcon.Location = new System.Drawing.Point(36, 21);
            this.selectedCellTextIcon.Size = new System.Drawing.Size(160, 20);
            this.selectedCellTextIcon.TextFont = new System.Drawing.Font("Calibri", 11F);
            // 
            // selectedImageCellCompleteIcon
            // 
            this.selectedImageCellCompleteIcon.Alignment = Resco.Controls.AdvancedList.Alignment.Center;
            this.selectedImageCellCompleteIcon.AutoTransparent = true;
            this.selectedImageCellCompleteIcon.CellSource.ColumnIndex = 2;
            this.selectedImageCellCompleteIcon.DesignName = "selectedImageCellCompleteIcon";
            this.selectedImageCellCompleteIcon.ImageList = this.imageListComplete;
            this.selectedImageCellCompleteIcon.Location = new System.Drawing.Point(0 + 200 + 7, 16);
            this.selectedImageCellCompleteIcon.Size = new System.Drawing.Size(16, 16);
            // 
            // selectedImageCellIcon
            // 
            this.selectedImageCellIcon.Alignment = Resco.Controls.AdvancedList.Alignment.Center;
            this.selectedImageCellIcon.AutoTransparent = true;
            this.selectedImageCellIcon.BackColor = System.Drawing.Color.White;
            this.selectedImageCellIcon.CellSource.ColumnIndex = 3;
            this.selectedImageCellIcon.DesignName = "selectedImageCellIcon";
            this.selectedImageCellIcon.ForeColor = System.Drawing.Color.White;
            this.selectedImageCellIcon.ImageList = this.imageListIcons;
            this.selectedImageCellIcon.Location = new System.Drawing.Point(4, 8);
            this.selectedImageCellIcon.Size = new System.Drawing.Size(32, 32);
            this.selectedImageCellIcon.TransparentColor = System.Drawing.Color.Cyan;
            // 
            // selectedRowTemplateIcon
            // 
            this.selectedRowTemplateIcon.BackColor = System.Drawing.Color.Transparent;
            this.selectedRowTemplateIcon.CellTemplates.Add(this.imageCell5);
            this.selectedRowTemplateIcon.CellTemplates.Add(this.selectedCellTitleIcon);
            this.selectedRowTemplateIcon.CellTemplates.Add(this.selectedCellTextIcon);
            this.selectedRowTemplateIcon.CellTemplates.Add(this.selectedImageCellCompleteIcon);
            this.selectedRowTemplateIcon.CellTemplates.Add(this.selectedImageCellIcon);
            this.selectedRowTemplateIcon.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.selectedRowTemplateIcon.Height = 48;
            this.selectedRowTemplateIcon.Name = "selectedRowTemplateIcon";
            // 
            // background
            // 
            this.background.Alignment = Resco.Controls.AdvancedList.Alignment.Center;
            this.background.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.background.CellSource.ConstantData = "2";
            this.background.DesignName = "background";
            this.background.ImageIndex = 2;
            this.background.ImageList = this.imageListListView;
            this.background.ImageListIndex = 2;
            this.background.Location = new System.Drawing.Point(0, 8);
            this.background.Size = new System.Drawing.Size(-1, 32);
            this.background.TransparentColor = System.Drawing.Color.Cyan;
            // 
            // previousFeatureButton
            // 
            this.previousFeatureButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.previousFeatureButton.BorderColor = System.Drawing.Color.Transparent;
            this.previousFeatureButton.DesignName = "previousFeatureButton";
            this.previousFeatureButton.Location = new System.Drawing.Point(0, 8);
            this.previousFeatureButton.PressedBackColor = System.Drawing.Color.Transparent;
            this.previousFeatureButton.PressedBorderColor = System.Drawing.Color.Transparent;
            this.previousFeatureButton.Selectable = true;
            this.previousFeatureButton.Size = new System.Drawing.Size(32, 32);
            this.previousFeatureButton.Text = "<<";
            this.previousFeatureButton.TextFont = new System.Drawing.Font("Calibri", 11F, System.Drawing.FontStyle.Bold);
            // 
            // featureText
            // 
            this.featureText.Alignment = Resco.Controls.AdvancedList.Alignment.Center;
            this.featureText.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.featureText.CellSource.ColumnIndex = 0;
            this.featureText.DesignName = "featureText";
            this.featureText.Location = new System.Drawing.Point(32, 8);
            this.featureText.Size = new System.Drawing.Size(160 + 6, 32);
            this.featureText.TextFont = new System.Drawing.Font("Calibri", 11F, System.Drawing.FontStyle.Bold);
            // 
            // newFeatureButton
            // 
            this.newFeatureButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.newFeatureButton.BorderColor = System.Drawing.Color.Transparent;
            this.newFeatureButton.DesignName = "newFeatureButton";
            this.newFeatureButton.Location = new System.Drawing.Point(168, 8);
            this.newFeatureButton.PressedBackColor = System.Drawing.Color.Transparent;
            this.newFeatureButton.PressedBorderColor = System.Drawing.Color.Transparent;
            this.newFeatureButton.Selectable = true;
            this.newFeatureButton.Size = new System.Drawing.Size(32, 32);
            this.newFeatureButton.Text = "+";
            this.newFeatureButton.TextFont = new System.Drawing.Font("Calibri", 11F, System.Drawing.FontStyle.Bold);
            // 
            // nextFeatureButton
            // 
            this.nextFeatureButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.nextFeatureButton.BorderColor = System.Drawing.Color.Transparent;
            this.nextFeatureButton.DesignName = "nextFeatureButton";
            this.nextFeatureButton.Location = new System.Drawing.Point(200, 8);
            this.nextFeatureButton.PressedBackColor = System.Drawing.Color.Transparent;
            this.nextFeatureButton.PressedBorderColor = System.Drawing.Color.Transparent;
            this.nextFeatureButton.Selectable = true;
            this.nextFeatureButton.Size = new System.Drawing.Size(32, 32);
            this.nextFeatureButton.Text = ">>";
            this.nextFeatureButton.TextFont = new System.Drawing.Font("Calibri", 11F, System.Drawing.FontStyle.Bold);
            // 
            // rowTemplateNav
            // 
            this.rowTemplateNav.BackColor = System.Drawing.Color.Transparent;
            this.rowTemplateNav.CellTemplates.Add(this.background);
            this.rowTemplateNav.CellTemplates.Add(this.previousFeatureButton);
            this.rowTemplateNav.CellTemplates.Add(this.featureText);
            this.rowTemplateNav.CellTemplates.Add(this.newFeatureButton);
            this.rowTemplateNav.CellTemplates.Add(this.nextFeatureButton);
            this.rowTemplateNav.Height = 48;
            this.rowTemplateNav.Name = "rowTemplateNav";
            // 
            // background2
            // 
            this.background2.Alignment = Resco.Controls.AdvancedList.Alignment.Center;
            this.background2.CellSource.ConstantData = "2";
            this.background2.DesignName = "background2";
            this.background2.ImageIndex = 2;
            this.background2.ImageList = this.imageListListView;
            this.background2.ImageListIndex = 2;
            this.background2.Location = new System.Drawing.Point(0, 8);
            this.background2.Size = new System.Drawing.Size(-1, 32);
            this.background2.TransparentColor = System.Drawing.Color.Cyan;
            // 
            // SubForm_Title
            // 
            this.SubForm_Title.Alignment = Resco.Controls.AdvancedList.Alignment.Center;
            this.SubForm_Title.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.SubForm_Title.CellSource.ColumnIndex = 0;
            this.SubForm_Title.DesignName = "SubForm_Title";
            this.SubForm_Title.Location = new System.Drawing.Point(0, 8);
            this.SubForm_Title.Size = new System.Drawing.Size(-1, 32);
            this.SubForm_Title.TextFont = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Bold);
            // 
            // rowTemplateSubForm
            // 
            this.rowTemplateSubForm.BackColor = System.Drawing.Color.Transparent;
            this.rowTemplateSubForm.CellTemplates.Add(this.background2);
            this.rowTemplateSubForm.CellTemplates.Add(this.SubForm_Title);
            this.rowTemplateSubForm.Height = 48;
            this.rowTemplateSubForm.Name = "rowTemplateSubForm";
            // 
            // GardeNoListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.List);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Location = new System.Drawing.Point(0, 0);
            this.MinimizeBox = false;
            this.Name = "GardeNoListView";
            this.Text = "gardeNo";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Closing += new CancelEventHandler(GardeNoListView_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.imageListListView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageListIcons)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageListComplete)).EndInit();
            this.ResumeLayout(false);
        }

        private IContainer components = null;
        private Resco.Controls.ImageListEx imageListComplete;
        /// <summary>
        /// Holds the element icons that AddElementToUiList appends at run time, indexed by column 3
        /// of each row.
        /// </summary>
        public Resco.Controls.ImageListEx imageListIcons;
        public Resco.Controls.ImageListEx imageListListView;
        private PictureBox pictureBox1;
        /// <summary>
        /// Row indexes in this list are the ones recorded in the UiListToDataModelDictionary and
        /// passed to ClickOnList.
        /// </summary>
        public Resco.Controls.AdvancedList.AdvancedList List;
        private RowTemplate rowTemplateIcon;
        private ImageCell imageCell6;
        private TextCell cellTitleIcon;
        private TextCell cellTextIcon;
        private ImageCell imageCellCompleteIcon;
        private ImageCell imageCellIcon;
        private RowTemplate selectedRowTemplateIcon;
        private ImageCell imageCell5;
        private TextCell selectedCellTitleIcon;
        private TextCell selectedCellTextIcon;
        private ImageCell selectedImageCellCompleteIcon;
        private ImageCell selectedImageCellIcon;
        private RowTemplate rowTemplateNav;
        private ImageCell background;
        private ButtonCell previousFeatureButton;
        private TextCell featureText;
        private ButtonCell newFeatureButton;
        private ButtonCell nextFeatureButton;
        private RowTemplate rowTemplateSubForm;
        private ImageCell background2;
        private TextCell SubForm_Title;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #endregion

        #region Event Handlers

        /// <summary>
        /// Closing the view deinitialises the shared controller.
        /// </summary>
        private void GardeNoListView_Closing(object sender, CancelEventArgs e)
        {
            // Deinitialise the executable
            GardeNoController.Instance.Deinitialize();            
        }


        #region listView_CellClick

        /// <summary>
        /// Row index -1 is the header and is ignored. The wait cursor is shown only while the
        /// controller handles the click for the row index.
        /// </summary>
        private void listView_CellClick(object sender, CellEventArgs e)
        {
            // ignore header row
            if (e.RowIndex == -1)
                return;

            Common.ShowWaitCursor(true);

            GardeNoController.Instance.ClickOnList(e.RowIndex, true);

            Common.ShowWaitCursor(false);
        }

        #endregion

        # endregion

        #region Event Handling

        /// <summary>
        /// Up and Down move the active row, and Right acts as a click on it. The base handler still
        /// runs for every key.
        /// </summary>
        protected override void BaseView_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Up:
                    List.ActiveRowIndex--;
                    break;
                case Keys.Down:
                    List.ActiveRowIndex++;
                    break;
                case Keys.Left:
                    break;

                // when key right is pressed then UI should emulate press of select button for selected input
                case Keys.Right:
                    // The click is skipped when the controller's LastKey is already Right.
                    // Afterwards the active row is set to RESCO_INVALID_INDEX so that no row stays
                    // highlighted.
                    if (e.KeyCode != GardeNoController.Instance.LastKey)
                    {
                        listView_CellClick(this, new CellEventArgs(null, null, List.ActiveRowIndex, 0, 0));
                        List.ActiveRowIndex = RESCO_INVALID_INDEX;
                    }
                    break;
            }

            // call base view
            base.BaseView_KeyDown(sender, e);
        }

        protected override void mainBar_Click(object sender, EventArgs e)
        {
            // handler for right button
            // Entry 2 of the main bar is the right soft key ("Flag"). Every other entry keeps the
            // base behaviour.
            if (_mainBar.SelectedIndex == (int)MainBarButtons.Right)
            {
                // The event is null when nobody has subscribed, so it is checked before being
                // raised.
                if (OnRightButtonClick != null)
                    OnRightButtonClick();            
            }
            else
            {
                // dispatch everything else
                base.mainBar_Click(sender, e);
            }
        }

        private void ShowMainBar()
        {
            _mainBar.Visible = true;
        }

        /// <summary>
        /// These explicit interface events forward to the form's own Activated and Deactivate
        /// events, so subscribers working through IGardeNoListView attach to the real form events.
        /// </summary>
        event EventHandler IGardeNoListView.Activated
        {
            add
            {
                base.Activated += value;
            }
            remove
            {
                base.Activated -= value;
            }
        }

        event EventHandler IGardeNoListView.Deactivate
        {
            add
            {
                base.Deactivate += value;
            }
            remove
            {
                base.Deactivate -= value;
            }
        }

        #endregion

        /// <summary>
        /// CellIndex is the cell's position in the nav template: 1 loads the previous feature, 3
        /// starts a new one and 4 loads the next. The background (0) and text (2) cells fall
        /// through and do nothing.
        /// </summary>
        private void List_ButtonClick(object sender, Resco.Controls.AdvancedList.CellEventArgs e)
        {
            switch (e.CellIndex) 
            {
                case 1:
                    GardeNoController.Instance.DataController.LoadPreviousFeature(GardeNoController.Instance);
                    break;
                case 3:
                    GardeNoController.Instance.StartNewFeature();
                    break;
                case 4:
                    GardeNoController.Instance.DataController.LoadNextFeature(GardeNoController.Instance);
                    break;
            }
        }


    }
}
