/*
 * Shows a scrolling welcome page for the security policy view, made of four header-and-description
 * nodes stacked in one panel. InitializeComponent lays out fixed text, fonts and images, and Init
 * must be called afterwards to fill in the permission rules.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace paConsole.UI.SecurityPolicy
{
    public class ucRTFWelcomeScreen : UserControl
    {
        private IContainer components;
        private paConsole.UI.TreeViews.ucRTextNodeWithDescription ucRTextNodeWithDescription1;
        private paConsole.UI.TreeViews.ucRTextNodeWithDescription ucRTextNodeWithDescription2;
        private paConsole.UI.TreeViews.ucRTextNodeWithDescription ucRTextNodeWithDescription3;
        private Panel panel1;
        private paConsole.UI.TreeViews.ucRTextNodeWithDescription ucRTextNodeWithDescription4;

        public ucRTFWelcomeScreen()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Fills node 1's empty description and replaces node 3's one-line description with the
        /// full rule text, overwriting the values InitializeComponent set.
        /// </summary>
        public void Init()
        {
            this.ucRTextNodeWithDescription1.Description = string.Format("a. Local Admins are permitted to run all management actions. (This applies to all users with local administrative privileges on the managed computers).\r\nb. Organization Members are permitted to view the folder tree, but cannot connect to managed computers or perform management actions.");
            this.ucRTextNodeWithDescription3.Description = string.Format("For each role, you can set the permission on every action to one of the following options:\r\nAllow – members of the role will be permitted to perform the action, unless Deny is \tconfigured for another role the user is a member of.\r\nDeny – members of the role will be denied access to the management action, regardless of other permissions.\r\nNot Set – members of the role will be denied access to the management action,unless Allow is configured for another role the user is a member of.");
        }

        /// <summary>
        /// Releases the components container only on an explicit dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// All four nodes dock to the top of the panel. Their locations stack them as node 4, then
        /// 1, 2 and 3: 0+219=219, +158=377, +181=558, ending at 688 of the panel's 740 pixels.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ucRTFWelcomeScreen));
            this.panel1 = new Panel();
            this.ucRTextNodeWithDescription3 = new paConsole.UI.TreeViews.ucRTextNodeWithDescription();
            this.ucRTextNodeWithDescription2 = new paConsole.UI.TreeViews.ucRTextNodeWithDescription();
            this.ucRTextNodeWithDescription1 = new paConsole.UI.TreeViews.ucRTextNodeWithDescription();
            this.ucRTextNodeWithDescription4 = new paConsole.UI.TreeViews.ucRTextNodeWithDescription();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            this.panel1.AutoScroll = true;
            this.panel1.Controls.Add((Control)this.ucRTextNodeWithDescription3);
            this.panel1.Controls.Add((Control)this.ucRTextNodeWithDescription2);
            this.panel1.Controls.Add((Control)this.ucRTextNodeWithDescription1);
            this.panel1.Controls.Add((Control)this.ucRTextNodeWithDescription4);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(359, 740);
            this.panel1.TabIndex = 4;
            this.ucRTextNodeWithDescription3.BackColor = Color.Transparent;
            this.ucRTextNodeWithDescription3.Description = "\tFor each role, you can set the permission on every action to one of the following \toptions:";
            this.ucRTextNodeWithDescription3.DescriptionFont = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.ucRTextNodeWithDescription3.DescriptionFontColor = Color.Black;
            this.ucRTextNodeWithDescription3.Dock = DockStyle.Top;
            this.ucRTextNodeWithDescription3.Header = "Delegate administrative actions:";
            this.ucRTextNodeWithDescription3.HeaderFont = new Font("Microsoft Sans Serif", 14.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            this.ucRTextNodeWithDescription3.HeaderFontColor = SystemColors.Desktop;
            this.ucRTextNodeWithDescription3.IsTitle = false;
            this.ucRTextNodeWithDescription3.LineColor = Color.White;
            this.ucRTextNodeWithDescription3.Location = new Point(0, 558);
            this.ucRTextNodeWithDescription3.Name = "ucRTextNodeWithDescription3";
            this.ucRTextNodeWithDescription3.PictureDownImage = (Image)null;
            this.ucRTextNodeWithDescription3.PictureUPImage = (Image)resources.GetObject("ucRTextNodeWithDescription3.PictureUPImage");
            this.ucRTextNodeWithDescription3.Size = new Size(359, 130);
            this.ucRTextNodeWithDescription3.TabIndex = 3;
            this.ucRTextNodeWithDescription2.BackColor = Color.Transparent;
            this.ucRTextNodeWithDescription2.Description = "Click “Manage Roles”, Select “Add New Role” and select Active Directory groups or \tuser accounts to assign to the new role. The role will be added as a new column on \tthe Security Policy pane.";
            this.ucRTextNodeWithDescription2.DescriptionFont = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.ucRTextNodeWithDescription2.DescriptionFontColor = Color.Black;
            this.ucRTextNodeWithDescription2.Dock = DockStyle.Top;
            this.ucRTextNodeWithDescription2.Header = "Create user roles for your colleagues:";
            this.ucRTextNodeWithDescription2.HeaderFont = new Font("Microsoft Sans Serif", 14.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            this.ucRTextNodeWithDescription2.HeaderFontColor = SystemColors.Desktop;
            this.ucRTextNodeWithDescription2.IsTitle = false;
            this.ucRTextNodeWithDescription2.LineColor = Color.LightGray;
            this.ucRTextNodeWithDescription2.Location = new Point(0, 377);
            this.ucRTextNodeWithDescription2.Name = "ucRTextNodeWithDescription2";
            this.ucRTextNodeWithDescription2.PictureDownImage = (Image)null;
            this.ucRTextNodeWithDescription2.PictureUPImage = (Image)resources.GetObject("ucRTextNodeWithDescription2.PictureUPImage");
            this.ucRTextNodeWithDescription2.Size = new Size(359, 181);
            this.ucRTextNodeWithDescription2.TabIndex = 2;
            this.ucRTextNodeWithDescription1.BackColor = Color.Transparent;
            this.ucRTextNodeWithDescription1.Description = "";
            this.ucRTextNodeWithDescription1.DescriptionFont = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.ucRTextNodeWithDescription1.DescriptionFontColor = Color.Black;
            this.ucRTextNodeWithDescription1.Dock = DockStyle.Top;
            this.ucRTextNodeWithDescription1.Header = "\tReview default Security Policy settings and make sure they suit your \tneeds:";
            this.ucRTextNodeWithDescription1.HeaderFont = new Font("Microsoft Sans Serif", 14.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            this.ucRTextNodeWithDescription1.HeaderFontColor = SystemColors.Desktop;
            this.ucRTextNodeWithDescription1.IsTitle = false;
            this.ucRTextNodeWithDescription1.LineColor = Color.LightGray;
            this.ucRTextNodeWithDescription1.Location = new Point(0, 219);
            this.ucRTextNodeWithDescription1.Name = "ucRTextNodeWithDescription1";
            this.ucRTextNodeWithDescription1.PictureDownImage = (Image)null;
            this.ucRTextNodeWithDescription1.PictureUPImage = (Image)resources.GetObject("ucRTextNodeWithDescription1.PictureUPImage");
            this.ucRTextNodeWithDescription1.Size = new Size(359, 158);
            this.ucRTextNodeWithDescription1.TabIndex = 1;
            this.ucRTextNodeWithDescription4.BackColor = Color.Transparent;
            this.ucRTextNodeWithDescription4.Description = "The following steps will help you get started with the Security Policy features:";
            this.ucRTextNodeWithDescription4.DescriptionFont = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.ucRTextNodeWithDescription4.DescriptionFontColor = Color.Black;
            this.ucRTextNodeWithDescription4.Dock = DockStyle.Top;
            this.ucRTextNodeWithDescription4.Header = "Welcome to ZalriVio Security Policy!";
            this.ucRTextNodeWithDescription4.HeaderFont = new Font("Microsoft Sans Serif", 21.75f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            this.ucRTextNodeWithDescription4.HeaderFontColor = Color.Black;
            this.ucRTextNodeWithDescription4.IsTitle = true;
            this.ucRTextNodeWithDescription4.LineColor = Color.LightGray;
            this.ucRTextNodeWithDescription4.Location = new Point(0, 0);
            this.ucRTextNodeWithDescription4.Name = "ucRTextNodeWithDescription4";
            this.ucRTextNodeWithDescription4.PictureDownImage = paConsole.UI.Properties.Resources.action_32;
            this.ucRTextNodeWithDescription4.PictureUPImage = (Image)null;
            this.ucRTextNodeWithDescription4.Size = new Size(359, 219);
            this.ucRTextNodeWithDescription4.TabIndex = 4;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add((Control)this.panel1);
            this.DoubleBuffered = true;
            this.Name = "ucRTFWelcomeScreen";
            this.Size = new Size(359, 740);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
