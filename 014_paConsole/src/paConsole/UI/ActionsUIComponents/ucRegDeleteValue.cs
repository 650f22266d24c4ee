using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Instructions;
using paConsole.UI.ActionsUIComponents.Regsitry;

namespace paConsole.UI.ActionsUIComponents
{
    /// <summary>
    /// This action lets you delete registry value.
    /// </summary>
    /// <example>
    /// Parent key -> chlidren key -> value
    /// </example>
    [System.ComponentModel.ToolboxItem(false)]
    public class ucRegDeleteValue : System.Windows.Forms.UserControl, IActionUIComponent
    {
        /// <summary>
        /// Creates the panel for deleting one value under a key. The view flag is applied after
        /// InitializeComponent because the designer code resets IsMachine to false.
        /// </summary>
        public ucRegDeleteValue(bool isMachineView)
        {
            InitializeComponent();
            _ucSelectValue.IsMachine = isMachineView;
        }
        private Image _Image;
        private System.ComponentModel.IContainer _Components;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private ucSelectValue _ucSelectValue;
        #region IActionUIComponent
        public System.Drawing.Image Image { get => _Image; set => _Image = value; }
        #endregion

        #region IActionUIComponent Members
        #region Windows Designer Generated Code
       private void InitializeComponent()
        {
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._ucSelectValue = new ucSelectValue();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 32);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(66, 13);
            this.label3.TabIndex = 35;
            this.label3.Text = "Value name:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 6);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(28, 13);
            this.label2.TabIndex = 33;
            this.label2.Text = "Key:";
            // 
            // _ucSelectValue
            // 
            this._ucSelectValue.IsMachine = false;
            this._ucSelectValue.Location = new System.Drawing.Point(71, 3);
            this._ucSelectValue.Name = "ucSelectValue1";
            this._ucSelectValue.Size = new System.Drawing.Size(359, 50);
            this._ucSelectValue.TabIndex = 48;
            // 
            // ucRegDeleteValue
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._ucSelectValue);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Name = "ucRegDeleteValue";
            this.Size = new System.Drawing.Size(424, 59);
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
            // Each entry is optional. A missing one keeps the control's current text, and a
            // non-string value becomes null.
            if (args.PropertyBag.TryGetValue("keypath", out oProp))
            {
                _ucSelectValue.KeyPath = oProp.GetValue() as string;
            }
            if (args.PropertyBag.TryGetValue("valueName", out oProp))
            {
                _ucSelectValue.ValueName = oProp.GetValue() as string;
            }
        }

        /// <summary>
        /// Set the values from the form to the given Property bag
        /// </summary>
        /// <param name="oActionConfig">The o action config.</param>
        public void SetProperties(ActionConfig oActionConfig)
        {
            oActionConfig.SetProperty("opCode", Convert.ToInt32(eRegRequests.RequestRegDeleteValue));

            // This splits the key the same way as the key panels. For "HKCU\Software\App", the
            // hive token is "HKCU" and path is "Software\App". A KeyPath without a backslash makes
            // Remove throw.
            string[] tokens = _ucSelectValue.KeyPath.Split('\\');
            string path = _ucSelectValue.KeyPath.Remove(0, tokens[0].Length + 1);

            oActionConfig.SetProperty("keyPath", _ucSelectValue.KeyPath);
            oActionConfig.SetProperty("hiveName", GetHiveFullName(tokens[0]));
            oActionConfig.SetProperty("path", path);
            // The value name is stored as entered. It is not part of path, so the executor gets
            // the key and the value name separately.
            oActionConfig.SetProperty("valueName", _ucSelectValue.ValueName);
        }

        /// <summary>
        /// Validate the values in the form.
        /// </summary>
        /// <param name="oActionConfig">The o action config.</param>
        public bool ValidateProperties(ActionConfig oActionConfig)
        {
            // Both the key and the value name must be non-empty. Nothing checks that the key
            // contains a separator.
            if (string.IsNullOrEmpty(_ucSelectValue.KeyPath)
                || string.IsNullOrEmpty(_ucSelectValue.ValueName))
                throw new Exception("Please enter valid and exist value.");

            return true;
        }

        #endregion

        /// <summary>
        /// "HKCU" and "HKLM" are mapped to the strings returned here. Any other prefix passes
        /// through unchanged.
        /// </summary>
        private string GetHiveFullName(string hive)
        {
            if (hive == "HKCU")
                return "HKEY_CURRNET_USER";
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
