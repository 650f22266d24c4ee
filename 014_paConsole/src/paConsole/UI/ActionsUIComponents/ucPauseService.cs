/*
 * Edits a pause-service action that holds a single value, the service name, loaded from the
 * servicename key of a property bag and saved as serviceName in an ActionConfig.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.ActionsUIComponents
{
    [ToolboxItem(false)]
    public class ucPauseService : UserControl, IActionUIComponent
    {
        private IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox serviceNameText;

        public ucPauseService()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            label1 = new System.Windows.Forms.Label();
            serviceNameText = new System.Windows.Forms.TextBox();
            SuspendLayout();
            //
            // label1
            //
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(7, 13);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(77, 13);
            label1.TabIndex = 3;
            label1.Text = "Service Name:";
            //
            // serviceNameText
            //
            serviceNameText.Location = new System.Drawing.Point(90, 10);
            serviceNameText.Name = "serviceNameText";
            serviceNameText.Size = new System.Drawing.Size(202, 20);
            serviceNameText.TabIndex = 2;
            //
            // ucPauseService
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(label1);
            Controls.Add(serviceNameText);
            Name = "ucPauseService";
            Size = new System.Drawing.Size(311, 50);
            ResumeLayout(false);
            PerformLayout();
        }

        private Image _image;

        public Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        public void InitFormPropertyBag(InitActionUIArgs args)
        {
            ActionProperty serviceName;
            // When the key is absent, the box keeps its current text.
            if (args.PropertyBag.TryGetValue("servicename", out serviceName))
                serviceNameText.Text = serviceName.GetValue() as string;
        }

        public void SetProperties(ActionConfig oActionConfig)
        {
            // The name is saved exactly as typed, with no trimming; ValidateProperties is what
            // rejects an empty name.
            oActionConfig.SetProperty("serviceName", serviceNameText.Text);
        }

        public bool ValidateProperties(ActionConfig oActionConfig)
        {
            // An empty name fails, and the check throws rather than returning false, so callers
            // receive an exception carrying the message.
            bool result = !string.IsNullOrEmpty(serviceNameText.Text);
            if (!result)
                throw new Exception("Please select a service to pause.");

            return result;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
