/*
 * Provides a script-entry panel for an action. InitFormPropertyBag loads a stored "script"
 * property into the multi-line text box. ValidateProperties rejects an empty box by highlighting
 * it red and throwing, and SetProperties writes the box text back under the same "script" key.
 * Editing the text clears the red mark.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Instructions;
using DevComponents.DotNetBar.Validator;

namespace paConsole.UI.ActionsUIComponents
{
    /// <summary>
    /// Generic UI to run a script for a script engine
    /// </summary>
    public  class ucPShellGeneric : UserControl, IActionUIComponent
    {
        public ucPShellGeneric()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The getter always returns null and the setter discards its value, so this panel never
        /// supplies an icon to its host.
        /// </summary>
        public Image Image
        {
            get
            {
                // no image
                return null;
            }
            set
            {

            }
        }

        public void SetProperties(ActionConfig oActionConfig)
        {
            oActionConfig.SetProperty("script", textBoxScript.Text);
        }

        /// <summary>
        /// Failure is reported by throwing, and the exception message is the text meant for the
        /// user. Whitespace-only text passes, since only null or empty is checked.
        /// </summary>
        public bool ValidateProperties(ActionConfig oActionConfig)
        {
            if (string.IsNullOrEmpty(textBoxScript.Text))
            {
                highLighterFactorFarse.SetHighlightColor(textBoxScript, eHighlightColor.Red);
                throw new Exception("Please enter script.");
            }

            return true;
        }

        public void InitFormPropertyBag(InitActionUIArgs args)
        {
            ActionProperty oProp;

            // init script if exist
            if (args.PropertyBag.TryGetValue("script", out oProp))
            {
                // The "as string" cast leaves the box empty when the stored value is not a string,
                // instead of throwing.
                textBoxScript.Text = oProp.GetValue() as string;
            }

        }

        /// <summary>
        /// Clears the red mark set by ValidateProperties as soon as the user edits the script.
        /// </summary>
        private void textBoxScript_TextChanged(object sender, EventArgs e)
        {
            highLighterFactorFarse.SetHighlightColor(textBoxScript, eHighlightColor.None);
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxEnhancements = new System.Windows.Forms.GroupBox();
            this.textBoxScript = new System.Windows.Forms.TextBox();
            this.highLighterFactorFarse = new DevComponents.DotNetBar.Validator.Highlighter();
            this.groupBoxEnhancements.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxEnhancements
            // 
            this.groupBoxEnhancements.Controls.Add(this.textBoxScript);
            this.groupBoxEnhancements.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxEnhancements.Location = new System.Drawing.Point(0, 0);
            this.groupBoxEnhancements.Margin = new System.Windows.Forms.Padding(8, 8, 8, 0);
            this.groupBoxEnhancements.Name = "groupBox1";
            this.groupBoxEnhancements.Padding = new System.Windows.Forms.Padding(8);
            this.groupBoxEnhancements.Size = new System.Drawing.Size(692, 445);
            this.groupBoxEnhancements.TabIndex = 2;
            this.groupBoxEnhancements.TabStop = false;
            this.groupBoxEnhancements.Text = "Script";
            // 
            // textBoxScript
            // 
            this.textBoxScript.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxScript.Location = new System.Drawing.Point(8, 21);
            this.textBoxScript.MaxLength = 0;
            this.textBoxScript.Multiline = true;
            this.textBoxScript.Name = "textBoxScript";
            this.textBoxScript.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxScript.Size = new System.Drawing.Size(676, 416);
            this.textBoxScript.TabIndex = 0;
            this.textBoxScript.Text = "Write script....";
            this.textBoxScript.WordWrap = false;
            this.textBoxScript.TextChanged += new System.EventHandler(this.textBoxScript_TextChanged);
            // 
            // highLighterFactorFarse
            // 
            this.highLighterFactorFarse.ContainerControl = this;
            this.highLighterFactorFarse.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            // 
            // ucPShellGeneric
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxEnhancements);
            this.Name = "ucPShellGeneric";
            this.Size = new System.Drawing.Size(692, 445);
            this.groupBoxEnhancements.ResumeLayout(false);
            this.groupBoxEnhancements.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.GroupBox groupBoxEnhancements;
        private System.Windows.Forms.TextBox textBoxScript;
        private DevComponents.DotNetBar.Validator.Highlighter highLighterFactorFarse;
        #endregion
    }
}
