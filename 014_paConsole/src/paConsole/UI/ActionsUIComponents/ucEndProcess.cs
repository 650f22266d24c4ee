/*
 * Edits an end-process timeout in whole seconds, shown in a NumericUpDown that starts at 60, and
 * stores it in an ActionConfig as milliseconds. InitFormPropertyBag converts the stored
 * milliseconds back to seconds.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.ActionsUIComponents
{
    [ToolboxItem(false)]
    public class ucEndProcess : UserControl, IActionUIComponent
    {
        private IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numericTimeout;
        private System.Windows.Forms.Label label2;

        public ucEndProcess()
        {
            InitializeComponent();
            numericTimeout.Value = 60;
        }

        private Image _image;

        public Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        public void SetProperties(ActionConfig oActionConfig)
        {
            int timeout = 0;
            // Parses the displayed text rather than Value; if the text does not parse, nothing is
            // written.
            if (int.TryParse(numericTimeout.Text, out timeout))
            {
                // Example: 60 seconds stores TimeoutEndProcess as 60000 and Timeout as 80000, so
                // the overall timeout is 20 seconds longer than the end-process wait.
                oActionConfig.SetProperty("TimeoutEndProcess", timeout * 1000);
                oActionConfig.SetProperty("Timeout", (timeout + 20) * 1000);
            }
        }

        public void InitFormPropertyBag(InitActionUIArgs args)
        {
            ActionProperty timeoutEndProcess;
            if (args.PropertyBag.TryGetValue("timeoutendprocess", out timeoutEndProcess))
            {
                object val = timeoutEndProcess.GetValue();
                // A null value leaves the control at its current value.
                if (val != null)
                {
                    // Integer division truncates, so 1500 ms loads as 1 second.
                    int seconds = Convert.ToInt32(val) / 1000;
                    numericTimeout.Value = Convert.ToDecimal(seconds);
                }
            }
        }

        public bool ValidateProperties(ActionConfig oActionConfig)
        {
            // Only an empty box is rejected, and the failure is thrown rather than returned as
            // false.
            if (string.IsNullOrEmpty(numericTimeout.Text))
                throw new Exception("Please enter a valid timeout period.");
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            label1 = new System.Windows.Forms.Label();
            numericTimeout = new System.Windows.Forms.NumericUpDown();
            label2 = new System.Windows.Forms.Label();
            ((ISupportInitialize)(numericTimeout)).BeginInit();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(147, 12);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(47, 13);
            label1.TabIndex = 2;
            label1.Text = "seconds";
            // 
            // numericTimeout
            // 
            numericTimeout.Location = new System.Drawing.Point(70, 10);
            numericTimeout.Name = "numericTimeout";
            numericTimeout.Size = new System.Drawing.Size(71, 20);
            numericTimeout.TabIndex = 3;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(7, 12);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(57, 13);
            label2.TabIndex = 5;
            label2.Text = "Timeout of";
            // 
            // ucEndProcess
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(label2);
            Controls.Add(numericTimeout);
            Controls.Add(label1);
            Name = "ucEndProcess";
            Size = new System.Drawing.Size(233, 41);
            ((ISupportInitialize)(numericTimeout)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
