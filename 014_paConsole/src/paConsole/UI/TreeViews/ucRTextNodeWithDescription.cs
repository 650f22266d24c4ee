using System.Drawing;
using System.Windows.Forms;

namespace paConsole.UI.TreeViews
{
    /// <summary>
    /// One paragraph of a welcome screen: a picture, a header and its description, over a line.
    /// A title shows its picture beside the header (PictureDownImage); other paragraphs show it
    /// above (PictureUPImage).
    /// </summary>
    public class ucRTextNodeWithDescription : UserControl
    {
        private readonly PictureBox picture;
        private readonly Label lblHeader;
        private readonly Label lblDescription;
        private readonly Panel line;
        private Image pictureUpImage;
        private Image pictureDownImage;
        private bool isTitle;

        public ucRTextNodeWithDescription()
        {
            this.picture = new PictureBox { Dock = DockStyle.Left, SizeMode = PictureBoxSizeMode.CenterImage, Width = 40 };
            this.lblHeader = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 32 };
            this.lblDescription = new Label { Dock = DockStyle.Fill, AutoSize = false };
            this.line = new Panel { Dock = DockStyle.Bottom, Height = 1 };
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.picture);
            this.Controls.Add(this.line);
        }

        public string Header
        {
            get { return this.lblHeader.Text; }
            set { this.lblHeader.Text = value; }
        }

        public string Description
        {
            get { return this.lblDescription.Text; }
            set { this.lblDescription.Text = value; }
        }

        public Font HeaderFont
        {
            get { return this.lblHeader.Font; }
            set { this.lblHeader.Font = value; }
        }

        public Color HeaderFontColor
        {
            get { return this.lblHeader.ForeColor; }
            set { this.lblHeader.ForeColor = value; }
        }

        public Font DescriptionFont
        {
            get { return this.lblDescription.Font; }
            set { this.lblDescription.Font = value; }
        }

        public Color DescriptionFontColor
        {
            get { return this.lblDescription.ForeColor; }
            set { this.lblDescription.ForeColor = value; }
        }

        public Color LineColor
        {
            get { return this.line.BackColor; }
            set { this.line.BackColor = value; }
        }

        public bool IsTitle
        {
            get { return this.isTitle; }
            set { this.isTitle = value; this.ShowPicture(); }
        }

        public Image PictureUPImage
        {
            get { return this.pictureUpImage; }
            set { this.pictureUpImage = value; this.ShowPicture(); }
        }

        public Image PictureDownImage
        {
            get { return this.pictureDownImage; }
            set { this.pictureDownImage = value; this.ShowPicture(); }
        }

        private void ShowPicture()
        {
            this.picture.Image = this.isTitle ? this.pictureDownImage : this.pictureUpImage;
            this.picture.Visible = this.picture.Image != null;
        }
    }
}
