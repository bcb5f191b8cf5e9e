/*
 * Shows a three-level tree of jobs, their forms and each form's features, and forwards the user's
 * taps and keys to the nodes. LoadData clears the tree and rebuilds it from the IKE data
 * repository, asking the flagged-file repository whether each feature is flagged. It then tries to
 * select again the node the user last entered. DataTree_NodeEntered records that node as job, form
 * and feature positions plus a level, and SelectNode reads them back after a rebuild. Button-cell
 * clicks and debounced Enter presses go to the node through IActionableNode, and the left soft key
 * asks the controller to add a job.
 */
namespace AlvaTix.Views
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using AlvaTix.Controllers;
    using AlvaTix.Data;
    using AlvaTix.DomainObjects.Identifiers;
    using AlvaTix.Properties;
    using Resco.Controls.AdvancedTree;

    public class HomeView : BaseView
    {
        /// <summary>
        /// These match Node.Level in the tree: root jobs are 0, their forms 1 and the forms'
        /// features 2.
        /// </summary>
        private const int JOB_LEVEL = 0;
        private const int FORM_LEVEL = 1;
        private const int FEATURE_LEVEL = 2;
        private readonly IIkeDataRepository _ikeDataRepository;
        private readonly IViewHelper _viewHelper;
        private readonly IFlaggedIkeFileRepository _flaggedIkeFileRepository;
        private IContainer components;
        private AdvancedTree _dataTree;
        private ImageList IconList;
        private NodeTemplate JobTemplate;
        private TextCell JobNameCell;
        private ButtonCell AddFormButtonCell;
        private NodeTemplate FormTemplate;
        private TextCell FormNameCell;
        private ButtonCell FormAddFeatureImage;
        private NodeTemplate FeatureTemplate;
        private TextCell FeatureNameCell;
        private ButtonCell FeatureDeleteCell;
        private NodeTemplate SelectedJobTemplate;
        private TextCell SelectedJobNameCell;
        private ButtonCell SelectedAddFormButtonCell;
        private NodeTemplate SelectedFormTemplate;
        private TextCell SelectedFormNameCell;
        private ButtonCell SelectedFormAddFeatureCell;
        private NodeTemplate SelectedFeatureTemplate;
        private TextCell SelectedFeatureNameCell;
        private ButtonCell SelectedFeatureButtonCell;
        /// <summary>
        /// Positions among siblings, not identifiers, with -1 meaning none; if a rebuild inserts or
        /// removes nodes before a stored position, the restored selection lands on whatever node
        /// now sits there.
        /// </summary>
        private int _selectedFeatureIndex = -1;
        private int _selectedFormIndex = -1;
        private int _selectedJobIndex = -1;
        private int _selectedLevel = -1;
        private NodeTemplate NodeTemplate1;
        private NodeTemplate FeatureFlaggedTemplate;
        private TextCell textCell1;
        private ButtonCell buttonCell1;

        public HomeView(IIkeDataRepository ikeDataRepository, IViewHelper viewHelper, IFlaggedIkeFileRepository flaggedIkeFileRepository)
        {
            _ikeDataRepository = ikeDataRepository;
            _viewHelper = viewHelper;
            _flaggedIkeFileRepository = flaggedIkeFileRepository;

            // The left soft key triggers AddJob in mainBar_Click; the right one is blanked and
            // disabled, and mainBar_Click ignores it.
            _itemLeft.Text = "Job";
            SetRightButton(string.Empty);
            _itemRight.Enabled = false;

            SetTitle("Home");

            // Creates _dataTree and IconList, which every other method uses; until LoadData runs,
            // the tree shows only the designer's six sample nodes.
            InitializeComponent();
        }

        private int SelectedLevel
        {
            get { return _selectedLevel; }
            set { _selectedLevel = value; }
        }

        public void LoadData()
        {
            // Clearing first also removes the designer's sample nodes, so the tree holds only
            // repository data.
            ResetNodes();
            LoadDataFolder();
        }

        private void ResetNodes()
        {
            _dataTree.Nodes.Clear();
        }

        private void LoadDataFolder()
        {
            // After Clear, the two form icons become image indices 0 and 1.
            IconList.Images.Clear();
            AddFormIconsToIconList();

            var jobs = _ikeDataRepository.GetJobs();
            // Calls PopulateJob once per job, in the order GetJobs returns them, passing each
            // call's returned int into the next, starting from 2.
            jobs.Aggregate(2, PopulateJob);

            // Runs after the whole tree exists so the stored indices point into the rebuilt nodes.
            SelectNode();
        }

        /// <summary>
        /// Adds the job at root level and then its forms; returns imageIndex unchanged when the job
        /// has no forms.
        /// </summary>
        private int PopulateJob(int imageIndex, string job)
        {
            var jobNode = new JobNode(new JobId(job));
            _dataTree.Nodes.Add(jobNode);

            var forms = _ikeDataRepository.GetFormsForJob(job);
            return forms.Aggregate(imageIndex, (current, form) => PopulateForm(current, jobNode, form));
        }

        private int PopulateForm(int imageIndex, JobNode jobNode, IJobFormId jobForm)
        {
            var formNode = new FormNode(jobForm);
            jobNode.Nodes.Add(formNode);

            var features = _ikeDataRepository.GetFeatures(jobForm);

            {
                foreach (var feature in features)
                {
                    formNode.Nodes.Add(PopulateFeature(formNode, feature));
                }
            }

            return imageIndex;
        }

        /// <summary>
        /// Makes one repository lookup per feature for the flag and hands the FeatureNode both
        /// repositories, the view helper and its parent form node.
        /// </summary>
        private FeatureNode PopulateFeature(FormNode formNode, IFeatureId feature)
        {
            var isFlagged = _flaggedIkeFileRepository.LoadIsUserFlagged(feature);
            
            return new FeatureNode(isFlagged, feature, _ikeDataRepository, _viewHelper, formNode);
        }

        private void AddFormIconsToIconList()
        {
            IconList.Images.Add(Resources.addFeatureUnselectedIcon);
            IconList.Images.Add(Resources.addFeatureSelectedIcon);
        }

        /// <summary>
        /// Example: a stored level of 1 with job 2 and form 0 selects Nodes[2].Nodes[0]; with level
        /// -1 no case matches and the selection is left alone.
        /// </summary>
        private void SelectNode()
        {
            try
            {
                switch (SelectedLevel)
                {
                    case JOB_LEVEL:
                        _dataTree.SelectedNode = _dataTree.Nodes[_selectedJobIndex];
                        break;
                    case FORM_LEVEL:
                        _dataTree.SelectedNode = _dataTree.Nodes[_selectedJobIndex].Nodes[_selectedFormIndex];
                        break;
                    case FEATURE_LEVEL:
                        _dataTree.SelectedNode =
                            _dataTree.Nodes[_selectedJobIndex].Nodes[_selectedFormIndex].Nodes[
                                _selectedFeatureIndex];
                        break;
                }
            }
            catch (IndexOutOfRangeException)
            {
                // SelectedLevel is not reset here, only the three indices and the selection.
                _selectedJobIndex = _selectedFormIndex = _selectedFeatureIndex = -1;
                _dataTree.SelectedNode = null;
            }
        }

        private void DataTree_NodeEntered(object sender, NodeEnteredEventArgs e)
        {
            if (_dataTree.SelectedNode != null)
            {
                // The level comes from the tree's selected node, while the positions below come
                // from e.Node and its parents.
                SelectedLevel = _dataTree.SelectedNode.Level;
                _dataTree.Refresh();

                var index = e.NodeIndex;

                ((IActionableNode) e.Node).NodeEntered();

                switch (SelectedLevel)
                {
                    case JOB_LEVEL:
                        _selectedJobIndex = index;
                        break;
                    case FORM_LEVEL:
                        // A form's own position is e.NodeIndex; its job's position is found by
                        // searching the root list for the parent.
                        _selectedJobIndex = _dataTree.Nodes.IndexOf(e.Node.Parent);
                        _selectedFormIndex = index;
                        break;
                    case FEATURE_LEVEL:
                        // Example: a feature at index 1 under form 0 of job 3 stores 3, 0 and 1
                        // after two IndexOf searches.
                        _selectedJobIndex = _dataTree.Nodes.IndexOf(e.Node.Parent.Parent);
                        _selectedFormIndex = e.Node.Parent.Parent.Nodes.IndexOf(e.Node.Parent);
                        _selectedFeatureIndex = index;
                        break;
                    default:
                        break;
                }
            }
        }

        protected override void mainBar_Click(object sender, EventArgs e)
        {
            switch (_mainBar.SelectedIndex)
            {
                case (int)MainBarButtons.Left:
                    
                    GardeNoController.Instance.AddJob();

                    break;
                case (int)MainBarButtons.Middle:
                    base.mainBar_Click(sender, e);
                    break;

                default:
                    break;
            }
        }

        private void DataTree_ButtonClick(object sender, CellEventArgs e)
        {
            // Only clicks on button cells reach the node; text-cell taps are ignored.
            if (!(e.Cell is ButtonCell))
            {
                return;
            }

            ((IActionableNode) e.Node).ButtonAction();
        }

        protected override void BaseView_KeyDown(object sender, KeyEventArgs e)
        {
            if (DebounceAndCompareKeyPress(Keys.Enter, e.KeyCode) && _dataTree.SelectedNode != null)
            {
                ((IActionableNode) _dataTree.SelectedNode).KeyAction();

                // Only job and form levels are stored; Enter on a feature leaves SelectedLevel
                // unchanged.
                switch (_dataTree.SelectedNode.Level)
                {
                    case JOB_LEVEL:
                        SelectedLevel = JOB_LEVEL;
                        break;
                    case FORM_LEVEL:
                        SelectedLevel = FORM_LEVEL;
                        break;
                }
            }

            // Runs for every key, Enter included, after any node action.
            base.BaseView_KeyDown(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Templates are added in order, so TemplateIndex 0 to 7 means Job, Form, Feature,
        /// SelectedJob, SelectedForm, SelectedFeature, NodeTemplate1 and FeatureFlagged. Rows and
        /// buttons are 0x26, i.e. 38 pixels; each SetChildIndex(…, 0) moves a control to the front,
        /// leaving the menu bar topmost and the tree, placed at y 25, at the back.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(HomeView));
            Node node1 = new Node();
            Node node2 = new Node();
            Node node3 = new Node();
            Node node4 = new Node();
            Node node5 = new Node();
            Node node6 = new Node();
            this.IconList = new ImageList();
            this._dataTree = new AdvancedTree();
            this.JobNameCell = new TextCell();
            this.AddFormButtonCell = new ButtonCell();
            this.JobTemplate = new NodeTemplate();
            this.FormNameCell = new TextCell();
            this.FormAddFeatureImage = new ButtonCell();
            this.FormTemplate = new NodeTemplate();
            this.FeatureNameCell = new TextCell();
            this.FeatureDeleteCell = new ButtonCell();
            this.FeatureTemplate = new NodeTemplate();
            this.SelectedJobNameCell = new TextCell();
            this.SelectedAddFormButtonCell = new ButtonCell();
            this.SelectedJobTemplate = new NodeTemplate();
            this.SelectedFormNameCell = new TextCell();
            this.SelectedFormAddFeatureCell = new ButtonCell();
            this.SelectedFormTemplate = new NodeTemplate();
            this.SelectedFeatureNameCell = new TextCell();
            this.SelectedFeatureButtonCell = new ButtonCell();
            this.SelectedFeatureTemplate = new NodeTemplate();
            this.NodeTemplate1 = new NodeTemplate();
            this.textCell1 = new TextCell();
            this.buttonCell1 = new ButtonCell();
            this.FeatureFlaggedTemplate = new NodeTemplate();
            base.SuspendLayout();
            // 
            // IconList
            // 
            this.IconList.ImageSize = new Size(0x13, 0x13);
            this.IconList.Images.Clear();
            this.IconList.Images.Add((Image)resources.GetObject("resource"));
            this.IconList.Images.Add((Image)resources.GetObject("resource1"));
            // 
            // _dataTree
            // 
            this._dataTree.BorderStyle = BorderStyle.FixedSingle;
            this._dataTree.KeyNavigation = true;
            this._dataTree.LevelIndentation = 20;
            this._dataTree.Location = new Point(0, 0x19);
            this._dataTree.MinusImage = (Image)resources.GetObject("_dataTree.MinusImage");
            this._dataTree.Name = "_dataTree";
            node1.SelectedTemplateIndex = 1;
            node1.StringData = new string[] { "Job" };
            node2.StringData = new string[] { "Form", "0" };
            node2.TemplateIndex = 1;
            node3.StringData = new string[] { "Feature" };
            node3.TemplateIndex = 2;
            node4.StringData = new string[] { "Selected Job" };
            node4.TemplateIndex = 3;
            node5.StringData = new string[] { "Selected Form" };
            node5.TemplateIndex = 4;
            node6.StringData = new string[] { "Selected Feature" };
            node6.TemplateIndex = 5;
            this._dataTree.Nodes.Add(node1);
            this._dataTree.Nodes.Add(node2);
            this._dataTree.Nodes.Add(node3);
            this._dataTree.Nodes.Add(node4);
            this._dataTree.Nodes.Add(node5);
            this._dataTree.Nodes.Add(node6);
            this._dataTree.PlusImage = (Image)resources.GetObject("_dataTree.PlusImage");
            this._dataTree.PlusMinusMargin = new Size(0, 0);
            this._dataTree.PlusMinusSize = new Size(0x24, 0x24);
            this._dataTree.PlusMinusTransparentColor = Color.White;
            this._dataTree.ScrollbarWidth = 0x17;
            this._dataTree.ShowScrollbar = false;
            this._dataTree.Size = new Size(240, 270);
            this._dataTree.TabIndex = 0;
            this._dataTree.Templates.Add(this.JobTemplate);
            this._dataTree.Templates.Add(this.FormTemplate);
            this._dataTree.Templates.Add(this.FeatureTemplate);
            this._dataTree.Templates.Add(this.SelectedJobTemplate);
            this._dataTree.Templates.Add(this.SelectedFormTemplate);
            this._dataTree.Templates.Add(this.SelectedFeatureTemplate);
            this._dataTree.Templates.Add(this.NodeTemplate1);
            this._dataTree.Templates.Add(this.FeatureFlaggedTemplate);
            this._dataTree.TouchScrolling = true;
            this._dataTree.ButtonClick += new ButtonEventHandler(this.DataTree_ButtonClick);
            this._dataTree.NodeEntered += new NodeEnteredEventHandler(this.DataTree_NodeEntered);
            // 
            // JobNameCell
            // 
            this.JobNameCell.Alignment = Alignment.MiddleLeft;
            this.JobNameCell.CellSource.ColumnIndex = 0;
            this.JobNameCell.DesignName = "JobNameCell";
            this.JobNameCell.Location = new Point(0, 0);
            this.JobNameCell.Size = new Size(-1, 0x26);
            this.JobNameCell.TextFont = new Font("Calibri", 12f, FontStyle.Bold);
            // 
            // AddFormButtonCell
            // 
            this.AddFormButtonCell.BorderColor = Color.Transparent;
            this.AddFormButtonCell.DesignName = "AddFormButtonCell";
            this.AddFormButtonCell.ImageDefault = (Image)resources.GetObject("AddFormButtonCell.ImageDefault");
            this.AddFormButtonCell.ImagePressed = (Image)resources.GetObject("AddFormButtonCell.ImagePressed");
            this.AddFormButtonCell.Location = new Point(0xa4, 0);
            this.AddFormButtonCell.PressedBackColor = Color.Transparent;
            this.AddFormButtonCell.Size = new Size(0x26, 0x26);
            this.AddFormButtonCell.TransparentColor = Color.Cyan;
            // 
            // JobTemplate
            // 
            this.JobTemplate.CellTemplates.Add(this.JobNameCell);
            this.JobTemplate.CellTemplates.Add(this.AddFormButtonCell);
            this.JobTemplate.GradientBackColor = new GradientColor(SystemColors.ControlLightLight, Color.Transparent, Color.Transparent, SystemColors.ControlLightLight, FillDirection.LeftToRight);
            this.JobTemplate.Height = 0x26;
            this.JobTemplate.Name = "JobTemplate";
            // 
            // FormNameCell
            // 
            this.FormNameCell.Alignment = Alignment.MiddleLeft;
            this.FormNameCell.CellSource.ColumnIndex = 0;
            this.FormNameCell.DesignName = "FormNameCell";
            this.FormNameCell.Location = new Point(0, 0);
            this.FormNameCell.Size = new Size(-1, 0x26);
            this.FormNameCell.TextFont = new Font("Calibri", 12f, FontStyle.Bold);
            // 
            // FormAddFeatureImage
            // 
            this.FormAddFeatureImage.BorderColor = Color.Transparent;
            this.FormAddFeatureImage.DesignName = "FormAddFeatureImage";
            this.FormAddFeatureImage.ImageDefault = (Image)resources.GetObject("FormAddFeatureImage.ImageDefault");
            this.FormAddFeatureImage.ImagePosition = new Point(0x13, 9);
            this.FormAddFeatureImage.ImagePressed = (Image)resources.GetObject("FormAddFeatureImage.ImagePressed");
            this.FormAddFeatureImage.Location = new Point(0x86, 0);
            this.FormAddFeatureImage.PressedBackColor = Color.Transparent;
            this.FormAddFeatureImage.Size = new Size(0x30, 0x26);
            // 
            // FormTemplate
            // 
            this.FormTemplate.CellTemplates.Add(this.FormNameCell);
            this.FormTemplate.CellTemplates.Add(this.FormAddFeatureImage);
            this.FormTemplate.GradientBackColor = new GradientColor(SystemColors.ControlLightLight, Color.Transparent, Color.Transparent, SystemColors.ControlLightLight, FillDirection.LeftToRight);
            this.FormTemplate.Height = 0x26;
            this.FormTemplate.Name = "FormTemplate";
            // 
            // FeatureNameCell
            // 
            this.FeatureNameCell.Alignment = Alignment.MiddleLeft;
            this.FeatureNameCell.BackColor = Color.White;
            this.FeatureNameCell.CellSource.ColumnIndex = 0;
            this.FeatureNameCell.DesignName = "FeatureNameCell";
            this.FeatureNameCell.Location = new Point(0, 0);
            this.FeatureNameCell.Size = new Size(-1, 0x26);
            this.FeatureNameCell.TextFont = new Font("Calibri", 12f, FontStyle.Bold);
            // 
            // FeatureDeleteCell
            // 
            this.FeatureDeleteCell.BorderColor = Color.Transparent;
            this.FeatureDeleteCell.DesignName = "FeatureDeleteCell";
            this.FeatureDeleteCell.ImageDefault = (Image)resources.GetObject("FeatureDeleteCell.ImageDefault");
            this.FeatureDeleteCell.ImagePressed = (Image)resources.GetObject("FeatureDeleteCell.ImagePressed");
            this.FeatureDeleteCell.Location = new Point(0x7c, 0);
            this.FeatureDeleteCell.PressedBackColor = Color.Transparent;
            this.FeatureDeleteCell.Size = new Size(0x26, 0x26);
            this.FeatureDeleteCell.TransparentColor = Color.Cyan;
            // 
            // FeatureTemplate
            // 
            this.FeatureTemplate.CellTemplates.Add(this.FeatureNameCell);
            this.FeatureTemplate.CellTemplates.Add(this.FeatureDeleteCell);
            this.FeatureTemplate.GradientBackColor = new GradientColor(SystemColors.ControlLightLight, Color.Transparent, Color.Transparent, SystemColors.ControlLightLight, FillDirection.LeftToRight);
            this.FeatureTemplate.Height = 0x26;
            this.FeatureTemplate.Name = "FeatureTemplate";
            // 
            // SelectedJobNameCell
            // 
            this.SelectedJobNameCell.Alignment = Alignment.MiddleLeft;
            this.SelectedJobNameCell.CellSource.ColumnIndex = 0;
            this.SelectedJobNameCell.DesignName = "SelectedJobNameCell";
            this.SelectedJobNameCell.Location = new Point(0, 0);
            this.SelectedJobNameCell.Size = new Size(-1, 0x26);
            this.SelectedJobNameCell.TextFont = new Font("Calibri", 12f, FontStyle.Bold);
            // 
            // SelectedAddFormButtonCell
            // 
            this.SelectedAddFormButtonCell.BorderColor = Color.Transparent;
            this.SelectedAddFormButtonCell.DesignName = "SelectedAddFormButtonCell";
            this.SelectedAddFormButtonCell.ImageDefault = (Image)resources.GetObject("SelectedAddFormButtonCell.ImageDefault");
            this.SelectedAddFormButtonCell.ImagePressed = (Image)resources.GetObject("SelectedAddFormButtonCell.ImagePressed");
            this.SelectedAddFormButtonCell.Location = new Point(0xa4, 0);
            this.SelectedAddFormButtonCell.PressedBackColor = Color.Transparent;
            this.SelectedAddFormButtonCell.Size = new Size(0x26, 0x26);
            this.SelectedAddFormButtonCell.TransparentColor = Color.Cyan;
            // 
            // SelectedJobTemplate
            // 
            this.SelectedJobTemplate.BackColor = Color.Black;
            this.SelectedJobTemplate.CellTemplates.Add(this.SelectedJobNameCell);
            this.SelectedJobTemplate.CellTemplates.Add(this.SelectedAddFormButtonCell);
            this.SelectedJobTemplate.ForeColor = Color.White;
            this.SelectedJobTemplate.GradientBackColor = new GradientColor(SystemColors.ControlLightLight, Color.Transparent, Color.Transparent, SystemColors.ControlLightLight, FillDirection.LeftToRight);
            this.SelectedJobTemplate.Height = 0x26;
            this.SelectedJobTemplate.Name = "SelectedJobTemplate";
            // 
            // SelectedFormNameCell
            // 
            this.SelectedFormNameCell.Alignment = Alignment.MiddleLeft;
            this.SelectedFormNameCell.CellSource.ColumnIndex = 0;
            this.SelectedFormNameCell.DesignName = "SelectedFormNameCell";
            this.SelectedFormNameCell.Location = new Point(0, 0);
            this.SelectedFormNameCell.Size = new Size(-1, 0x26);
            this.SelectedFormNameCell.TextFont = new Font("Calibri", 12f, FontStyle.Bold);
            // 
            // SelectedFormAddFeatureCell
            // 
            this.SelectedFormAddFeatureCell.BorderColor = Color.Transparent;
            this.SelectedFormAddFeatureCell.DesignName = "SelectedFormAddFeatureCell";
            this.SelectedFormAddFeatureCell.ImageDefault = (Image)resources.GetObject("SelectedFormAddFeatureCell.ImageDefault");
            this.SelectedFormAddFeatureCell.ImagePosition = new Point(0x13, 9);
            this.SelectedFormAddFeatureCell.ImagePressed = (Image)resources.GetObject("SelectedFormAddFeatureCell.ImagePressed");
            this.SelectedFormAddFeatureCell.Location = new Point(0x86, 0);
            this.SelectedFormAddFeatureCell.PressedBackColor = Color.Transparent;
            this.SelectedFormAddFeatureCell.Size = new Size(0x30, 0x26);
            // 
            // SelectedFormTemplate
            // 
            this.SelectedFormTemplate.BackColor = Color.Black;
            this.SelectedFormTemplate.CellTemplates.Add(this.SelectedFormNameCell);
            this.SelectedFormTemplate.CellTemplates.Add(this.SelectedFormAddFeatureCell);
            this.SelectedFormTemplate.ForeColor = Color.White;
            this.SelectedFormTemplate.GradientBackColor = new GradientColor(SystemColors.ControlLightLight, Color.Transparent, Color.Transparent, SystemColors.ControlLightLight, FillDirection.LeftToRight);
            this.SelectedFormTemplate.Height = 0x26;
            this.SelectedFormTemplate.Name = "SelectedFormTemplate";
            // 
            // SelectedFeatureNameCell
            // 
            this.SelectedFeatureNameCell.Alignment = Alignment.MiddleLeft;
            this.SelectedFeatureNameCell.BackColor = Color.Black;
            this.SelectedFeatureNameCell.CellSource.ColumnIndex = 0;
            this.SelectedFeatureNameCell.DesignName = "SelectedFeatureNameCell";
            this.SelectedFeatureNameCell.ForeColor = Color.White;
            this.SelectedFeatureNameCell.Location = new Point(0, 0);
            this.SelectedFeatureNameCell.Size = new Size(-1, 0x26);
            this.SelectedFeatureNameCell.TextFont = new Font("Calibri", 12f, FontStyle.Bold);
            // 
            // SelectedFeatureButtonCell
            // 
            this.SelectedFeatureButtonCell.BorderColor = Color.Transparent;
            this.SelectedFeatureButtonCell.DesignName = "SelectedFeatureButtonCell";
            this.SelectedFeatureButtonCell.ImageDefault = (Image)resources.GetObject("SelectedFeatureButtonCell.ImageDefault");
            this.SelectedFeatureButtonCell.ImagePressed = (Image)resources.GetObject("SelectedFeatureButtonCell.ImagePressed");
            this.SelectedFeatureButtonCell.Location = new Point(0x7c, 0);
            this.SelectedFeatureButtonCell.PressedBackColor = Color.Transparent;
            this.SelectedFeatureButtonCell.Size = new Size(0x26, 0x26);
            this.SelectedFeatureButtonCell.TransparentColor = Color.Cyan;
            // 
            // SelectedFeatureTemplate
            // 
            this.SelectedFeatureTemplate.BackColor = Color.Black;
            this.SelectedFeatureTemplate.CellTemplates.Add(this.SelectedFeatureNameCell);
            this.SelectedFeatureTemplate.CellTemplates.Add(this.SelectedFeatureButtonCell);
            this.SelectedFeatureTemplate.ForeColor = Color.White;
            this.SelectedFeatureTemplate.GradientBackColor = new GradientColor(SystemColors.ControlLightLight, Color.Transparent, Color.Transparent, SystemColors.ControlLightLight, FillDirection.LeftToRight);
            this.SelectedFeatureTemplate.Height = 0x26;
            this.SelectedFeatureTemplate.Name = "SelectedFeatureTemplate";
            // 
            // NodeTemplate1
            // 
            this.NodeTemplate1.GradientBackColor = new GradientColor(SystemColors.ControlLightLight, Color.Transparent, Color.Transparent, SystemColors.ControlLightLight, FillDirection.LeftToRight);
            this.NodeTemplate1.Name = "NodeTemplate1";
            // 
            // textCell1
            // 
            this.textCell1.Alignment = Alignment.MiddleLeft;
            this.textCell1.BackColor = Color.White;
            this.textCell1.CellSource.ColumnIndex = 0;
            this.textCell1.DesignName = "textCell1";
            this.textCell1.Location = new Point(0, 0);
            this.textCell1.Size = new Size(-1, 0x26);
            this.textCell1.TextFont = new Font("Calibri", 12f, FontStyle.Bold);
            // 
            // buttonCell1
            // 
            this.buttonCell1.BorderColor = Color.Transparent;
            this.buttonCell1.DesignName = "buttonCell1";
            this.buttonCell1.ImageDefault = (Image)resources.GetObject("buttonCell1.ImageDefault");
            this.buttonCell1.ImagePressed = (Image)resources.GetObject("buttonCell1.ImagePressed");
            this.buttonCell1.Location = new Point(0x7c, 0);
            this.buttonCell1.PressedBackColor = Color.Transparent;
            this.buttonCell1.Size = new Size(0x26, 0x26);
            this.buttonCell1.TransparentColor = Color.Cyan;
            // 
            // FeatureFlaggedTemplate
            // 
            this.FeatureFlaggedTemplate.CellTemplates.Add(this.textCell1);
            this.FeatureFlaggedTemplate.CellTemplates.Add(this.buttonCell1);
            this.FeatureFlaggedTemplate.ForeColor = Color.Red;
            this.FeatureFlaggedTemplate.GradientBackColor = new GradientColor(SystemColors.ControlLightLight, Color.Transparent, Color.Transparent, SystemColors.ControlLightLight, FillDirection.LeftToRight);
            this.FeatureFlaggedTemplate.Height = 0x26;
            this.FeatureFlaggedTemplate.Name = "FeatureFlaggedTemplate";
            // 
            // HomeView
            // 
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(240, 320);
            this.Controls.Add(this._dataTree);
            this.Location = new Point(0, 0);
            this.Name = "HomeView";
            this.Text = "Home";
            this.WindowState = FormWindowState.Maximized;
            this.Controls.SetChildIndex(this._dataTree, 0);
            this.Controls.SetChildIndex(this._titleBar, 0);
            this.Controls.SetChildIndex(this._mainBar, 0);
            this.Controls.SetChildIndex(this._menuBar, 0);
            base.ResumeLayout(false);
        }
    }
}
