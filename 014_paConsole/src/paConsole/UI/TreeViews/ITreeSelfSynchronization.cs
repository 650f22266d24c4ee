/*
 * Where a selection change came from and what kind it was, each with None at 0.
 */
using CalnoRix.ZalriVio.Client.Records;


namespace paConsole.UI.TreeViews
{
    public enum SelectionChangeSource
    {
        None,
        TreeView,
        Grid
    }

   public enum SelectionChangeType
    {
        None,
        Add,
        Remove,
        Reset
    }
}
