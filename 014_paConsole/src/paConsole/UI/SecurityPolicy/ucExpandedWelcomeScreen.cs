/*
 * Shows a security-policy welcome banner: a white panel, 290 by 583, whose whole surface shows a
 * hand cursor and opens the security documentation link when clicked.
 */
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using CalnoRix.ZalriVio.Client;


namespace paConsole.UI.SecurityPolicy
{
    public class ucExpandedWelcomeScreen : UserControl
    {
        private System.ComponentModel.IContainer components = null;

        public ucExpandedWelcomeScreen()
        {
            InitializeComponent();
        }

        private void panel_MouseEnter(object sender, System.EventArgs e)
        {
            OpenURL();
        }

        /// <summary>
        /// Opens the link registered under SecurityDocumentationKey through LinksManager; both the
        /// click handler and the mouse-enter handler call it.
        /// </summary>
        private void OpenURL()
        {
            LinksManager.OpenURLByKey(LinksManager.SecurityDocumentationKey);
        }
        #region Layout

        private void expandablePanel1_ExpandedChanged(object sender, ExpandedChangeEventArgs e)
        {
        }

        private void expandablePanel2_ExpandedChanged(object sender, ExpandedChangeEventArgs e)
        {
        }

        private void expandablePanel3_ExpandedChanged(object sender, ExpandedChangeEventArgs e)
        {
        }



        /// <summary>
        /// Sets the title of a collapsed panel to Read more... and clears it when the panel is
        /// expanded; a null panel is ignored.
        /// </summary>
        private void SetReadMore(ExpandablePanel expandablePanel)
        {
            if (expandablePanel == null)
            {
                return;
            }
            if (expandablePanel.Expanded)
            {
                expandablePanel.TitleText = string.Empty;
            }
            else
            {
                expandablePanel.TitleText = "Read more...";
            }
        }

        /// <summary>
        /// Opens the link registered under SecureOrgInfo, not the documentation link.
        /// </summary>
        private void labelSecurityInfo_Click(object sender, System.EventArgs e)
        {
            LinksManager.OpenURLByKey(LinksManager.SecureOrgInfo);
        }

        private void ucExpandedWelcomeScreen_Click(object sender, System.EventArgs e)
        {
            OpenURL();
        }




        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Click is the only event wired here, so the background image together with the hand
        /// cursor makes the whole control act as a single link.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.BackgroundImage = global::paConsole.UI.Properties.Resources.SecurityPolicySideBanner12_15_New;
            this.BackgroundImageLayout = ImageLayout.Center;
            this.Cursor = Cursors.Hand;
            this.Name = "ucExpandedWelcomeScreen";
            this.Size = new Size(290, 583);
            this.Click += new System.EventHandler(this.ucExpandedWelcomeScreen_Click);
            this.ResumeLayout(false);
        }
    }

}
