using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Instructions;
using paConsole.UI.ActionsUIComponents.Regsitry;

namespace paConsole.UI.ActionsUIComponents
{
    /// <summary>
    /// This action lets you delete registry key.
    /// </summary>
    /// <example>
    ///  Parent key -> Children key 
    /// </example>
    [System.ComponentModel.ToolboxItem(false)]
    public class ucRegDeleteSubKey : System.Windows.Forms.UserControl, IActionUIComponent
    {
        /// <summary>
        /// Creates the panel for deleting one registry key. InitializeComponent sets IsMachine to
        /// false, so the view flag has to be applied after it runs or it would be overwritten.
        /// </summary>
        public ucRegDeleteSubKey(bool isMachineView)
        {
            InitializeComponent();
            _ucSelectKey.IsMachine = isMachineView;
        }
        private Image _Image;
        private System.ComponentModel.IContainer _Components;
        private System.Windows.Forms.Label label2;
        private ucSelectKey _ucSelectKey;
        #region IActionUIComponent
        public System.Drawing.Image Image { get => _Image; set => _Image = value; }
        #endregion

        private void InitializeComponent()
        {
            this.label2 = new System.Windows.Forms.Label();
            this._ucSelectKey = new ucSelectKey();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(28, 13);
            this.label2.TabIndex = 33;
            this.label2.Text = "Key:";
            // 
            // _ucSelectKey
            // 
            this._ucSelectKey.IsMachine = false;
            this._ucSelectKey.Location = new System.Drawing.Point(34, 7);
            this._ucSelectKey.Margin = new System.Windows.Forms.Padding(0);
            this._ucSelectKey.Name = "ucSelectKey1";
            this._ucSelectKey.Size = new System.Drawing.Size(294, 29);
            this._ucSelectKey.TabIndex = 34;
            // 
            // ucRegDeleteSubKey
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._ucSelectKey);
            this.Controls.Add(this.label2);
            this.Name = "ucRegDeleteSubKey";
            this.Size = new System.Drawing.Size(322, 38);
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #region IActionUIComponent Members

   

        /// <summary>
        /// Init the Action UI property bag
        /// </summary>
        /// <param name="args">The action UI args.</param>
        public void InitFormPropertyBag(InitActionUIArgs args)
        {
            ActionProperty oProp;
            // A missing "keypath" entry leaves the selector unchanged. A value that is not a
            // string is turned into null by "as".
            if (args.PropertyBag.TryGetValue("keypath", out oProp))
            {
                _ucSelectKey.KeyPath = oProp.GetValue() as string;
            }
        }

        /// <summary>
        /// Set the values from the form to the given Property bag
        /// </summary>
        /// <param name="oActionConfig">The o action config.</param>
        public void SetProperties(ActionConfig oActionConfig)
        {
            oActionConfig.SetProperty("opCode", Convert.ToInt32(eRegRequests.RequestRegDeleteSubKey));

            // KeyPath is expected as "hive\path". For "HKLM\Software\Foo", tokens[0] is "HKLM" and
            // path is "Software\Foo".
            string[] tokens = _ucSelectKey.KeyPath.Split('\\');
            // This removes the hive name plus one separator. With no backslash in KeyPath, the
            // count is one past the end and Remove throws. A null KeyPath throws here as well.
            string path = _ucSelectKey.KeyPath.Remove(0, tokens[0].Length + 1);

            oActionConfig.SetProperty("keyPath", _ucSelectKey.KeyPath);
            oActionConfig.SetProperty("hiveName", GetHiveFullName(tokens[0]));
            oActionConfig.SetProperty("path", path);
        }

        /// <summary>
        /// Validate the values in the page.
        /// </summary>
        /// <param name="oActionConfig">The o action config.</param>
        public bool ValidateProperties(ActionConfig oActionConfig)
        {
            // Only an empty key is rejected here. Whether the key has the hive-and-separator shape
            // that SetProperties splits on is not checked.
            if (string.IsNullOrEmpty(_ucSelectKey.KeyPath))
                throw new Exception("Please enter valid and exist key .");

            return true;
        }

        #endregion

        /// <summary>
        /// Only "HKLM" is expanded, to "HKEY_LOCAL_MACHINE". Any other prefix is returned
        /// unchanged, so it must already be a name the executor accepts.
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
