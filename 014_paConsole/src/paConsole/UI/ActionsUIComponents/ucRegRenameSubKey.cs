using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using paConsole.UI.ActionsUIComponents.Regsitry;
using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.ActionsUIComponents
{
    /// <summary>
    /// This action lets you rename registry sub key
    /// </summary>
    /// <example>
    /// Parent key -> Children 
    /// </example>
    [System.ComponentModel.ToolboxItem(false)]
    public class ucRegRenameSubKey : System.Windows.Forms.UserControl, IActionUIComponent
    {
        /// <summary>
        /// Creates the panel for renaming a key. The view flag must be set after
        /// InitializeComponent, which assigns IsMachine false.
        /// </summary>
        public ucRegRenameSubKey(bool isMachineView)
        {
            InitializeComponent();
            _ucSelectKey.IsMachine = isMachineView;
        }
        private System.Drawing.Image _Image;
        private System.ComponentModel.IContainer _Components;
        private System.Windows.Forms.TextBox newKeyText;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private ucSelectKey _ucSelectKey;
        #region IActionUIComponent
        public System.Drawing.Image Image { get => _Image; set => _Image = value; }
        #endregion

        #region IActionUIComponent Members
        #region Windows Designer Generated Code
       private void InitializeComponent()
        {
            this.newKeyText = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._ucSelectKey = new ucSelectKey();
            this.SuspendLayout();
            // 
            // newKeyText
            // 
            this.newKeyText.Location = new System.Drawing.Point(67, 33);
            this.newKeyText.Name = "newKeyText";
            this.newKeyText.Size = new System.Drawing.Size(248, 20);
            this.newKeyText.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 35);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(61, 13);
            this.label3.TabIndex = 35;
            this.label3.Text = "New name:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 7);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(61, 13);
            this.label2.TabIndex = 33;
            this.label2.Text = "Parent key:";
            // 
            // _ucSelectKey
            // 
            this._ucSelectKey.IsMachine = false;
            this._ucSelectKey.Location = new System.Drawing.Point(67, 5);
            this._ucSelectKey.Margin = new System.Windows.Forms.Padding(0);
            this._ucSelectKey.Name = "ucSelectKey1";
            this._ucSelectKey.Size = new System.Drawing.Size(290, 28);
            this._ucSelectKey.TabIndex = 0;
            // 
            // ucRegRenameSubKey
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._ucSelectKey);
            this.Controls.Add(this.newKeyText);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Name = "ucRegRenameSubKey";
            this.Size = new System.Drawing.Size(356, 62);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        /// <summary>
        /// Init the Action UI property bag
        /// </summary>
        /// <param name="args">The action UI args.</param>
        public void InitFormPropertyBag(InitActionUIArgs args)
        {
            ActionProperty oProp;
            if (args.PropertyBag.TryGetValue("keypath", out oProp))
            {
                _ucSelectKey.KeyPath = oProp.GetValue() as string;
            }
            // "newname" is stored as a full path by SetProperties, so only its last segment is
            // shown for editing. For "Software\Bar", the box shows "Bar".
            if (args.PropertyBag.TryGetValue("newname", out oProp))
            {
                string val = oProp.GetValue() as string;
                // An empty stored name returns early and leaves the text box as it was.
                if (string.IsNullOrEmpty(val))
                    return;
                newKeyText.Text = Path.GetFileName(val);
            }
        }

        /// <summary>
        /// Set the values from the form to the given Property bag
        /// </summary>
        /// <param name="oActionConfig">The o action config.</param>
        public void SetProperties(ActionConfig oActionConfig)
        {
            oActionConfig.SetProperty("opCode", Convert.ToInt32(eRegRequests.RequestRegRenameSubKey));
            string[] tokens = _ucSelectKey.KeyPath.Split('\\');
            // This strips the hive and its separator. For "HKLM\Software\Foo", path is
            // "Software\Foo". Input without a backslash makes Remove throw.
            string path = _ucSelectKey.KeyPath.Remove(0, tokens[0].Length + 1);

            oActionConfig.SetProperty("keyPath", _ucSelectKey.KeyPath);
            oActionConfig.SetProperty("hiveName", GetHiveFullName(tokens[0]));
            oActionConfig.SetProperty("path", path);
            // newName is a hive-relative path, not a bare name. The new name replaces the last
            // segment of path.
            oActionConfig.SetProperty("newName", BuildNewPath(path, newKeyText.Text));
        }


        /// <summary>
        /// Validate the values in the form.
        /// </summary>
        /// <param name="oActionConfig">The o action config.</param>
        public bool ValidateProperties(ActionConfig oActionConfig)
        {
            // Both fields must be non-empty. Characters in the new name that Path.Combine rejects
            // are not caught here and throw later in SetProperties.
            if (string.IsNullOrEmpty(_ucSelectKey.KeyPath) || string.IsNullOrEmpty(newKeyText.Text))
                throw new Exception("Please enter valid and exist key and a new key.");

            return true;
        }

        /// <summary>
        /// Built with file-path helpers, which also split on backslash. For "Software\Foo" plus
        /// "Bar", this gives "Software\Bar". For a single-segment path such as "Foo",
        /// GetDirectoryName returns an empty string and the result is just "Bar".
        /// </summary>
        private string BuildNewPath(string oldPath, string newKeyName)
        {
            return Path.Combine(Path.GetDirectoryName(oldPath), newKeyName);
        }
        #endregion

        /// <summary>
        /// Only "HKLM" is expanded. Other hive prefixes are returned as typed.
        /// </summary>
        private string GetHiveFullName(string hive)
        {
            if (hive == "HKLM")
                return "HKEY_LOCAL_MACHINE";
            if (hive == "HKLM")
                return "HKEY_LOCAL_MACHINE";
            return hive;
        }

        #region Clean up
        //Clean up fields 
        protected override void Dispose(bool disposing)
        {
            if (disposing && (_Components != null))
            {
                _Components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
