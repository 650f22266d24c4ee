/*
 * Edits a block-process action: the process name and message boxes are loaded from lower-case keys
 * of a property bag and saved under camel-case keys of an ActionConfig. Validation requires both
 * boxes to be filled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.ActionsUIComponents
{
    [ToolboxItem(false)]
    public partial class ucBlockProcessExecution : UserControl, IActionUIComponent
    {
        public ucBlockProcessExecution()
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
            oActionConfig.SetProperty("processName", processNameText.Text);
            oActionConfig.SetProperty("message", messageText.Text);
        }

        public bool ValidateProperties(ActionConfig oActionConfig)
        {
            // Both boxes must be non-empty; the message box starts with a default text from the
            // designer, so it fails this check only if the user clears it.
            bool result = !string.IsNullOrEmpty(processNameText.Text) &&
                          !string.IsNullOrEmpty(messageText.Text);
            // Failure is reported by throwing with a user-facing message, so this method never
            // returns false.
            if (!result)
                throw new Exception("Please enter a valid procees name and message.");

            return result;
        }

        public void InitFormPropertyBag(InitActionUIArgs args)
        {
            ActionProperty processName;
            if (args.PropertyBag.TryGetValue("processname", out processName))
                processNameText.Text = processName.GetValue() as string;

            ActionProperty message;
            if (args.PropertyBag.TryGetValue("message", out message))
                messageText.Text = message.GetValue() as string;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
