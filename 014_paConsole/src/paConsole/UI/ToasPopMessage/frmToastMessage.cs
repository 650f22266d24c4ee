/*
 * Shows a borderless, rounded modal message window. ShowMessage builds a ToastInfo and calls Init,
 * then ShowDialog. Init lays out the icon, header, message and an optional collapsible
 * description, sizes the form around the autosized labels, and clips it to a rounded region. The
 * read-more toggle and the paint handler rely on the size Init leaves, and every height change is
 * followed by rebuilding the Region.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;
using paConsole.UI.Properties;

namespace paConsole.UI.ToasPopMessage
{
    public partial class frmToastMessage : Form
    {
        protected static log4net.ILog logger = (log4net.ILog)log4net.LogManager.GetLogger("paConsole.UI.LoginWizards");

        //the amount of height to increase the form for an un-collapsed multiline info
        private int increasedTextHeight;
        /// <summary>
        /// Key for LinksManager.OpenURLByKey. Init sets it only for two recognised messages;
        /// otherwise it stays null and a link click does nothing.
        /// </summary>
        private string learnMoreLink;

        ToastInfo toastInfo;
        bool readMore;

        /// <summary>
        /// Returns a region handle for a rounded rectangle. The form always passes its current
        /// Width and Height with a 20 by 20 corner ellipse.
        /// </summary>
        [DllImport("Gdi32.dll")]
        private static extern IntPtr CreateRoundRectRgn(
            int nLeftRect,
            int nTopRect,
            int nRightRect,
            int nBottomRect,
            int nWidthEllipse,
            int nHeightEllipse
            );

        public frmToastMessage()
        {
            InitializeComponent();

            this.Height -= 10;

            // This is read after the height change above, so expanding and collapsing the
            // description add and remove the same amount.
            increasedTextHeight = txtMoreInfo.Size.Height;
        }

        public void Init(ToastInfo info, bool increaseSize)
        {
            toastInfo = info;

            //we want to measure how the string will behave using the current dimensions.            
            PaintUtils.MeasureString(info.LimitedDescription, lblText);
            // Both labels autosize, so the layout below reads their sizes for the new strings.
            lblHeader.Text = info.Header;
            lblText.Text = info.LimitedDescription;

            PaintUtils.MeasureString(info.Header, lblHeader);

            // Success takes precedence over Warning, and with neither flag set the error icon is
            // used. Only the warning image is stretched to the 38 by 38 box.
            if (info.Success)
                pictureBox1.Image = Resources.success_toast;
            else if (info.Warning)
            {
                pictureBox1.Image = Resources.Warning_64_b;
                pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            }
            else
                pictureBox1.Image = Resources.error_toast;

            //after the initial string sizing, we try to adjust to the optimal toast size (with extra visibility/space)
            Height = 160 + lblText.Height;

            // For a message label 40 pixels high, Height becomes 160 + 40 = 200, or 242 when
            // increaseSize is true.
            if (increaseSize)
                Height += 42;

            // The form widens only when the text comes within 28 pixels of the width, and then it
            // gets 36 pixels of margin. Otherwise the designer width of 477 is kept.
            if (Width < lblText.Size.Width + 28)
                Width = lblText.Size.Width + 36;

            // The header is centred first, and the icon is centred under the header afterwards, so
            // this order matters.
            lblHeader.Location = new Point((Width - lblHeader.Width) / 2, lblHeader.Location.Y);
            pictureBox1.Location = new Point(lblHeader.Location.X + (lblHeader.Width - pictureBox1.Width) / 2, pictureBox1.Location.Y);            

            SuspendLayout();

            //create the rounded rectangle for the new form size
            Region = Region.FromHrgn(CreateRoundRectRgn(0, 0, Width, Height, 20, 20));

            // The button sits 10 pixels above the bottom edge. The message is then centred
            // vertically in the gap between the header's bottom and the button's top.
            btnAgree.Location = new Point((Width - btnAgree.Width) / 2, Size.Height - 10 - btnAgree.Height);

            //if the text contains line splits, avoid auto-centering horizontally
            int textX = lblText.Location.X;
            if (!info.LimitedDescription.Contains("\r\n"))
                textX = (Width - lblText.Width) / 2;

            //put the relevant message next to the icon/header and below the title
            lblText.Location = new Point(textX, (btnAgree.Location.Y - (lblHeader.Location.Y + lblHeader.Height) - lblText.Height) / 2 + (lblHeader.Location.Y + lblHeader.Height));

            // The two recognised messages are shown through the link label at the same position
            // instead of lblText, and each picks the key used by linkSupportLabel_LinkClicked.
            if (lblText.Text.StartsWith("You are not authorized to log into ZalriVio"))
            {
                linkSupportLabel.Location = lblText.Location;
                linkSupportLabel.Text = lblText.Text;

                lblText.Visible = false;
                linkSupportLabel.Visible = true;

                learnMoreLink = CalnoRix.ZalriVio.Client.LinksManager.NotPermittedToOrganization;
            }
            //Flash Web Login related error message
            else if (lblText.Text.Contains("Cannot establish a connection on local port"))
            {
                linkSupportLabel.Location = lblText.Location;
                linkSupportLabel.Text = lblText.Text;
                linkSupportLabel.TextAlign = ContentAlignment.MiddleLeft;

                lblText.Visible = false;
                linkSupportLabel.Visible = true;

                learnMoreLink = CalnoRix.ZalriVio.Client.LinksManager.WebLoginError;
            }
            else
            {
                linkSupportLabel.Visible = false;
            }

            ResumeLayout();

            // With a description present, a collapsed panel holding only the read-more row is
            // placed under the message, and the button moves below it. lblReadMore_Click later
            // grows the panel.
            if (!string.IsNullOrEmpty(info.Description))
            {
                lblReadMore.Visible = panelInfo.Visible = txtMoreInfo.Visible = true;
                Height += 30;

                //set the description into its readonly textbox
                txtMoreInfo.Text = info.Description;

                lblReadMore.AutoSize = true; //we first turn on autosize so we can measure our text width
                lblReadMore.Location = new Point(panelExpanded.Size.Width / 2 - lblReadMore.Size.Width / 2, lblReadMore.Location.Y);

                //put our more info panel right under the main message text
                panelExpanded.Location = new Point((this.Width - panelExpanded.Width) / 2, lblText.Location.Y + lblText.Height);
                panelExpanded.Visible = true;
                panelExpanded.Height = lblReadMore.Height + 5; //to create a small space so it looks nicer.

                //put the agree button under the more info panel
                btnAgree.Location = new Point(btnAgree.Location.X, panelExpanded.Location.Y + panelExpanded.Height + 14);

                //scroll to the bottom of our description
                txtMoreInfo.SelectionStart = txtMoreInfo.Text.Length;

                SuspendLayout();
                //create a rounded rectangle
                Region = Region.FromHrgn(CreateRoundRectRgn(0, 0, Width, Height, 20, 20));
                ResumeLayout();
            }
        }

        private void ToastMessage_Paint(object sender, PaintEventArgs e)
        {
            draw(e);
        }

        public void ShowMessage(string header, string description, bool success)
        {
            ToastInfo info;

            if (success)
                info = InfoSuccess(header, description);
            else
                info = InfoError(header, description);

            // This always asks for the extra 42 pixels, and then blocks until the form closes.
            Init(info, true);

            ShowDialog();
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnAgree_Click(object sender, EventArgs e)
        {

            // Only this button sets a result. btnExit_Click closes without setting one.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnRevert_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.No;
            Close();
        }

        private void lblReadMore_Click(object sender, EventArgs e)
        {
            SuspendLayout();

            if (readMore == false)
            {
                // Expanding grows the form by the text box height plus 18 and the panel by 18, and
                // then re-anchors the button 10 pixels from the new bottom. Collapsing subtracts
                // the same amounts.
                Height += increasedTextHeight + 18;
                panelExpanded.Height += 18;

                btnAgree.Location = new Point(btnAgree.Location.X, Size.Height - 10 - btnAgree.Height);

                lblReadMore.Text = "Read less";
            }
            else
            {
                Height -= increasedTextHeight + 18;
                panelExpanded.Height -= 18;

                btnAgree.Location = new Point(btnAgree.Location.X, Size.Height - 10 - btnAgree.Height);

                lblReadMore.Text = "Read more";
            }
            readMore = !readMore;

            // Without rebuilding the region, the form would stay clipped to its old height.
            Region = Region.FromHrgn(CreateRoundRectRgn(0, 0, Width, Height, 20, 20));

            ResumeLayout();
        }

        private void draw(PaintEventArgs e)
        {
            RectangleF rect = this.Region.GetBounds(e.Graphics);

            Color borderColor = System.Drawing.ColorTranslator.FromHtml("#DCE2E6");
            float borderWidth = 4;
            Pen pen = new Pen(borderColor, borderWidth);

            //to avoid the pen sticking outside the control on the right side do the following
            float lScaleX = 1.0f - ((borderWidth / 2) / (float)(rect.Width));
            float lScaleY = 1.0f - ((borderWidth / 2) / (float)(rect.Height));
            using (Matrix m = new Matrix(lScaleX, 0, 0, lScaleY,
                                        (borderWidth / 4), (borderWidth / 4)))
            {
                e.Graphics.Transform = m;
            }

            PaintUtils.DrawRectangle(e.Graphics, pen, rect, eCorner.All, 10);
        }

        /// <summary>
        /// InfoError and InfoSuccess differ only in the success flag, and both pass null as the
        /// second argument.
        /// </summary>
        private ToastInfo InfoError(string header, string error)
        {
            ToastInfo info = new ToastInfo(header, null, error, false);
            return info;
        }

        private ToastInfo InfoSuccess(string header, string message)
        {
            ToastInfo info = new ToastInfo(header, null, message, true);
            return info;
        }

        private void lblText_SizeChanged(object sender, EventArgs e)
        {
        }

        private void linkSupportLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Nothing happens unless Init matched one of the recognised messages.
            if (string.IsNullOrEmpty(learnMoreLink))
                return;

            logger.DebugFormat("Opening link for id {0}", learnMoreLink);

            CalnoRix.ZalriVio.Client.LinksManager.OpenURLByKey(learnMoreLink);
        }
        
        protected override void Dispose (bool disposing)
		{
			if ( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
