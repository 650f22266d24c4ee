
/*
 * Task states for WOLProgress, numbered by position from Ping 0 to Error 4.
 */
namespace paConsole.UI.ActionsUIComponents.WOLProgress
{
    public enum WOLTaskStatus
    {
        Ping,
        Connecting,
        Success,
        Timeout,
        Error,
    }
}
