/*
 * Toolbar operation codes, numbered 0 to 3, stored as unsigned integers.
 */
namespace paConsole.UI
{
    public enum eToolBarSolveOperations : uint
    {
        LaunchSolve = 0x00,
        UserPermissionsSolve = 0x01,
        UserAccess = 0x02,
        ManageMonitors = 0x03
    }
}
