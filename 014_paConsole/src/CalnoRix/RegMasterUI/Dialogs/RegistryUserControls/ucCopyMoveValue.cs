/*
 * A value-level variant of the key copy/move panel that reuses its tree, validation and response
 * unchanged. It adds only the value name and a caption naming that value, both taken from the init
 * request after the base initialization, plus its own description text; it adds no controls.
 */
using System.Windows.Forms;
using Dashboards.GUI;
using Dashboards.ProgressDialogs;
using Dashboards.Shared;

namespace CalnoRix.RegMasterUI.Dialogs.RegistryUserControls
{
    public class ucCopyMoveValue : ucCopyMoveKey
    {
        private string valueName;
        private System.ComponentModel.IContainer components;
        public ucCopyMoveValue()
        {
            InitializeComponent();
        }

        public string ValueName
        {
            get { return valueName; }
            private set { valueName = value; }
        }

        public override void InitRegistryDashbordUC(InitRegistryOperationRequest request)
        {           
            // Base init runs first, so if it throws on null keys, ValueName and the caption stay
            // unset; on success the caption below replaces the base's "Copy/Move Key".
            base.InitRegistryDashbordUC(request);
            // The name is stored here but not added to the response built by the inherited
            // GetResponse.
            this.ValueName = request.ValueName;
            this.Caption = "Copy / Move " + request.ValueName;
        }

        public override string GetDescription()
        {
            return "Copies or move a value to a new location within the selected machine/user hives. Copying values between machines is not supported. Expand the Targets pane to select individual targets for this operation.";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ucCopyMoveValue
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ucCopyMoveValue";
            this.Size = new System.Drawing.Size(463, 108);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
