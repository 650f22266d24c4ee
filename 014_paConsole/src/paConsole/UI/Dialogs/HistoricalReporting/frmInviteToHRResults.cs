/*
 * Shows the outcome of a batch of invitations: Init splits the invitees by their Success flag and
 * stacks one read-only text box per email. Successes go under the success panel, and failures go
 * under the failed panel, which is moved below them. The yInc row counter and the offSet shift are
 * shared by Init and CreateTextBox. Together they place each box 30 pixels below the previous one.
 * A group with no invitees has its panel hidden. The counters are never reset, so a second Init
 * call continues below the existing rows.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using UserManagement.DataContracts;

namespace paConsole.UI.Dialogs.HistoricalReporting
{
    public class frmInviteToHRResults : DevComponents.DotNetBar.Metro.MetroForm
    {
        /// <summary>
        /// Number of email boxes created so far; it sets each box's row and the failed panel's
        /// position.
        /// </summary>
        private int yInc;
        /// <summary>
        /// Extra shift for failed rows: 0 while successes are added, then 47 if any success was
        /// shown.
        /// </summary>
        private int offSet;

        private IContainer components;
        private paConsole.UI.Wizards.SpacedLabel spacedLabel1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private paConsole.UI.Wizards.SpacedLabel spacedLabel2;
        private PanelEx panelSucceed;
        private PanelEx panelFailed;

        private PanelEx panel1;
        private ButtonX btnOK;

        public frmInviteToHRResults()
        {
            InitializeComponent();
        }

        public void Init(InviteeUserInfoCollection InviteeUsers)
        {
            List<InviteeUserInfo> succeedUsers = new List<InviteeUserInfo>();
            List<InviteeUserInfo> failedUsers = new List<InviteeUserInfo>();

            foreach (InviteeUserInfo inviteePerUser in InviteeUsers)
            {
                if (inviteePerUser.Success)
                {
                    succeedUsers.Add(inviteePerUser);
                }
                else
                {
                    failedUsers.Add(inviteePerUser);
                }
            }

            if (succeedUsers.Count == 0)
            {
                panelSucceed.Visible = false;
                panelFailed.Location = panelSucceed.Location;
            }

            foreach (InviteeUserInfo succeedPerUser in succeedUsers)
            {
                CreateTextBox(succeedPerUser);
            }

            if (failedUsers.Count == 0)
            {
                panelFailed.Visible = false;
            }

            // With 2 successes, yInc is 2, yI is 47 and the failed panel's Y is 12 + 47 + 60 + 25
            // = 144. With none, the Y is 37. This assignment replaces the location set when there
            // are no successes.
            var yI =yInc==0? 0:47;
            this.panelFailed.Location = new Point(this.panelSucceed.Location.X, this.panelSucceed.Location.Y + yI+30 * yInc + 25);

            // Continuing the example, the first failed box lands at 84 + 60 + 47 = 191, just under
            // the panel's bottom edge at 188.
            offSet = yI;
            foreach (InviteeUserInfo succeedPerUser in failedUsers)
            {
                CreateTextBox(succeedPerUser); 
            }
        }

        private  void CreateTextBox(InviteeUserInfo succeedPerUser)
        {
            TextBoxX textBox = new TextBoxX();
            textBox.BackColor = System.Drawing.Color.White;
            textBox.Border.Class = "TextBoxBorder";
            textBox.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            textBox.DisabledBackColor = System.Drawing.Color.White;
            textBox.ForeColor = System.Drawing.Color.Black;
            textBox.Location = new System.Drawing.Point(174, 84 + this.yInc * 30+offSet);
            textBox.Name = "txtEmailFirst";
            textBox.PreventEnterBeep = true;
            textBox.ReadOnly = true;
            textBox.Size = new System.Drawing.Size(221, 20);
            textBox.Text = succeedPerUser.InviteeEmail;
            this.Controls.Add(textBox);

            // Must follow the placement so the next box goes one row lower.
            this.yInc++;
        }

        #region Event Handlers

        /// <summary>
        /// The button's DialogResult is Cancel, so a modal caller receives Cancel.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion

        #region Dispose and initialize controls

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmInviteToHRResults));
            this.spacedLabel1 = new paConsole.UI.Wizards.SpacedLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.spacedLabel2 = new paConsole.UI.Wizards.SpacedLabel();
            this.panelSucceed = new DevComponents.DotNetBar.PanelEx();
            this.panelFailed = new DevComponents.DotNetBar.PanelEx();
            this.panel1 = new DevComponents.DotNetBar.PanelEx();
            this.btnOK = new DevComponents.DotNetBar.ButtonX();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.panelSucceed.SuspendLayout();
            this.panelFailed.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // spacedLabel1
            // 
            this.spacedLabel1.AutoSize = true;
            this.spacedLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.spacedLabel1.Location = new System.Drawing.Point(38, 8);
            this.spacedLabel1.Name = "spacedLabel1";
            this.spacedLabel1.Size = new System.Drawing.Size(410, 36);
            this.spacedLabel1.Spacing = 0F;
            this.spacedLabel1.TabIndex = 3;
            this.spacedLabel1.Text = "An invitation to sign up for ZalriVio Insights was sent to the \r\nemail address/e" +
    "s below:";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::paConsole.UI.Properties.Resources.Alert_Success_24;
            this.pictureBox1.Location = new System.Drawing.Point(3, 8);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(29, 36);
            this.pictureBox1.TabIndex = 5;
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::paConsole.UI.Properties.Resources.Alert_Fault_24;
            this.pictureBox2.Location = new System.Drawing.Point(3, 3);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(29, 36);
            this.pictureBox2.TabIndex = 7;
            this.pictureBox2.TabStop = false;
            // 
            // spacedLabel2
            // 
            this.spacedLabel2.AutoSize = true;
            this.spacedLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.spacedLabel2.Location = new System.Drawing.Point(38, 3);
            this.spacedLabel2.Name = "spacedLabel2";
            this.spacedLabel2.Size = new System.Drawing.Size(364, 18);
            this.spacedLabel2.Spacing = 0F;
            this.spacedLabel2.TabIndex = 6;
            this.spacedLabel2.Text = "An invitation to email address/es below didn\'t succeed:";
            // 
            // panelSucceed
            // 
            this.panelSucceed.Controls.Add(this.pictureBox1);
            this.panelSucceed.Controls.Add(this.spacedLabel1);
            // 
            // 
            // 
            this.panelSucceed.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelSucceed.Location = new System.Drawing.Point(13, 12);
            this.panelSucceed.Name = "panelSucceed";
            this.panelSucceed.Size = new System.Drawing.Size(442, 47);
            this.panelSucceed.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelSucceed.TabIndex = 8;
            // 
            // panelFailed
            // 
            this.panelFailed.Controls.Add(this.pictureBox2);
            this.panelFailed.Controls.Add(this.spacedLabel2);
            // 
            // 
            // 
            this.panelFailed.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelFailed.Location = new System.Drawing.Point(16, 168);
            this.panelFailed.Name = "panelFailed";
            this.panelFailed.Size = new System.Drawing.Size(439, 44);
            this.panelFailed.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelFailed.TabIndex = 9;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnOK);
            // 
            // 
            // 
            this.panel1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 358);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(577, 41);
            this.panel1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panel1.TabIndex = 10;
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnOK.Location = new System.Drawing.Point(490, 9);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // frmInviteToHRResults
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(577, 399);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelFailed);
            this.Controls.Add(this.panelSucceed);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmInviteToHRResults";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Invite Colleagues to ZalriVio Insights";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.panelSucceed.ResumeLayout(false);
            this.panelSucceed.PerformLayout();
            this.panelFailed.ResumeLayout(false);
            this.panelFailed.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
