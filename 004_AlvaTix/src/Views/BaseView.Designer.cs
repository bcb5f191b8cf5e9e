using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;


namespace AlvaTix.Views
{
    partial class BaseView
    {

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlvaTix.Views.BaseView));
            this._titleBar = new Resco.Controls.CommonControls.ToolbarControl();
            this._itemTitle = new Resco.Controls.CommonControls.ToolbarItem();
            this._itemHagoStatus0 = new Resco.Controls.CommonControls.ToolbarItem();
            this._itemHagoStatus1 = new Resco.Controls.CommonControls.ToolbarItem();
            this._itemHagoStatus2 = new Resco.Controls.CommonControls.ToolbarItem();
            this._itemHagoStatus3 = new Resco.Controls.CommonControls.ToolbarItem();
            this._itemHagoStatus4 = new Resco.Controls.CommonControls.ToolbarItem();
            this._itemHagoStatus5 = new Resco.Controls.CommonControls.ToolbarItem();
            this._itemGpsStatusNoFix = new Resco.Controls.CommonControls.ToolbarItem();
            this._itemGpsStatus2DFix = new Resco.Controls.CommonControls.ToolbarItem();
            this._itemGpsStatus3DFix = new Resco.Controls.CommonControls.ToolbarItem();
            this._itemGpsStatusSbas = new Resco.Controls.CommonControls.ToolbarItem();
            this._itemGpsStatusRtk = new Resco.Controls.CommonControls.ToolbarItem();
            this._itemBatStatusVLow = new Resco.Controls.CommonControls.ToolbarItem();
            this._itemBatStatusLow = new Resco.Controls.CommonControls.ToolbarItem();
            this._itemBatStatusMed = new Resco.Controls.CommonControls.ToolbarItem();
            this._itemBatStatusHigh = new Resco.Controls.CommonControls.ToolbarItem();
            this._itemBatStatusVHigh = new Resco.Controls.CommonControls.ToolbarItem();
            this._itemBatStatusCharge = new Resco.Controls.CommonControls.ToolbarItem();
            this._mainBar = new Resco.Controls.CommonControls.ToolbarControl();
            this._itemLeft = new Resco.Controls.CommonControls.ToolbarItem();
            this._itemMiddle = new Resco.Controls.CommonControls.ToolbarItem();
            this._itemRight = new Resco.Controls.CommonControls.ToolbarItem();
            this._menuBar = new Resco.Controls.CommonControls.ToolbarControl();
            this._itemAutoProceed = new Resco.Controls.CommonControls.ToolbarItem();
            this._itemGpsInfo = new Resco.Controls.CommonControls.ToolbarItem();
            this._itemSettings = new Resco.Controls.CommonControls.ToolbarItem();
            this._itemQuit = new Resco.Controls.CommonControls.ToolbarItem();
            this.SuspendLayout();
            // 
            // _titleBar
            // 
            this._titleBar.ArrowsTransparency = ((byte)(140));
            this._titleBar.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this._titleBar.Dock = System.Windows.Forms.DockStyle.Top;
            this._titleBar.Enabled = false;
            this._titleBar.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold);
            this._titleBar.ForeColor = System.Drawing.Color.Transparent;
            this._titleBar.Items.Add(this._itemTitle);
            this._titleBar.Items.Add(this._itemHagoStatus0);
            this._titleBar.Items.Add(this._itemHagoStatus1);
            this._titleBar.Items.Add(this._itemHagoStatus2);
            this._titleBar.Items.Add(this._itemHagoStatus3);
            this._titleBar.Items.Add(this._itemHagoStatus4);
            this._titleBar.Items.Add(this._itemHagoStatus5);
            this._titleBar.Items.Add(this._itemGpsStatusNoFix);
            this._titleBar.Items.Add(this._itemGpsStatus2DFix);
            this._titleBar.Items.Add(this._itemGpsStatus3DFix);
            this._titleBar.Items.Add(this._itemGpsStatusSbas);
            this._titleBar.Items.Add(this._itemGpsStatusRtk);
            this._titleBar.Items.Add(this._itemBatStatusVLow);
            this._titleBar.Items.Add(this._itemBatStatusLow);
            this._titleBar.Items.Add(this._itemBatStatusMed);
            this._titleBar.Items.Add(this._itemBatStatusHigh);
            this._titleBar.Items.Add(this._itemBatStatusVHigh);
            this._titleBar.Items.Add(this._itemBatStatusCharge);
            this._titleBar.Location = new System.Drawing.Point(0, 0);
            this._titleBar.Name = "titleBar";
            this._titleBar.Size = new System.Drawing.Size(240, 25);
            this._titleBar.StretchBackgroundImage = true;
            this._titleBar.TabIndex = 2;
            this._titleBar.TabStop = false;
            this._titleBar.Tag = "";
            // 
            // _itemTitle
            // 
            this._itemTitle.BackColor = System.Drawing.Color.Black;
            this._itemTitle.CustomSize = new System.Drawing.Size(165, 25);
            this._itemTitle.FocusedFont = new System.Drawing.Font("Calibri", 16F, System.Drawing.FontStyle.Bold);
            this._itemTitle.Font = new System.Drawing.Font("Calibri", 16F, System.Drawing.FontStyle.Bold);
            this._itemTitle.ForeColor = System.Drawing.Color.White;
            this._itemTitle.ItemSizeType = Resco.Controls.CommonControls.ToolbarItemSizeType.Fill;
            this._itemTitle.Name = "itemTitle";
            this._itemTitle.Text = "Title";
            this._itemTitle.TextAlignment = Resco.Controls.CommonControls.Alignment.MiddleRight;
            this._itemTitle.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.PushButton;
            // 
            // _itemHagoStatus0
            // 
            this._itemHagoStatus0.BackColor = System.Drawing.Color.Black;
            this._itemHagoStatus0.CustomSize = new System.Drawing.Size(25, 25);
            this._itemHagoStatus0.ImageDefault = ((System.Drawing.Bitmap)(resources.GetObject("itemHagoStatus0.ImageDefault")));
            this._itemHagoStatus0.ItemSizeType = Resco.Controls.CommonControls.ToolbarItemSizeType.Fill;
            this._itemHagoStatus0.Name = "itemHagoStatus0";
            this._itemHagoStatus0.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.PushButton;
            this._itemHagoStatus0.TransparentColor = System.Drawing.Color.Cyan;
            this._itemHagoStatus0.Visible = false;
            // 
            // _itemHagoStatus1
            // 
            this._itemHagoStatus1.BackColor = System.Drawing.Color.Black;
            this._itemHagoStatus1.CustomSize = new System.Drawing.Size(25, 25);
            this._itemHagoStatus1.ImageDefault = ((System.Drawing.Bitmap)(resources.GetObject("itemHagoStatus1.ImageDefault")));
            this._itemHagoStatus1.ItemSizeType = Resco.Controls.CommonControls.ToolbarItemSizeType.Fill;
            this._itemHagoStatus1.Name = "itemHagoStatus1";
            this._itemHagoStatus1.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.PushButton;
            this._itemHagoStatus1.TransparentColor = System.Drawing.Color.Cyan;
            this._itemHagoStatus1.Visible = false;
            // 
            // _itemHagoStatus2
            // 
            this._itemHagoStatus2.BackColor = System.Drawing.Color.Black;
            this._itemHagoStatus2.CustomSize = new System.Drawing.Size(25, 25);
            this._itemHagoStatus2.ImageDefault = ((System.Drawing.Bitmap)(resources.GetObject("itemHagoStatus2.ImageDefault")));
            this._itemHagoStatus2.ItemSizeType = Resco.Controls.CommonControls.ToolbarItemSizeType.Fill;
            this._itemHagoStatus2.Name = "itemHagoStatus2";
            this._itemHagoStatus2.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.PushButton;
            this._itemHagoStatus2.TransparentColor = System.Drawing.Color.Cyan;
            this._itemHagoStatus2.Visible = false;
            // 
            // _itemHagoStatus3
            // 
            this._itemHagoStatus3.BackColor = System.Drawing.Color.Black;
            this._itemHagoStatus3.CustomSize = new System.Drawing.Size(25, 25);
            this._itemHagoStatus3.ImageDefault = ((System.Drawing.Bitmap)(resources.GetObject("itemHagoStatus3.ImageDefault")));
            this._itemHagoStatus3.ItemSizeType = Resco.Controls.CommonControls.ToolbarItemSizeType.Fill;
            this._itemHagoStatus3.Name = "itemHagoStatus3";
            this._itemHagoStatus3.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.PushButton;
            this._itemHagoStatus3.TransparentColor = System.Drawing.Color.Cyan;
            this._itemHagoStatus3.Visible = false;
            // 
            // _itemHagoStatus4
            // 
            this._itemHagoStatus4.BackColor = System.Drawing.Color.Black;
            this._itemHagoStatus4.CustomSize = new System.Drawing.Size(25, 25);
            this._itemHagoStatus4.ImageDefault = ((System.Drawing.Bitmap)(resources.GetObject("itemHagoStatus4.ImageDefault")));
            this._itemHagoStatus4.ItemSizeType = Resco.Controls.CommonControls.ToolbarItemSizeType.Fill;
            this._itemHagoStatus4.Name = "itemHagoStatus4";
            this._itemHagoStatus4.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.PushButton;
            this._itemHagoStatus4.TransparentColor = System.Drawing.Color.Cyan;
            this._itemHagoStatus4.Visible = false;
            // 
            // _itemHagoStatus5
            // 
            this._itemHagoStatus5.BackColor = System.Drawing.Color.Black;
            this._itemHagoStatus5.CustomSize = new System.Drawing.Size(25, 25);
            this._itemHagoStatus5.ImageDefault = ((System.Drawing.Bitmap)(resources.GetObject("itemHagoStatus5.ImageDefault")));
            this._itemHagoStatus5.ItemSizeType = Resco.Controls.CommonControls.ToolbarItemSizeType.Fill;
            this._itemHagoStatus5.Name = "itemHagoStatus5";
            this._itemHagoStatus5.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.PushButton;
            this._itemHagoStatus5.TransparentColor = System.Drawing.Color.Cyan;
            this._itemHagoStatus5.Visible = false;
            // 
            // _itemGpsStatusNoFix
            // 
            this._itemGpsStatusNoFix.BackColor = System.Drawing.Color.Black;
            this._itemGpsStatusNoFix.CustomSize = new System.Drawing.Size(25, 25);
            this._itemGpsStatusNoFix.ImageDefault = ((System.Drawing.Bitmap)(resources.GetObject("itemGpsStatusNoFix.ImageDefault")));
            this._itemGpsStatusNoFix.ItemSizeType = Resco.Controls.CommonControls.ToolbarItemSizeType.Fill;
            this._itemGpsStatusNoFix.Name = "itemGpsStatusNoFix";
            this._itemGpsStatusNoFix.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.PushButton;
            this._itemGpsStatusNoFix.TransparentColor = System.Drawing.Color.Cyan;
            this._itemGpsStatusNoFix.Visible = false;
            // 
            // _itemGpsStatus2DFix
            // 
            this._itemGpsStatus2DFix.BackColor = System.Drawing.Color.Black;
            this._itemGpsStatus2DFix.CustomSize = new System.Drawing.Size(25, 25);
            this._itemGpsStatus2DFix.ImageDefault = ((System.Drawing.Bitmap)(resources.GetObject("itemGpsStatus2DFix.ImageDefault")));
            this._itemGpsStatus2DFix.ItemSizeType = Resco.Controls.CommonControls.ToolbarItemSizeType.Fill;
            this._itemGpsStatus2DFix.Name = "itemGpsStatus2DFix";
            this._itemGpsStatus2DFix.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.PushButton;
            this._itemGpsStatus2DFix.TransparentColor = System.Drawing.Color.Cyan;
            this._itemGpsStatus2DFix.Visible = false;
            // 
            // _itemGpsStatus3DFix
            // 
            this._itemGpsStatus3DFix.BackColor = System.Drawing.Color.Black;
            this._itemGpsStatus3DFix.CustomSize = new System.Drawing.Size(25, 25);
            this._itemGpsStatus3DFix.ImageDefault = ((System.Drawing.Bitmap)(resources.GetObject("itemGpsStatus3DFix.ImageDefault")));
            this._itemGpsStatus3DFix.ItemSizeType = Resco.Controls.CommonControls.ToolbarItemSizeType.Fill;
            this._itemGpsStatus3DFix.Name = "itemGpsStatus3DFix";
            this._itemGpsStatus3DFix.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.PushButton;
            this._itemGpsStatus3DFix.TransparentColor = System.Drawing.Color.Cyan;
            this._itemGpsStatus3DFix.Visible = false;
            // 
            // _itemGpsStatusSbas
            // 
            this._itemGpsStatusSbas.BackColor = System.Drawing.Color.Black;
            this._itemGpsStatusSbas.CustomSize = new System.Drawing.Size(25, 25);
            this._itemGpsStatusSbas.ImageDefault = ((System.Drawing.Bitmap)(resources.GetObject("itemGpsStatusSbas.ImageDefault")));
            this._itemGpsStatusSbas.ItemSizeType = Resco.Controls.CommonControls.ToolbarItemSizeType.Fill;
            this._itemGpsStatusSbas.Name = "itemGpsStatusSbas";
            this._itemGpsStatusSbas.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.PushButton;
            this._itemGpsStatusSbas.TransparentColor = System.Drawing.Color.Cyan;
            this._itemGpsStatusSbas.Visible = false;
            // 
            // _itemGpsStatusRtk
            // 
            this._itemGpsStatusRtk.BackColor = System.Drawing.Color.Black;
            this._itemGpsStatusRtk.CustomSize = new System.Drawing.Size(25, 25);
            this._itemGpsStatusRtk.ImageDefault = ((System.Drawing.Bitmap)(resources.GetObject("itemGpsStatusRtk.ImageDefault")));
            this._itemGpsStatusRtk.ItemSizeType = Resco.Controls.CommonControls.ToolbarItemSizeType.Fill;
            this._itemGpsStatusRtk.Name = "itemGpsStatusRtk";
            this._itemGpsStatusRtk.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.PushButton;
            this._itemGpsStatusRtk.TransparentColor = System.Drawing.Color.Cyan;
            this._itemGpsStatusRtk.Visible = false;
            // 
            // _itemBatStatusVLow
            // 
            this._itemBatStatusVLow.BackColor = System.Drawing.Color.Black;
            this._itemBatStatusVLow.CustomSize = new System.Drawing.Size(25, 25);
            this._itemBatStatusVLow.ImageAlignment = Resco.Controls.CommonControls.Alignment.MiddleCenter;
            this._itemBatStatusVLow.ImageDefault = ((System.Drawing.Bitmap)(resources.GetObject("itemBatStatusVLow.ImageDefault")));
            this._itemBatStatusVLow.ItemSizeType = Resco.Controls.CommonControls.ToolbarItemSizeType.Fill;
            this._itemBatStatusVLow.Name = "itemBatStatusVLow";
            this._itemBatStatusVLow.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.PushButton;
            this._itemBatStatusVLow.TransparentColor = System.Drawing.Color.Cyan;
            this._itemBatStatusVLow.Visible = false;
            // 
            // _itemBatStatusLow
            // 
            this._itemBatStatusLow.BackColor = System.Drawing.Color.Black;
            this._itemBatStatusLow.CustomSize = new System.Drawing.Size(25, 25);
            this._itemBatStatusLow.ImageAlignment = Resco.Controls.CommonControls.Alignment.MiddleCenter;
            this._itemBatStatusLow.ImageDefault = ((System.Drawing.Bitmap)(resources.GetObject("itemBatStatusLow.ImageDefault")));
            this._itemBatStatusLow.ItemSizeType = Resco.Controls.CommonControls.ToolbarItemSizeType.Fill;
            this._itemBatStatusLow.Name = "itemBatStatusLow";
            this._itemBatStatusLow.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.PushButton;
            this._itemBatStatusLow.TransparentColor = System.Drawing.Color.Cyan;
            this._itemBatStatusLow.Visible = false;
            // 
            // _itemBatStatusMed
            // 
            this._itemBatStatusMed.BackColor = System.Drawing.Color.Black;
            this._itemBatStatusMed.CustomSize = new System.Drawing.Size(25, 25);
            this._itemBatStatusMed.ImageAlignment = Resco.Controls.CommonControls.Alignment.MiddleCenter;
            this._itemBatStatusMed.ImageDefault = ((System.Drawing.Bitmap)(resources.GetObject("itemBatStatusMed.ImageDefault")));
            this._itemBatStatusMed.ItemSizeType = Resco.Controls.CommonControls.ToolbarItemSizeType.Fill;
            this._itemBatStatusMed.Name = "itemBatStatusMed";
            this._itemBatStatusMed.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.PushButton;
            this._itemBatStatusMed.TransparentColor = System.Drawing.Color.Cyan;
            this._itemBatStatusMed.Visible = false;
            // 
            // _itemBatStatusHigh
            // 
            this._itemBatStatusHigh.BackColor = System.Drawing.Color.Black;
            this._itemBatStatusHigh.CustomSize = new System.Drawing.Size(25, 25);
            this._itemBatStatusHigh.ImageAlignment = Resco.Controls.CommonControls.Alignment.MiddleCenter;
            this._itemBatStatusHigh.ImageDefault = ((System.Drawing.Bitmap)(resources.GetObject("itemBatStatusHigh.ImageDefault")));
            this._itemBatStatusHigh.ItemSizeType = Resco.Controls.CommonControls.ToolbarItemSizeType.Fill;
            this._itemBatStatusHigh.Name = "itemBatStatusHigh";
            this._itemBatStatusHigh.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.PushButton;
            this._itemBatStatusHigh.TransparentColor = System.Drawing.Color.Cyan;
            this._itemBatStatusHigh.Visible = false;
            // 
            // _itemBatStatusVHigh
            // 
            this._itemBatStatusVHigh.BackColor = System.Drawing.Color.Black;
            this._itemBatStatusVHigh.CustomSize = new System.Drawing.Size(25, 25);
            this._itemBatStatusVHigh.ImageAlignment = Resco.Controls.CommonControls.Alignment.MiddleCenter;
            this._itemBatStatusVHigh.ImageDefault = ((System.Drawing.Bitmap)(resources.GetObject("itemBatStatusVHigh.ImageDefault")));
            this._itemBatStatusVHigh.ItemSizeType = Resco.Controls.CommonControls.ToolbarItemSizeType.Fill;
            this._itemBatStatusVHigh.Name = "itemBatStatusVHigh";
            this._itemBatStatusVHigh.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.PushButton;
            this._itemBatStatusVHigh.TransparentColor = System.Drawing.Color.Cyan;
            this._itemBatStatusVHigh.Visible = false;
            // 
            // _itemBatStatusCharge
            // 
            this._itemBatStatusCharge.BackColor = System.Drawing.Color.Black;
            this._itemBatStatusCharge.CustomSize = new System.Drawing.Size(25, 25);
            this._itemBatStatusCharge.ImageAlignment = Resco.Controls.CommonControls.Alignment.MiddleCenter;
            this._itemBatStatusCharge.ImageDefault = ((System.Drawing.Bitmap)(resources.GetObject("itemBatStatusCharge.ImageDefault")));
            this._itemBatStatusCharge.ItemSizeType = Resco.Controls.CommonControls.ToolbarItemSizeType.Fill;
            this._itemBatStatusCharge.Name = "itemBatStatusCharge";
            this._itemBatStatusCharge.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.PushButton;
            this._itemBatStatusCharge.TransparentColor = System.Drawing.Color.Cyan;
            this._itemBatStatusCharge.Visible = false;
            // 
            // _mainBar
            // 
            this._mainBar.ArrowsTransparency = ((byte)(140));
            this._mainBar.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._mainBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._mainBar.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this._mainBar.Items.Add(this._itemLeft);
            this._mainBar.Items.Add(this._itemMiddle);
            this._mainBar.Items.Add(this._itemRight);
            this._mainBar.Location = new System.Drawing.Point(0, 295);
            this._mainBar.Name = "mainBar";
            this._mainBar.Size = new System.Drawing.Size(240, 25);
            this._mainBar.StretchBackgroundImage = true;
            this._mainBar.TabIndex = 0;
            this._mainBar.TabStop = false;
            // 
            // _itemLeft
            // 
            this._itemLeft.BackColor = System.Drawing.Color.Transparent;
            this._itemLeft.CustomSize = new System.Drawing.Size(80, 25);
            this._itemLeft.FocusedColor = System.Drawing.Color.White;
            this._itemLeft.FocusedFont = new System.Drawing.Font("Calibri", 14F, System.Drawing.FontStyle.Bold);
            this._itemLeft.FocusedForeColor = System.Drawing.Color.White;
            this._itemLeft.Font = new System.Drawing.Font("Calibri", 14F, System.Drawing.FontStyle.Bold);
            this._itemLeft.ImageDefault = ((System.Drawing.Bitmap)(resources.GetObject("itemLeft.ImageDefault")));
            this._itemLeft.ImageDisabled = ((System.Drawing.Bitmap)(resources.GetObject("itemLeft.ImageDisabled")));
            this._itemLeft.ImagePressed = ((System.Drawing.Bitmap)(resources.GetObject("itemLeft.ImagePressed")));
            this._itemLeft.Name = "itemLeft";
            this._itemLeft.StretchImage = true;
            this._itemLeft.Text = "Cancel";
            this._itemLeft.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.ToggleButton;
            // 
            // _itemMiddle
            // 
            this._itemMiddle.BackColor = System.Drawing.Color.Transparent;
            this._itemMiddle.CustomSize = new System.Drawing.Size(80, 25);
            this._itemMiddle.FocusedColor = System.Drawing.Color.White;
            this._itemMiddle.FocusedFont = new System.Drawing.Font("Calibri", 14F, System.Drawing.FontStyle.Bold);
            this._itemMiddle.FocusedForeColor = System.Drawing.Color.White;
            this._itemMiddle.Font = new System.Drawing.Font("Calibri", 14F, System.Drawing.FontStyle.Bold);
            this._itemMiddle.ImageDefault = ((System.Drawing.Bitmap)(resources.GetObject("itemMiddle.ImageDefault")));
            this._itemMiddle.ImageDisabled = ((System.Drawing.Bitmap)(resources.GetObject("itemMiddle.ImageDisabled")));
            this._itemMiddle.ImagePressed = ((System.Drawing.Bitmap)(resources.GetObject("itemMiddle.ImagePressed")));
            this._itemMiddle.Name = "itemMiddle";
            this._itemMiddle.Text = "Menu";
            this._itemMiddle.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.ToggleButton;
            // 
            // _itemRight
            // 
            this._itemRight.BackColor = System.Drawing.Color.Transparent;
            this._itemRight.CustomSize = new System.Drawing.Size(80, 25);
            this._itemRight.FocusedColor = System.Drawing.Color.White;
            this._itemRight.FocusedFont = new System.Drawing.Font("Calibri", 14F, System.Drawing.FontStyle.Bold);
            this._itemRight.FocusedForeColor = System.Drawing.Color.White;
            this._itemRight.Font = new System.Drawing.Font("Calibri", 14F, System.Drawing.FontStyle.Bold);
            this._itemRight.ImageAlignment = Resco.Controls.CommonControls.Alignment.MiddleLeft;
            this._itemRight.ImageDefault = ((System.Drawing.Bitmap)(resources.GetObject("itemRight.ImageDefault")));
            this._itemRight.ImageDisabled = ((System.Drawing.Bitmap)(resources.GetObject("itemRight.ImageDisabled")));
            this._itemRight.ImagePressed = ((System.Drawing.Bitmap)(resources.GetObject("itemRight.ImagePressed")));
            this._itemRight.Name = "itemRight";
            this._itemRight.StretchImage = true;
            this._itemRight.Text = "OK";
            this._itemRight.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.ToggleButton;
            // 
            // _menuBar
            // 
            this._menuBar.ArrowsTransparency = ((byte)(255));
            this._menuBar.BackColor = System.Drawing.SystemColors.ControlLight;
            this._menuBar.BackgroundImage = ((System.Drawing.Bitmap)(resources.GetObject("menuBar.BackgroundImage")));
            this._menuBar.BmpArrowNext = ((System.Drawing.Bitmap)(resources.GetObject("menuBar.BmpArrowNext")));
            this._menuBar.BmpArrowPrevious = ((System.Drawing.Bitmap)(resources.GetObject("menuBar.BmpArrowPrevious")));
            this._menuBar.Enabled = false;
            this._menuBar.Items.Add(this._itemAutoProceed);
            this._menuBar.Items.Add(this._itemGpsInfo);
            this._menuBar.Items.Add(this._itemSettings);
            this._menuBar.Items.Add(this._itemQuit);
            this._menuBar.Location = new System.Drawing.Point(0, 233);
            this._menuBar.Name = "menuBar";
            this._menuBar.Size = new System.Drawing.Size(240, 61);
            this._menuBar.TabIndex = 1;
            this._menuBar.Visible = false;
            // 
            // _itemAutoProceed
            // 
            this._itemAutoProceed.BackColor = System.Drawing.Color.Transparent;
            this._itemAutoProceed.CustomSize = new System.Drawing.Size(0, 0);
            this._itemAutoProceed.ImageDefault = ((System.Drawing.Bitmap)(resources.GetObject("itemAutoProceed.ImageDefault")));
            this._itemAutoProceed.ImagePressed = ((System.Drawing.Bitmap)(resources.GetObject("itemAutoProceed.ImagePressed")));
            this._itemAutoProceed.Name = "itemAutoProceed";
            this._itemAutoProceed.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.ToggleButton;
            this._itemAutoProceed.TransparentColor = System.Drawing.Color.Cyan;
            // 
            // _itemGpsInfo
            // 
            this._itemGpsInfo.BackColor = System.Drawing.Color.Transparent;
            this._itemGpsInfo.CustomSize = new System.Drawing.Size(0, 0);
            this._itemGpsInfo.ImageDefault = ((System.Drawing.Bitmap)(resources.GetObject("itemGpsInfo.ImageDefault")));
            this._itemGpsInfo.ImagePressed = ((System.Drawing.Bitmap)(resources.GetObject("itemGpsInfo.ImagePressed")));
            this._itemGpsInfo.Name = "itemGpsInfo";
            this._itemGpsInfo.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.ToggleButton;
            this._itemGpsInfo.TransparentColor = System.Drawing.Color.Cyan;
            // 
            // _itemSettings
            // 
            this._itemSettings.BackColor = System.Drawing.Color.Transparent;
            this._itemSettings.CustomSize = new System.Drawing.Size(0, 0);
            this._itemSettings.ImageDefault = ((System.Drawing.Bitmap)(resources.GetObject("itemSettings.ImageDefault")));
            this._itemSettings.ImagePressed = ((System.Drawing.Bitmap)(resources.GetObject("itemSettings.ImagePressed")));
            this._itemSettings.Name = "itemSettings";
            this._itemSettings.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.ToggleButton;
            this._itemSettings.TransparentColor = System.Drawing.Color.Cyan;
            // 
            // _itemQuit
            // 
            this._itemQuit.BackColor = System.Drawing.Color.Transparent;
            this._itemQuit.CustomSize = new System.Drawing.Size(0, 0);
            this._itemQuit.ImageDefault = ((System.Drawing.Bitmap)(resources.GetObject("itemQuit.ImageDefault")));
            this._itemQuit.ImagePressed = ((System.Drawing.Bitmap)(resources.GetObject("itemQuit.ImagePressed")));
            this._itemQuit.Name = "itemQuit";
            this._itemQuit.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.ToggleButton;
            this._itemQuit.TransparentColor = System.Drawing.Color.Cyan;
            // 
            // BaseView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this._menuBar);
            this.Controls.Add(this._mainBar);
            this.Controls.Add(this._titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = false;
            this.Location = new System.Drawing.Point(0, 0);
            this.MinimizeBox = false;
            this.Name = "BaseView";
            this.Text = "gardeNo";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.LostFocus += new System.EventHandler(this.BaseView_LostFocus);
            this.Deactivate += new System.EventHandler(this.BaseView_Deactivate);
            this.Activated += new System.EventHandler(this.BaseView_Activated);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.BaseView_KeyUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BaseView_KeyDown);
            this.ResumeLayout(false);

        }
        #endregion

        protected Resco.Controls.CommonControls.ToolbarControl _titleBar;
        protected Resco.Controls.CommonControls.ToolbarControl _mainBar;
        protected Resco.Controls.CommonControls.ToolbarControl _menuBar;
        protected Resco.Controls.CommonControls.ToolbarItem _itemLeft;
        protected Resco.Controls.CommonControls.ToolbarItem _itemMiddle;
        protected Resco.Controls.CommonControls.ToolbarItem _itemRight;
        protected Resco.Controls.CommonControls.ToolbarItem _itemAutoProceed;
        protected Resco.Controls.CommonControls.ToolbarItem _itemSettings;
        protected Resco.Controls.CommonControls.ToolbarItem _itemQuit;
        protected Resco.Controls.CommonControls.ToolbarItem _itemTitle;
        private Resco.Controls.CommonControls.ToolbarItem _itemGpsStatusNoFix;
        private Resco.Controls.CommonControls.ToolbarItem _itemGpsStatus2DFix;
        private Resco.Controls.CommonControls.ToolbarItem _itemGpsStatus3DFix;
        private Resco.Controls.CommonControls.ToolbarItem _itemGpsStatusSbas;
        private Resco.Controls.CommonControls.ToolbarItem _itemGpsStatusRtk;
        private Resco.Controls.CommonControls.ToolbarItem _itemHagoStatus0;
        private Resco.Controls.CommonControls.ToolbarItem _itemHagoStatus1;
        private Resco.Controls.CommonControls.ToolbarItem _itemHagoStatus2;
        private Resco.Controls.CommonControls.ToolbarItem _itemHagoStatus3;
        private Resco.Controls.CommonControls.ToolbarItem _itemHagoStatus4;
        private Resco.Controls.CommonControls.ToolbarItem _itemHagoStatus5;
        private Resco.Controls.CommonControls.ToolbarItem _itemBatStatusVLow;
        private Resco.Controls.CommonControls.ToolbarItem _itemBatStatusLow;
        private Resco.Controls.CommonControls.ToolbarItem _itemBatStatusMed;
        private Resco.Controls.CommonControls.ToolbarItem _itemBatStatusHigh;
        private Resco.Controls.CommonControls.ToolbarItem _itemBatStatusVHigh;
        private Resco.Controls.CommonControls.ToolbarItem _itemBatStatusCharge;
        protected Resco.Controls.CommonControls.ToolbarItem _itemGpsInfo;
    }
}
