using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace CalnoRix.ServicesDashboardUI.Controls
{
	public class LegendItem : UserControl
	{
		private IContainer components;

		private Panel panel;

		private Label descriptionLabel;

		private PictureBox imageBox;

		public string Description
		{
			get
			{
				return descriptionLabel.Text;
			}
			set
			{
				descriptionLabel.Text = value;
			}
		}

		public Image Image
		{
			set
			{
				imageBox.Image = value;
			}
			get
			{
				return imageBox.Image;
			}
		}

		public LegendItem()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			panel = new Panel();
			descriptionLabel = new Label();
			imageBox = new PictureBox();
			panel.SuspendLayout();
			((ISupportInitialize)imageBox).BeginInit();
			base.SuspendLayout();
			panel.Controls.Add(descriptionLabel);
			panel.Controls.Add(imageBox);
			panel.Dock = DockStyle.Fill;
			panel.Location = new Point(0, 0);
			panel.Name = "panel1";
			panel.Size = new Size(252, 32);
			panel.TabIndex = 0;
			descriptionLabel.AutoSize = true;
			descriptionLabel.Dock = DockStyle.Left;
			descriptionLabel.Location = new Point(32, 0);
			descriptionLabel.Name = "decription";
			descriptionLabel.Padding = new Padding(3, 9, 3, 0);
			descriptionLabel.Size = new Size(41, 22);
			descriptionLabel.TabIndex = 1;
			descriptionLabel.Text = "label1";
			imageBox.Dock = DockStyle.Left;
			imageBox.Location = new Point(0, 0);
			imageBox.Name = "image";
			imageBox.Size = new Size(32, 32);
			imageBox.TabIndex = 0;
			imageBox.TabStop = false;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(panel);
			base.Name = "LegendItem";
			base.Size = new Size(252, 32);
			panel.ResumeLayout(false);
			panel.PerformLayout();
			((ISupportInitialize)imageBox).EndInit();
			base.ResumeLayout(false);
		}
	}
}
