/*
 * Legend row showing a 20-pixel image at the left and an auto-sized caption beside it. Description
 * and Image read and write those two child controls directly.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalnoRix.RegMasterUI.Controls
{
    public class LegendItem : UserControl
    {
        private IContainer components = null;
        private Panel panel1;
        private PictureBox image;
        private Label decription;

        public LegendItem()
        {
            InitializeComponent();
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
        /// Both children dock left. The image, added last, docks first at the edge, so the label
        /// lands to its right.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.decription = new System.Windows.Forms.Label();
            this.image = new System.Windows.Forms.PictureBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.image)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.decription);
            this.panel1.Controls.Add(this.image);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(252, 20);
            this.panel1.TabIndex = 0;
            // 
            // decription
            // 
            this.decription.AutoSize = true;
            this.decription.Dock = System.Windows.Forms.DockStyle.Left;
            this.decription.Location = new System.Drawing.Point(20, 0);
            this.decription.Name = "decription";
            this.decription.Size = new System.Drawing.Size(35, 13);
            this.decription.TabIndex = 1;
            this.decription.Text = "label1";
            // 
            // image
            // 
            this.image.Dock = System.Windows.Forms.DockStyle.Left;
            this.image.Location = new System.Drawing.Point(0, 0);
            this.image.Name = "image";
            this.image.Size = new System.Drawing.Size(20, 20);
            this.image.TabIndex = 0;
            this.image.TabStop = false;
            // 
            // LegendItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "LegendItem";
            this.Size = new System.Drawing.Size(252, 20);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.image)).EndInit();
            this.ResumeLayout(false);
            
        }


        public string Description
        {
            get { return this.decription.Text; }
            set { this.decription.Text = value; }
        }

        public Image Image
        {
            set { this.image.Image = value; }
            get { return this.image.Image ; }
        }
    }
}
