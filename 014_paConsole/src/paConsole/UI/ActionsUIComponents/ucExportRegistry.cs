/*
 * Edits an export-registry action made of a registry key path and a target file path. Both are
 * loaded from lower-case property-bag keys and saved under the regPath and filePath names held in
 * the two constants. Validation requires both boxes to be filled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.ActionsUIComponents
{
    [ToolboxItem(false)]
    public class ucExportRegistry : UserControl, IActionUIComponent
    {
        /// <summary>
        /// SetProperties writes these names, while InitFormPropertyBag reads the same names as
        /// lower-case literals, so renaming a property means changing both places.
        /// </summary>
        private const string C_REGPATH_PROP = "regPath";
        private const string C_FILEPATH_PROP = "filePath";

        private IContainer components;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtRegPath;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox filePathText;

        public ucExportRegistry()
        {
            InitializeComponent();
        }

        private Image _image;

        public Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        public void SetProperties(ActionConfig oActionConfig)
        {
            oActionConfig.SetProperty(C_REGPATH_PROP, txtRegPath.Text);
            oActionConfig.SetProperty(C_FILEPATH_PROP, filePathText.Text);
        }

        public bool ValidateProperties(ActionConfig oActionConfig)
        {
            // Both boxes must be non-empty; whitespace-only text passes, because only null or
            // empty is tested.
            bool result = !string.IsNullOrEmpty(txtRegPath.Text) &&
                          !string.IsNullOrEmpty(filePathText.Text);
            // Failure throws with a user-facing message, so false is never returned.
            if (!result)
                throw new Exception("Please enter a valid regestry key and file path.");

            return result;
        }

        public void InitFormPropertyBag(InitActionUIArgs args)
        {
            ActionProperty regPath;
            // A missing key leaves the box unchanged, and a non-string value becomes null through
            // the as cast.
            if (args.PropertyBag.TryGetValue("regpath", out regPath))
                txtRegPath.Text = regPath.GetValue() as string;

            ActionProperty filePath;
            if (args.PropertyBag.TryGetValue("filepath", out filePath))
                filePathText.Text = filePath.GetValue() as string;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            label2 = new System.Windows.Forms.Label();
            txtRegPath = new System.Windows.Forms.TextBox();
            label3 = new System.Windows.Forms.Label();
            filePathText = new System.Windows.Forms.TextBox();
            SuspendLayout();
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(8, 15);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(51, 13);
            label2.TabIndex = 7;
            label2.Text = "Reg Key:";
            // 
            // txtRegPath
            //
            txtRegPath.Location = new System.Drawing.Point(83, 12);
            txtRegPath.Name = "txtRegPath";
            txtRegPath.Size = new System.Drawing.Size(267, 20);
            txtRegPath.TabIndex = 5;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(8, 51);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(51, 13);
            label3.TabIndex = 9;
            label3.Text = "File Path:";
            // 
            // filePathText
            // 
            filePathText.Location = new System.Drawing.Point(83, 48);
            filePathText.Name = "filePathText";
            filePathText.Size = new System.Drawing.Size(267, 20);
            filePathText.TabIndex = 8;
            // 
            // ucExportRegistry
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(label3);
            Controls.Add(filePathText);
            Controls.Add(label2);
            Controls.Add(txtRegPath);
            Name = "ucExportRegistry";
            Size = new System.Drawing.Size(372, 87);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
