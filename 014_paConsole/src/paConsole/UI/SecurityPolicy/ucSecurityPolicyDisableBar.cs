/*
 * A red banner that says the security policy cannot be changed, in one of two modes chosen by
 * SetLabelText. One is a clickable prompt to switch to Enterprise Mode; the other is a plain
 * notice that the configuration store is offline. A click on the label or the control raises
 * GoToRegistration only in link mode.
 */
using System;
using DevComponents.DotNetBar;

namespace paConsole.UI.SecurityPolicy
{
    public class ucSecurityPolicyDisableBar : System.Windows.Forms.UserControl
    {
        private readonly string lnkText = "Security Policy is currently disabled. Click here to switch to Enterprise Mode.";
        private readonly string noLnkText = "You cannot change the Security Policy while the configuration store is offline.";
        
        /// <summary>
        /// Stays false until SetLabelText(true) is called, which matches the offline text the
        /// designer puts on the label.
        /// </summary>
        private bool lnkMode = false;
        private System.ComponentModel.IContainer components = null;
        private LabelX lblText;
        public event EventHandler GoToRegistration;
        public ucSecurityPolicyDisableBar()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Call this after construction to choose the mode. The cursor is set on both the label and
        /// the control because the label fills the control and either can receive the click.
        /// </summary>
        public void SetLabelText(bool isRegistrationLink)
        {
            lnkMode = isRegistrationLink;
            if (isRegistrationLink)
            {
                this.lblText.Text = this.lnkText;
                this.lblText.Cursor = System.Windows.Forms.Cursors.Hand;
                Cursor = System.Windows.Forms.Cursors.Hand;
            }
            else
            {
                this.lblText.Text = this.noLnkText;
                this.lblText.Cursor = System.Windows.Forms.Cursors.Default;
                Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        private void lblText_Click(object sender, EventArgs e)
        {
            OnLabelClicked();
        }

        private void ucSecurityPolicyDisableBar_Click(object sender, EventArgs e)
        {
            OnLabelClicked();
        }

        /// <summary>
        /// Does nothing when not in link mode or when no handler is subscribed.
        /// </summary>
        private void OnLabelClicked()
        {
            if (lnkMode && GoToRegistration != null)
            {
                this.GoToRegistration(this, EventArgs.Empty);
            }
        }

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
            this.lblText = new LabelX();
            this.SuspendLayout();
            // 
            // lblText
            // 
            this.lblText.BackColor = System.Drawing.Color.FromArgb(226, 59, 59);
            this.lblText.BackgroundStyle.CornerType = eCornerType.Square;
            this.lblText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblText.ForeColor = System.Drawing.Color.White;
            this.lblText.Location = new System.Drawing.Point(0, 0);
            this.lblText.Name = "lblText";
            this.lblText.PaddingLeft = 6;
            this.lblText.Size = new System.Drawing.Size(796, 25);
            this.lblText.TabIndex = 8;
            this.lblText.Text = "You cannot change the Security Policy while the configuration store is offline.";
            this.lblText.Click += new System.EventHandler(this.lblText_Click);
            // 
            // ucSecurityPolicyDisableBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblText);
            this.Name = "ucSecurityPolicyDisableBar";
            this.Size = new System.Drawing.Size(796, 25);
            this.Click += new System.EventHandler(this.ucSecurityPolicyDisableBar_Click);
            this.ResumeLayout(false);
        }
    }
}
