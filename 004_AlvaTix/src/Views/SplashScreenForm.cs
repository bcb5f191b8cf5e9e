/*
 * A maximized splash window whose single picture box is docked to fill it and stretches the Splash
 * resource image.
 */
namespace AlvaTix.Views
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class SplashScreenForm : Form
    {
        #region Fields

        private IContainer components = null;
        private PictureBox pictureBox1;

        #endregion

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(240, 320);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // SplashScreenForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.pictureBox1);
            this.Location = new System.Drawing.Point(0, 0);
            this.MinimizeBox = false;
            this.Name = "SplashScreenForm";
            this.Text = "Splash";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);

        }
        
        /// <summary>
        /// The constructor displays the form itself, so creating an instance is enough to show it.
        /// The image is assigned only after InitializeComponent has created pictureBox1.
        /// </summary>
        public SplashScreenForm()
        {
            this.InitializeComponent();
            pictureBox1.Image = Properties.Resources.Splash;
            this.Show();
        }

        #endregion
    }
}
