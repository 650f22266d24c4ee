/*
 * Contract with a single call that removes a dialog from the notification area.
 */
namespace paConsole.UI.Controllers.Dialogs
{
    public interface IProgressBarDialog
    {
        void RemoveFromNotificationArea();
    }
}
