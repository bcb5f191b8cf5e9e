using Resco.UIElements;
using Resco.UIElements.Controls;

namespace AlvaTix.Views
{
    partial class JobView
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
            if (disposing && (components != null))
            {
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
            uiElementPanelControl1 = new Resco.UIElements.Controls.UIElementPanelControl();
            textBox1 = new Resco.UIElements.UITextBox();
            uiElementPanelControl1.SuspendElementLayout();
            SuspendLayout();
            // 
            // uiElementPanelControl1
            // 
            uiElementPanelControl1.Children.Add(textBox1);
            uiElementPanelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            uiElementPanelControl1.Name = "uiElementPanelControl1";
            uiElementPanelControl1.Size = new System.Drawing.Size(240, 320);
            uiElementPanelControl1.TabIndex = 2;
            // 
            // textBox1
            // 
            textBox1.BackColor = System.Drawing.Color.Transparent;
            textBox1.Font = new System.Drawing.Font("Calibri", 14F, System.Drawing.FontStyle.Bold);
            textBox1.Layout = new ElementLayout(HAlignment.Left, VAlignment.Top, 0, 25, 0, 225, 240, 70);
            textBox1.Multiline = true;
            textBox1.Name = "textBox1";
            textBox1.TabIndex = 1;
            textBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(textBox1_KeyPress);
            textBox1.TextChanged += new System.EventHandler(textBox1_TextChanged);
            // 
            // JobView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoScroll = true;
            ClientSize = new System.Drawing.Size(240, 320);
            Controls.Add(uiElementPanelControl1);
            Location = new System.Drawing.Point(0, 0);
            MinimizeBox = false;
            Name = "JobView";
            Text = "Job";
            WindowState = System.Windows.Forms.FormWindowState.Maximized;
            uiElementPanelControl1.ResumeElementLayout(false);
            ResumeLayout(false);
        }

        #endregion
        private UIElementPanelControl uiElementPanelControl1;
        private UITextBox textBox1;
    }
}
