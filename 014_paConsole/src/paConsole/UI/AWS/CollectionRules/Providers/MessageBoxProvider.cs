/*
 * Shows a validation error message to the user in an OK dialog with an error icon, and returns the
 * result of the dialog.
 */
using System.Windows.Forms;
using CalnoRix.Controls.Templates;

namespace paConsole.UI.AWS.CollectionRules.Providers
{
    internal class MessageBoxProvider : IMessageBoxProvider
    {
        public DialogResult ShowValidationError(string errorMessages)
        {
            return sxMessageBox.ShowOKMessage(errorMessages, "Validation error", eMessageIcon.Error, 120, true);
        }
    }
}
