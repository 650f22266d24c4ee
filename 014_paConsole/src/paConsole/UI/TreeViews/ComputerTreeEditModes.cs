/*
 * Internal modes valued 1 and 2, with no member at 0 and no Flags attribute.
 */
namespace paConsole.UI.TreeViews
{
    internal enum ComputerTreeEditModes
    {
        ShowAutoConnect       = 1,
        EnableSynchronization = 2
    }
}
