/*
 * Hosts a rules editor panel: a 101 px header control docked at the top and a link label docked
 * beneath it, with the header text and description starting empty. Callers fill the header through
 * the two setters.
 */
using System.Windows.Forms;
using System.Drawing;


namespace paConsole.UI.AgentConfigurationControls
{
    public class ucRulesEditorPanel : UserControl
    {
        #region Properties and Internal Vars

        private System.ComponentModel.IContainer components;        
        private paConsole.UI.Dialogs.GalriRa.ucLabelHeader labelHeader;

        /// <summary>
        /// Docked directly under the header. InitializeComponent gives it no text, so anything it
        /// shows must be set from outside.
        /// </summary>
        private System.Windows.Forms.LinkLabel labelFeatureDisabled;


        #endregion

        #region Constructor / Destructor / ComponentInitialize

        public ucRulesEditorPanel()
        {
            InitializeComponent();
        }

        #endregion
        
        #region Methods

        /// <summary>
        /// Passes the text straight to the header control; the panel keeps no copy of its own.
        /// </summary>
        public void SetHeaderLabelText(string headerText)
        {
            this.labelHeader.Header = headerText;
        }

        public void SetHeaderDescription(string headerDescriptionText)
        {
            this.labelHeader.Description = headerDescriptionText;
        }

        /// <summary>
        /// components is disposed only when disposing is true and it exists; base disposal runs in
        /// every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion


        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelHeader = new paConsole.UI.Dialogs.GalriRa.ucLabelHeader();
            this.labelFeatureDisabled = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // labelHeader
            // 
            this.labelHeader.Description = "";
            this.labelHeader.DividerColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.labelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelHeader.Header = "";
            this.labelHeader.Location = new System.Drawing.Point(0, 0);
            this.labelHeader.Margin = new System.Windows.Forms.Padding(5);
            this.labelHeader.Name = "ucLabelHeader1";
            this.labelHeader.Size = new System.Drawing.Size(887, 101);
            this.labelHeader.TabIndex = 12;
            // 
            // labelFeatureDisabled
            // 
            this.labelFeatureDisabled.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.labelFeatureDisabled.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelFeatureDisabled.Location = new System.Drawing.Point(0, 101);
            this.labelFeatureDisabled.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelFeatureDisabled.Name = "labelFeatureDisabled";
            this.labelFeatureDisabled.Padding = new System.Windows.Forms.Padding(11, 0, 0, 0);
            this.labelFeatureDisabled.Size = new System.Drawing.Size(887, 36);
            this.labelFeatureDisabled.TabIndex = 13;
            this.labelFeatureDisabled.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelFeatureDisabled.UseCompatibleTextRendering = true;
            // 
            // ucRulesEditorPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelFeatureDisabled);
            this.Controls.Add(this.labelHeader);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ucRulesEditorPanel";
            this.Size = new System.Drawing.Size(887, 572);
            this.ResumeLayout(false);

        }
        #endregion

    }

}
