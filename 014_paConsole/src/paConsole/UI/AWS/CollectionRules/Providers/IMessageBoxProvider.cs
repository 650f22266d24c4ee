/*
 * Shows validation errors passed as one combined string and returns the DialogResult the user
 * picked.
 */
using System.Windows.Forms;

namespace paConsole.UI.AWS.CollectionRules.Providers
{
    public interface IMessageBoxProvider
    {
        DialogResult ShowValidationError(string errorMessages);
    }
}
