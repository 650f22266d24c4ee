/*
 * User control showing a 16x16 icon beside a word-wrapping description label, inside a panel that
 * fills the control. Description and LeftImage read and write those labels directly.
 */
using System.Windows.Forms;
using System.Drawing;
using DevComponents.DotNetBar;

namespace CalnoRix.InstalledSoftwareControllerUI.Controls
{
    public class LegendItem : UserControl
    {
        #region Designer

        private System.ComponentModel.IContainer components;
        private LabelX leftImage;
        private Panel panel1;
        private LabelX decription;

        #endregion

        public LegendItem()
        {
            InitializeComponent();
        }

        public string Description
        {
            get { return decription.Text; }
            set { decription.Text = value; }
        }

        public Image LeftImage
        {
            // The image is the label's background, centred, so a larger image is clipped to the
            // 16x16 box.
            set { leftImage.BackgroundImage = value; }
            get { return leftImage.BackgroundImage; }
        }

        #region Designer

        /// <summary>
        /// Disposes the designer components; the base call disposes the child controls.
        /// </summary>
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.leftImage = new DevComponents.DotNetBar.LabelX();
            this.decription = new DevComponents.DotNetBar.LabelX();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // panel1
            this.panel1.Controls.Add(this.leftImage);
            this.panel1.Controls.Add(this.decription);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(252, 51);
            this.panel1.TabIndex = 0;
            // leftImage
            this.leftImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.leftImage.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.leftImage.Location = new System.Drawing.Point(3, 3);
            this.leftImage.Name = "labelX2";
            this.leftImage.Size = new System.Drawing.Size(16, 16);
            this.leftImage.TabIndex = 1;
            // decription
            this.decription.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.decription.Location = new System.Drawing.Point(29, 3);
            this.decription.Name = "decription";
            this.decription.PaddingBottom = 3;
            this.decription.PaddingLeft = 3;
            this.decription.PaddingRight = 3;
            this.decription.PaddingTop = 3;
            this.decription.Size = new System.Drawing.Size(220, 45);
            this.decription.TabIndex = 0;
            this.decription.Text = "labelX1";
            this.decription.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.decription.WordWrap = true;
            // LegendItem
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "LegendItem";
            this.Size = new System.Drawing.Size(252, 51);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
