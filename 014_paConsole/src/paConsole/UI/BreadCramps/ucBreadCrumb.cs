/*
 * A breadcrumb button that stands for one ViewCommand. The command-taking constructor stores the
 * command, picks an entity icon from the designer's image list, sets the button text and sizes the
 * control to fit. Clicking the button, or trying to open its dropdown, raises BreadCrampClick with
 * that same command so subscribers can return to its view. SetBreadCrumbSelected lets a container
 * mark a crumb as checked and focused. The parameterless constructor leaves cmd unset, so image,
 * text and event arguments rely on the other constructor or on cmd being assigned afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using DevComponents.DotNetBar;
using paConsole.UI.Properties;
using CalnoRix.ZalriVio;
using CalnoRix.General;

namespace paConsole.UI.BreadCramps
{
    public partial class ucBreadCrumb : UserControl
    {
        #region [Constructor]

        /// <summary>
        /// Constructor
        /// </summary>
        public ucBreadCrumb()
        {

            InitializeComponent();
            btnBreadCrumb.ForeColor = Color.DarkBlue;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cmd">ViewCommand</param>
        public ucBreadCrumb(ViewCommand cmd)
        {
            InitializeComponent();
            btnBreadCrumb.ForeColor = Color.DarkBlue;
            this.cmd = cmd;
            this.sHistoryRecord = cmd.Text;
            this.eEntityType = cmd.Entity;
            this.Margin = new Padding(0);
            // SetImage runs before SetLink because the width calculation adds the chosen icon's
            // width.
            SetImage();
            SetLink();
        }


        #endregion


        #region [Methods]


        private void SetLink()
        {
            btnBreadCrumb.AutoSizeMode = AutoSizeMode.GrowOnly;
            btnBreadCrumb.Text = " " + this.cmd.BreadCrumbText;
            btnBreadCrumb.RecalcLayout();
            // Width is the measured text plus icon width plus 27 pixels; for example, text
            // measuring 80 with a 16-pixel icon gives 80 + 16 + 15 + 12 = 123, which iTextLength
            // also keeps for callers.
            Width = (int)GetTextLengthDrawing(btnBreadCrumb.Text);
            iTextLength = Width;
        }

        /// <summary>
        /// Measures the text in the button's own font with a Graphics taken from the button, sets
        /// the button width to text plus image plus fixed padding, and returns that width; the
        /// using block disposes the Graphics.
        /// </summary>
        private float GetTextLengthDrawing(string text)
        {
            using (Graphics graphics = btnBreadCrumb.CreateGraphics())
            {
                SizeF sMeasure = graphics.MeasureString(text, btnBreadCrumb.Font);
                btnBreadCrumb.Width = (Int32)sMeasure.Width + btnBreadCrumb.Image.Width + 15 + 12;
                return btnBreadCrumb.Width;
            }
        }

        /// <summary>
        /// set the Image on the Button (Image is the Entity image)
        /// </summary>
        private void SetImage()
        {
            try
            {
                // Indices match the image keys named in InitializeComponent; Process and Process32
                // share index 2, and unlisted entity types keep the designer's default image.
                switch (cmd.Entity)
                {
                    case eEntityType.Agent:
                        {
                            btnBreadCrumb.Image = imageList1.Images[0];
                            break;
                        }
                    case eEntityType.Session:
                        {
                            btnBreadCrumb.Image = imageList1.Images[1];
                            break;
                        }
                    case eEntityType.SessionComputer:
                        {
                            btnBreadCrumb.Image = imageList1.Images[5];
                            break;
                        }
                    case eEntityType.Process:
                        {
                            btnBreadCrumb.Image = imageList1.Images[2];
                            break;
                        }
                    case eEntityType.Process32:
                        {
                            btnBreadCrumb.Image = imageList1.Images[2];
                            break;
                        }
                    case eEntityType.Group:
                        {
                            btnBreadCrumb.Image = imageList1.Images[3];
                            break;
                        }
                    case eEntityType.ProcessGroup:
                        {
                            btnBreadCrumb.Image = imageList1.Images[4];
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            catch (Exception exc)
            {
                // Any failure, such as an index outside the image list, is logged as a warning and
                // the image is cleared rather than letting the constructor throw.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning,
                    "Unexpected error has occurred during set image to 'breadCrumbs' button.\r\nError: " + exc.Message);
                this.btnBreadCrumb.Image = null;
            }

        }

        #endregion


        #region [Events]

        /// <summary>
        /// lblBreadCrump event
        /// occur when an user click on a bread crumb
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblBreadCrumb_Click(object sender, EventArgs e)
        {
            // The null check skips raising the event when nobody has subscribed.
            if (BreadCrampClick != null)
            {
                BreadCrampClick(this, new BreadCrampClickEventArgs(this.cmd));
            }
        }

        #endregion

        /// <summary>
        /// Marks the bread crumb as selected or not selected
        /// </summary>
        /// <param name="isBreadCrumbSelected"></param>
        internal void SetBreadCrumbSelected(bool isBreadCrumbSelected)
        {
            if (isBreadCrumbSelected)
            {
                this.btnBreadCrumb.Focus();
            }

            // The colour is DarkBlue in both states, so only Checked and focus show the selection.
            this.btnBreadCrumb.ForeColor = Color.DarkBlue;
            btnBreadCrumb.Checked = isBreadCrumbSelected;
        }

        /// <summary>
        /// A PopupOpen event is triggered if the user double clicks with the mouse on the top of the bread crumb;
        /// the popup is cancelled and the click is raised instead
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBreadCrumb_PopupOpen(object sender, EventArgs e)
        {
            // Cancelling stops the dropdown from opening, and the crumb raises the same event with
            // the same command as a normal click.
            PopupOpenEventArgs args = (PopupOpenEventArgs)e;
            args.Cancel = true;
            if (BreadCrampClick != null)
            {
                BreadCrampClick(this, new BreadCrampClickEventArgs(this.cmd));
            }

        }
    }
}
